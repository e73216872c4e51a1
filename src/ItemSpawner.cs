/*
 * Spawns a networked item at a point on a timer. In wave mode the timer always runs, and each
 * interval adds an item only if the spot is empty. Otherwise the timer runs only while the spot is
 * empty, so the interval counts from when the item was taken. Spawning happens only on the server,
 * which spawns the item on the network and tells clients to parent it under spawnLocation.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ItemSpawner : NetworkBehaviour {
	[Tooltip("The Item what wil be spawned")]
	public GameObject item;
	[Tooltip("Position for the item to be spawned at")]
	public Transform spawnLocation;
	[Tooltip("The Interval of time between spawns in seconds")]
	public float respawnTime;
	[Tooltip("Does the game start with an item on the spawner?")]
	public bool startWithItem;
	[Tooltip("Does the timer run even if there is an item awaiting pickup?")]
	public bool waveRespawn;

	private GameObject myItem;
	private float timer;

	void Start () {
		if (startWithItem) {
			spawnItem();
		}
	}

	void Update () {
		//Timer stuff
		if(waveRespawn) { //respawns on a set time schedule; you snooze, you lose essentially
			timer+=Time.deltaTime;
		}
		else if(spawnLocation.childCount <= 0 || myItem == null) { //respawns on a set schedule, taking note of items that havent been taken yet
			timer+=Time.deltaTime;
		}

		// In wave mode the timer resets even when nothing is spawned, so a full spot skips the
		// whole interval.
		if(timer >= respawnTime) {
			timer=0;
			if(myItem == null || spawnLocation.childCount <= 0) {
				spawnItem();
			}
		}
	}

	private void spawnItem() {
		if(!isServer) {
			return;
		}

		myItem = Instantiate(item, spawnLocation.position, spawnLocation.rotation) as GameObject;
		// Only items with a Rigidbody are frozen and parented here on the server; clients parent
		// every item through RpcSetParent.
		if(myItem.GetComponent<Rigidbody>()) { //if we do not freze this, things can be pushed === yikes!
			myItem.GetComponent<Rigidbody>().isKinematic=true;
			myItem.transform.parent=spawnLocation.transform;
		}
		if(!waveRespawn) { // in the case that it is not a wave_respawn, only reset timer if we actually spawned an item
			timer=0;
		}
		NetworkServer.Spawn(myItem);
		RpcSetParent(myItem.GetComponent<NetworkIdentity>().netId);
	}

	[Command]
	private void CmdSetParent(NetworkInstanceId itemID) { //cmd for setting items above as child of spawn location
		RpcSetParent(itemID);
	}

	[ClientRpc]
	private void RpcSetParent( NetworkInstanceId itemID) { //for setting items above as child of spawn location... again!
		// FindLocalObject looks up the client's copy of the item by its network id.
		ClientScene.FindLocalObject(itemID).transform.SetParent(spawnLocation.transform);
	}
}
