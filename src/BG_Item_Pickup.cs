/*
 * Tracks which player owns a networked pickup item through a synced owner id. The server command
 * gives the owner's client authority over the item and broadcasts an RPC. That RPC, or the local
 * Update when it sees the id change, runs InventoryThyself, which marks the item stored and adds
 * it to the owner's BG_Inventory. Start seeds both ids with the item's own netId so no change is
 * seen at startup.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BG_Item_Pickup : NetworkBehaviour {
	public bool stored;
	bool twoHand;
	[SyncVar]
	public NetworkInstanceId ownerInID;

	private NetworkInstanceId oldOwnerInID;

	// Use this for initialization
	void Start(){
		stored = false;
		ownerInID = GetComponent<NetworkIdentity> ().netId;
		oldOwnerInID = GetComponent<NetworkIdentity> ().netId;
	}
	
	// Update is called once per frame
	void Update () {
		// Copying an Invalid id into the old id means a change to Invalid never triggers inventory
		// insertion.
		if(ownerInID == NetworkInstanceId.Invalid){
			oldOwnerInID = ownerInID;
		}

		if (oldOwnerInID != ownerInID) {
			InventoryThyself(ownerInID);
			oldOwnerInID = ownerInID;
		}
	}

	public bool isTwoHanded(){
		return twoHand;
	}

	public void PrimaryFire(){

	}

	public void SecondaryFire(){

	}

	/// <summary>
	/// Only sets the id; the item enters the inventory on the next Update that sees the change.
	/// </summary>
	public void pickMeUpInside(NetworkInstanceId playerInID){
		ownerInID = playerInID;
	}

	[Command]
	public void CmdInventoryThyself(NetworkInstanceId playerInID)
	{	
		gameObject.GetComponent<NetworkIdentity> ().AssignClientAuthority (NetworkServer.FindLocalObject (playerInID).GetComponent<NetworkIdentity> ().connectionToClient); 
		RpcInventoryThyself (playerInID);
	}
    //Sync for the player
	[ClientRpc]
	void RpcInventoryThyself(NetworkInstanceId playerInID){
		InventoryThyself (playerInID);
	}
	//player's inventory now has this item in it.
	public void InventoryThyself(NetworkInstanceId playerInID){
			stored = true;

			GameObject player = ClientScene.FindLocalObject(playerInID);
			player.GetComponent<BG_Inventory> ().addItemToInventory (gameObject);
	}
}
