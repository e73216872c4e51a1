using UnityEngine;

public class targetDummyShoot : MonoBehaviour {
    RaycastHit hit;
    public GameObject projectile;

    public GameObject spawnPosition;

    //ROF for calculating cooldown
    public int rateOfFire; //rounds per minute
    public float cooldown; //in seconds, AKA 60/rateOfFire

    public bool projectileGravity;
    public float cooldownProgress;

    public int burstCount;
    private int burstCurrent;
    public float burstDelay;

    bool disconnect = false;

    public float speed = 1000.0f;

    public Vector2 kickMin;
    public Vector2 kickMax;

    //std unity COF
    public float baseCOF;

    //max COF
    public float maxCOF;

    //per gun bloom range
    public float bloomMin;
    public float bloomMax;

    //current bloom
    public float currentBloom;

    //time it takes for bloom to "cool down"
    public float bloomSettle;

    //which key is used to shoot
    public KeyCode keyToFire;

    //heat stuff
    private float heat;

    //damage per shot
    public float damage;

    //muzzle flash prefab
    public GameObject muzzleFlash;

    public float firingInterval;

    public float firingIntervalProgress;

    void Start () {
        currentBloom = baseCOF;
        // Example: rateOfFire 600 rounds per minute gives cooldown 0.1 s.
        cooldown = 60.0f / rateOfFire;
        cooldownProgress = cooldown;
	}
	
	// Update is called once per frame
	void Update () {
        firingIntervalProgress += Time.deltaTime;

        targetInLOS();

        //cooldown progress
        cooldownProgress += Time.deltaTime;

        // targetDummy reads this flag to decide when to pick a new target.
        gameObject.GetComponentInParent<targetDummy>().canSeeTarget = targetInLOS();

        if (Input.GetKeyUp(keyToFire))
        {
            disconnect = false;
        }

        // This parses as X / bloomMax + cooldown. With cooldown 0.1, progress 0, bloom at baseCOF
        // and bloomMax 2, heat is 0.1/2 + 0.1 = 0.15.
        heat = (((cooldown - cooldownProgress) + ((currentBloom - baseCOF))) / bloomMax + cooldown);

        if(GetComponent<Renderer>()){
            GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color(heat * 0.5f, heat * 0.5f, heat));
        }

        // All four gates must pass: firing interval elapsed, cooldown elapsed, not disconnected,
        // and a player in line of sight.
        if (firingIntervalProgress >= firingInterval && cooldownProgress >= cooldown && !disconnect && targetInLOS())
        {
            doMuzzleFlash();
            //instatiate projectile at bullet spawn
            GameObject bullet = Instantiate(projectile, spawnPosition.transform.position, Quaternion.identity) as GameObject;

            //rotate projectile to face forwards relative to gun
            bullet.transform.rotation = randomInaccuratePosition();

            //add velocity
            Rigidbody riggy = bullet.GetComponent<Rigidbody>();
            riggy.AddForce(bullet.transform.forward * speed);

            //if projectile is affect by gravity
            if (projectileGravity)
            {
                riggy.useGravity = true;
            }

            bullet.GetComponent<ProjectileScript>().impactNormal = hit.normal;
            bullet.AddComponent<projectileDealDamage>();
            bullet.GetComponent<projectileDealDamage>().setStats(damage, 0, 0, -1);

            //apply gun kick
            applyRecoil();

            applyBloom();

            //wait cooldown (until cooldown = 0)
            cooldownProgress = 0;

            // A burstCount of 0 disables bursts. After the last shot of a burst, cooldownProgress
            // starts at -burstDelay, so the next shot waits cooldown + burstDelay. For example,
            // 0.1 + 0.5 gives 0.6 s. firingInterval must also elapse again.
            if (burstCount != 0)
            {
                burstCurrent++;
                if (burstCurrent == burstCount)
                {
                    cooldownProgress -= burstDelay;
                    burstCurrent = 0;

                    firingIntervalProgress = 0;
                }
            }
        }
        //recoil settles down
        if (currentBloom > baseCOF)
        {
            // Decay is linear at bloomSettle per second. It stops once at or below baseCOF, so it
            // can undershoot by one frame's step.
            currentBloom -= bloomSettle * Time.deltaTime;
        }
	}

    Quaternion randomInaccuratePosition(){
        // Euler angles are degrees, so pitch and yaw vary by up to ±currentBloom degrees and roll
        // by 0 to 1 degree.
        return Quaternion.Euler(spawnPosition.transform.rotation.eulerAngles + 
                                new Vector3(Random.Range(-currentBloom,currentBloom) , Random.Range(-currentBloom, currentBloom) , Random.Range(0f, 1f)));
    }

    void applyRecoil()
    {
        //apply kick to gun (rotate it)
        gameObject.transform.Rotate(0, 0, 0);
    }

    void applyBloom()
    {
        //adjust bloom (aka crosshair stuff)
        currentBloom += Random.Range(bloomMin, bloomMax);

        if (currentBloom > maxCOF)
        {
            currentBloom = maxCOF;
        }
    }

    void doMuzzleFlash()
    {
        GameObject flash = Instantiate(muzzleFlash, spawnPosition.transform.position, Quaternion.identity) as GameObject;
        flash.transform.rotation = spawnPosition.transform.rotation;
        flash.transform.Rotate(180, 0, 0);
        flash.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        // Parenting keeps the flash attached to the moving gun.
        flash.transform.parent = gameObject.transform;
    }

    bool targetInLOS()
    {
        Debug.DrawRay(spawnPosition.transform.position, spawnPosition.transform.forward * 100, Color.red);

        // Only a Player-tagged collider within 50 units straight ahead counts. The first collider
        // hit hides anything behind it.
        if (Physics.Raycast(spawnPosition.transform.position, spawnPosition.transform.forward, out hit, 50))
        {
            if (hit.collider.gameObject.CompareTag("Player"))
            {
                return true;
            }
            
        }

        return false;
    }
}
