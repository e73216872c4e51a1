/*
 * Tracks a networked object's health and runs its death and delayed respawn. TakeDamage lowers the
 * synced health; the first drop to zero or below marks the object dead, starts the respawn timer
 * and asks the server to broadcast the kill to all clients. When the countdown in Update ends,
 * CmdRespawn moves the object to a random spawn point on the server. RpcRespawn then repeats the
 * move on clients and restores full health through the Alive message.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.Characters.FirstPerson;

public class BG_Stats : NetworkBehaviour {

    [Header("Health")]
    [Tooltip("What is the normal maximum health of this thing? Overhealing will go over this")]
    public float maximumHealth;

    /// <summary>
    /// Synced from the server to clients.
    /// </summary>
    [SyncVar]
    public float currentHealth;

    [Tooltip("Rate at which health over the maximum decays")]
    public float overhealthDecay;

    public bool isAlive;


    [Header("Respawning Control")]
    [Tooltip("Lives, 0 will not respawn, -1 is infinite")]
    public int lives;
    public float respawnTimeBase;
    private bool respawning;
    private float respawnCountDown;

	void Start () {
	}

	void Update () {
        if (respawning)
        {
            // Counts down real seconds each frame. When it reaches zero, CmdRespawn is sent once
            // and the flag is cleared so it is not sent again.
            respawnCountDown -= Time.deltaTime;
            if (respawnCountDown <= 0)
            {
                CmdRespawn();
                respawning = false;
            }
        }
    }

    public void TakeDamage(float damage, int source){
        currentHealth -= damage;
        // The isAlive check makes only the first drop to zero or below start a respawn and a kill
        // broadcast; damage taken while dead only lowers health further.
        if (currentHealth <= 0 && isAlive) //and when its alive :(
        {
            isAlive = false;
            respawn(respawnTimeBase);
            CmdObjectKill(source);
        }
    }

    private void playerKill()
    {
        // Input, reflection probe, camera and audio listener are turned off only on the owning
        // client, while the CharacterController is disabled on every copy.
        if (isLocalPlayer)
        {
            isAlive = false;
            GetComponent<FirstPersonController>().enabled = false;
            GetComponentInChildren<ReflectionProbe>().enabled = false;
            GetComponentInChildren<Camera>().enabled = false;
            GetComponentInChildren<AudioListener>().enabled = false;
        }
        GetComponent<CharacterController>().enabled = false;
    }

    [Command]
    private void CmdObjectKill(int source)
    {
        RpcObjectKill(source);
    }

    [ClientRpc]
    private void RpcObjectKill(int source)
    {
        objectKill(source);
    }

    private void objectKill(int source)
    {
        // BroadcastMessage calls Death(source) on every component of this object and its children
        // that defines it, including Death below.
        BroadcastMessage("Death", source);
    }

    private void Death(int source)
    {
        Debug.Log(gameObject.name + " killed by index " + source);
    }

    private void reEnable()
    {
        BroadcastMessage("Alive");
    }

    private void Alive()
    {
        Debug.Log(gameObject.name + " respawned");
        // Health returns to maximumHealth, not to any overhealed amount.
        currentHealth = maximumHealth;
    }

    public void TakeHeals(float amount, float overhealFac, int source)
    {
        // Cap example: maximumHealth 100 and overhealFac 1.5 give 150. At 140, healing 20 clamps
        // to 150; at 100, healing 20 gives 120; at exactly 150, nothing changes.
        float currentMax = maximumHealth * overhealFac;
        if (currentHealth > currentMax) { return; } //no more healing over limit
        if (currentHealth + amount > currentMax)
        {
            currentHealth = currentMax;
        }
        else if (currentMax > currentHealth)
        {
            currentHealth += amount;
        }
    }

    [Command]
    public void CmdRespawn()
    {
        // Needs at least one object tagged SpawnPoint. Random.Range with int arguments excludes
        // the upper bound, so the index stays inside the array.
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
        int spawnIndex = Random.Range(0, spawnPoints.Length);
        Debug.Log(spawnIndex + " point, and " + spawnPoints.Length + " points");
        gameObject.transform.position = spawnPoints[spawnIndex].transform.position;
        gameObject.transform.rotation = spawnPoints[spawnIndex].transform.rotation;

        isAlive = true;
        // The server has already moved the object; the Rpc repeats the move on every client and
        // re-enables the object there.
        RpcRespawn(spawnPoints[spawnIndex]);
    }

    [ClientRpc]
    public void RpcRespawn(GameObject spawnPos)
    {
        gameObject.transform.position = spawnPos.transform.position;
        gameObject.transform.rotation = spawnPos.transform.rotation;
        // Warp moves the NavMeshAgent itself onto the new point, since setting the transform alone
        // does not move the agent.
        if (GetComponent<NavMeshAgent>())
        {
            GetComponent<NavMeshAgent>().Warp(spawnPos.transform.position);
        }
        reEnable();
    }

    /// <summary>
    /// Only arms the timer; Update performs the respawn once secondsOfDelay have passed.
    /// </summary>
    public void respawn (float secondsOfDelay){
        respawnCountDown = secondsOfDelay;
        respawning = true;

    }
}
