/*
 * Tracks a networked player's health and runs the death and respawn cycle. TakeDamage lowers the
 * synced health; at zero or below it marks the player dead, starts a five-second timer and sends
 * RpcPlayerKill, so every client records the kill in MatchRecord and disables the body. Update
 * counts the timer down and then calls CmdRespawn, which moves the player to a random SpawnPoint,
 * restores health and sends RpcRespawn so clients re-enable control. Start needs an object tagged
 * MasterControl that carries a MatchRecord.
 */
using UnityEngine;
using UnityEngine.Networking;


public class playerLife : NetworkBehaviour {
	public float startingHealth;
	[SyncVar]public float currenthealth;
	Vector3 spawnPosition;
	public bool isAlive;
	MatchRecord masterControl;
	SetupLocalPlayer localSetup;

	bool respawning;
	float respawnCountDown;
	public AudioClip hitSound;

	// Use this for initialization
	void Start () {
		currenthealth = startingHealth;
		spawnPosition = transform.position;
		masterControl = GameObject.FindGameObjectWithTag("MasterControl").GetComponent<MatchRecord>();
		localSetup = GetComponent<SetupLocalPlayer>();
	}

	// Update is called once per frame
	void Update () {
		Debug.DrawRay(transform.position, GetComponent<CharacterController>().velocity,Color.yellow);
		// Holding End deals 5 self-damage per frame on the local player, through the server.
		if(Input.GetKey(KeyCode.End) && isLocalPlayer) {
			CmdTakeDamage(5,GetComponent<SetupLocalPlayer>().myPlayerIndex);
		}
		if(respawning) {
			respawnCountDown-=Time.deltaTime;
			if(respawnCountDown <= 0) {
				CmdRespawn();
				respawning= false;
			}
		}
	}
	
	public void TakeDamage(float damage, int source) {
		// Dead players ignore further damage, so a kill is reported only once until a respawn sets
		// isAlive again.
		if(!isAlive)
			return;
		Debug.Log ("Damaged by "+source+"for "+damage+" total points, ouch!");
		currenthealth -= damage;
		if(GetComponent<AudioSource>()) {
			Debug.Log("Play ouch!");
			GetComponent<AudioSource>().PlayOneShot(hitSound);
		}
		if(currenthealth <=0)
		{
			isAlive = false;
			respawn (5);
			Debug.Log (GetComponent<SetupLocalPlayer>().myPlayerIndex + " "+source); 
			RpcPlayerKill (source);
		
		}
	}
	[Command]
	void CmdTakeDamage(float damage, int source) {
		TakeDamage(damage, source);
	}
	public void TakeHeals(float amount, float overhealFac, int source) {

		// Healing is capped at startingHealth times overhealFac. With 100 and 1.5 the cap is 150:
		// 140 plus 20 gives 150, and health already above 150 stays unchanged.
		float maxHealth = startingHealth*overhealFac;
		if(currenthealth > maxHealth)
			return;

		if(currenthealth+amount > maxHealth)
			currenthealth = maxHealth;
		else if(maxHealth>currenthealth)
			currenthealth += amount;
	}

	public void Reset() {
		currenthealth = startingHealth;
		gameObject.SetActive(true);
		// Reset returns the player to the position recorded in Start, not to a spawn point.
		gameObject.transform.position = spawnPosition;
		isAlive = true;
	}

	void playerKill() {
		if(isLocalPlayer) {
			isAlive = false;
			// Only the owning client loses its controller, camera, listener and reflection probe,
			// while every copy loses its CharacterController and Animator.
			GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = false;
			GetComponentInChildren<ReflectionProbe>().enabled = false;
			GetComponentInChildren<Camera>().enabled = false;
			GetComponentInChildren<AudioListener>().enabled = false;
			


		}
		GetComponent<CharacterController>().enabled = false;
		GetComponent<Animator>().enabled = false;
	}
	
	[ClientRpc]
	void RpcPlayerKill(int source) {
		masterControl.PlayerKilled(GetComponent<SetupLocalPlayer>().myPlayerIndex, source);
		playerKill();
	}

	public void respawn(float secondsOfDelay) {
		respawnCountDown = secondsOfDelay;
		respawning = true;

	}
	[Command]
	public void CmdRespawn() {
		GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
		// This needs at least one SpawnPoint-tagged object. The int form of Random.Range excludes
		// the upper bound, so the index stays in range.
		int spawnIndex = Random.Range(0,spawnPoints.Length);
		Debug.Log (spawnIndex + " point, and "+spawnPoints.Length+" points");
		gameObject.transform.position = spawnPoints[spawnIndex].transform.position;
		gameObject.transform.rotation = spawnPoints[spawnIndex].transform.rotation;
		currenthealth = startingHealth;
		isAlive = true;
		RpcRespawn (spawnPoints[spawnIndex]);

	}
	[ClientRpc]
	public void RpcRespawn(GameObject spawnPos) {
		if(isLocalPlayer) {
			gameObject.transform.position = spawnPos.transform.position;
			gameObject.transform.rotation = spawnPos.transform.rotation;
			reEnable();
		} else {
			// Other clients' copies only get their collider and animator back.
			GetComponent<CharacterController>().enabled = true;
			GetComponent<Animator>().enabled = true;
		}

		
	}
	void reEnable() {
		if(isLocalPlayer) {
			isAlive = true;
			GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = true;
			GetComponentInChildren<ReflectionProbe>().enabled = true;
			GetComponentInChildren<Camera>().enabled = true;
			GetComponentInChildren<AudioListener>().enabled = true;
			
		}
		GetComponent<CharacterController>().enabled = true;
		GetComponent<Animator>().enabled = true;
	}
}
