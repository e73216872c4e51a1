/*
 * Drives a networked dummy that faces a Player-tagged target and switches targets when its child
 * gun has been idle without line of sight. Damage lowers its health; at zero it loses a life and
 * respawns at a random SpawnPoint while lives remain. Kill and Respawn run locally, the Cmd
 * versions do the same on the server, and RpcRespawn copies the spawn transform to clients.
 */
using UnityEngine;
using UnityEngine.Networking;

public class targetDummy : NetworkBehaviour {
    private AudioSource myAudio;

    [SyncVar]
    public float startingHealth;
    private float currentHealth;

    [SyncVar] public bool isAlive;

    public float timeUntilBored = 2f;

    
    [SyncVar]
    private GameObject target;


    [SyncVar]
    public float lives;

    public bool canSeeTarget;

    private targetDummyShoot mygun;

    void Start() {
        myAudio = GetComponent<AudioSource>();

        target = GameObject.FindGameObjectWithTag("Player");
        isAlive = true;
        currentHealth = startingHealth;

        mygun = GetComponentInChildren<targetDummyShoot>();
    }

    void Update() {
        if (target != null)
        {
            gameObject.transform.LookAt(target.transform.position);
        }

        // This is idle time beyond the point the gun could fire again. With cooldown 0.5 and
        // timeUntilBored 2, retargeting happens 2.5 s after the last shot, then every 2 s after that.
        if (!canSeeTarget && mygun.cooldownProgress - mygun.cooldown > timeUntilBored)
        {
            NewTarget();
            // Setting progress back to cooldown zeroes the idle measure and still leaves the gun
            // ready to fire at once.
            mygun.cooldownProgress = mygun.cooldown;
        }
        // isAlive stays false only once lives run out, because Kill otherwise respawns
        // immediately; with lives 1, Kill leaves 0 and the dummy is switched off here.
        if (!isAlive) { gameObject.SetActive(false); }
    }

    public void TakeDamage(float damage, int whoShotMeIndex)
    {
        currentHealth -= damage;
        myAudio.Play();

        // With startingHealth 100, hits of 40 leave 60, then 20, then -20, which calls Kill.
        if (currentHealth <= 0)
        {
            Kill();
        }
    }

    public void NewTarget()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        // Needs at least one Player-tagged object; the pick may repeat the current target.
        target = players[Random.Range(0, players.Length)];
    }

    [Command]
    public void CmdKill()
    {
        lives -= 1;
        isAlive = false;

        if (lives > 0)
        { Respawn(1); 
        }
    }

    public void Kill()
    {
        // lives 3 becomes 2 and Respawn runs; at lives 1 it becomes 0 and the dummy stays dead.
        lives -= 1;
        isAlive = false;

        if (lives > 0)
        { Respawn(1);
        }
    }

    public void Reset()
    {
        currentHealth = startingHealth;
        gameObject.SetActive(true);
        isAlive = true;
    }

    [Command]
    public void CmdRespawn(float secondsOfDelay)
    {
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");

        int spawnIndex = Random.Range(0, spawnPoints.Length);

        gameObject.transform.position = spawnPoints[spawnIndex].transform.position;
        gameObject.transform.rotation = spawnPoints[spawnIndex].transform.rotation;

        currentHealth = startingHealth;
        isAlive = true;

        Debug.Log(spawnPoints[spawnIndex]);
        RpcRespawn(spawnPoints[spawnIndex]);
    }

    public void Respawn(float secondsOfDelay)
    {
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");

        int spawnIndex = Random.Range(0, spawnPoints.Length);

        gameObject.transform.position = spawnPoints[spawnIndex].transform.position;
        gameObject.transform.rotation = spawnPoints[spawnIndex].transform.rotation;

        currentHealth = startingHealth;
        isAlive = true;

        Debug.Log(spawnPoints[spawnIndex]);
        RpcRespawn(spawnPoints[spawnIndex]);
    }

    [ClientRpc]
    public void RpcRespawn(GameObject spawnPos)
    {
        Debug.Log(spawnPos);
        // Only the instance where isLocalPlayer is true takes the spawn transform; the server has
        // already moved itself in Respawn.
        if (isLocalPlayer)
        {
            gameObject.transform.position = spawnPos.transform.position;
            gameObject.transform.rotation = spawnPos.transform.rotation;
        }
    }
}
