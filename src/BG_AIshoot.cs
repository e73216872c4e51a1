/*
 * Fires projectiles through a BG_WeaponAcuation command, gated by a cooldown taken from the rate
 * of fire, with optional bursts, heat build-up and a bloom spread that grows with each shot and
 * settles over time. Update advances the cooldown, cools heat, settles bloom and, in salvo mode,
 * keeps a started burst firing, while shoot does the firing itself. Each shot uses the current
 * spawn tube for both its muzzle flash and its projectile, then moves on to the next tube. Flashes
 * come from a small pool built in Start.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BG_AIshoot : NetworkBehaviour {

	public GameObject projectile;

	//-- Weapon Physical ------------------------------------
	public Transform[] spawnPositions;
	/// <summary>
	/// Index into spawnPositions of the tube used by the next shot and flash; nextSalvoTube wraps
	/// it back to 0 after the last tube.
	/// </summary>
	private int salvoProgress;
	public float speed = 1000f;
	public int rateOfFire;
	public float cooldown;
	public float cooldownProgress;
	public int burstCount;
	[HideInInspector]
	public int burstCurrent;
	public float burstDelay;
	public bool forceSalvo;
	bool disconnect;
	//-- Weapon Ballistics ------------------------------------
	public Vector2 kickMin;
	public Vector2 kickMax;
	public float baseCOF;
	public float maxCOF;
	public float bloomMin;
	public float bloomMax;
	public float currentBloom;
	public float bloomSettle;

	public bool readyToFire =  false;

	//heat related variables
	[Header("Heat Related Variables")]
	public float heat;
	[Tooltip("Amount of heat generated per shot fired")]
	public float heatPerShot;

	[Tooltip("Min heat is when fins open")]
	[Space(10f)]
	public float minHeat;

	[Tooltip("Max Heat is when fins are fully open")]
	public float maxHeat;

	[Space(10f)]
	[Tooltip("baseline cooling rate")]
	public float minCoolOff;
	[Tooltip("Rate of cooling when fins are completely open")]
	public float maxCooloff;

	[Tooltip("")]
	public float overheatThreshold;
	bool overheated;
	[Space(20f)]
	public bool normalDistShots;
	public bool fireToCamPoint;
	public float damage;
	public float splashRadius;
	public float splashDamage;
	public GameObject muzzleFlash;
	[Tooltip("Place thse in the same order as your spawn positions")]
	public Transform[] thirdPersonMuzzleFlash;
	GameObject[] flashArray;
	int nextFlash;
	// Use this for initialization
	void Start () {
		currentBloom = baseCOF;
		// rateOfFire is read as shots per minute, so 600 gives a 0.1 second cooldown; starting
		// cooldownProgress at cooldown makes the weapon ready on the first Update.
		cooldown = 60f/rateOfFire;
		cooldownProgress=cooldown;
		buildMuzzleFlashes();
		
	}

	// Update is called once per frame
	void Update () {
	
		if (cooldownProgress <= cooldown) {
			cooldownProgress += Time.deltaTime;
		}
		if (cooldownProgress >= cooldown) {
			readyToFire = true;
		}

		if (heat > 0) {
			// Lerp clamps its fraction to 0–1, so heat at or below minHeat cools at minCoolOff and
			// at or above maxHeat at maxCooloff; with minHeat 10, maxHeat 30 and heat 20 the rate
			// is halfway between.
			heat -= Mathf.Lerp(minCoolOff,maxCooloff, (heat-minHeat)/(maxHeat - minHeat)) * Time.deltaTime;
			//rate of cooloff is based off of the heat and what the max heat is

			if (heat < 0) {
				heat = 0;
			}
			
		}
		
		if (currentBloom > baseCOF) {
			currentBloom -= bloomSettle * Time.deltaTime;
		}
		// Once an outside shoot call has started a burst (burstCurrent at least 1), each ready
		// frame fires again until the burst ends and burstCurrent resets to 0.
		if (forceSalvo) {
			if (burstCurrent > 0 && burstCurrent < burstCount +1) {
				if(readyToFire && !disconnect){
					shoot();
				}
			}
		}
	}

	public void shoot(){
		if (readyToFire) {
			// Each shoot call starts or goes on with a burst, so the lock from the last burst ends here.
			disconnect = false;
			// The shot's direction is taken before applyBloom, so the spread a shot adds only
			// affects later shots.
			heat += heatPerShot;
			readyToFire = false;
			doMuzzleFlash();
			GetComponent<BG_WeaponAcuation>().CmdFireBoolet( projectile.name, salvoTube().position, randomInaccuratePosition(), speed , damage, splashDamage, splashRadius);
			applyRecoil();
			applyBloom();


			cooldownProgress = 0;
			if (burstCount != 0) { // infinite burst fire is when this is burst count is set to 0
				burstCurrent ++;
				if (burstCurrent == burstCount){
					disconnect = true;
					// A finished burst pushes cooldownProgress below zero, so the next shot waits
					// cooldown plus burstDelay: 0.1 + 0.5 gives 0.6 seconds.
					cooldownProgress -= burstDelay;
					burstCurrent = 0;
				}
			}
			// The tube advances only after the flash and projectile have both used the current
			// one.
			nextSalvoTube();
		}
	}
	void applyRecoil(){
		transform.Rotate(0f, 0f, 0f);
	}
	void applyBloom(){
		currentBloom += Random.Range(bloomMin,bloomMax);
		if (currentBloom > maxCOF) {
			currentBloom = maxCOF;
		}
	}


	public void doMuzzleFlash(){
		flashArray[nextFlash].SetActive (true);
		flashArray[nextFlash].transform.position = salvoTube ().position;
		flashArray[nextFlash].transform.rotation = salvoTube ().rotation;
		// The flash copies the tube's position and rotation, then turns 180 degrees about its own
		// x axis.
		flashArray[nextFlash].transform.Rotate (180, 0, 0);
		flashArray[nextFlash].GetComponent<ParticleSystem>().Play ();
		nextFlash ++;
		if (nextFlash == flashArray.Length){
			nextFlash =0;
		}
	}

	Quaternion randomInaccuratePosition(){
		Quaternion newDirection;
		// With fireToCamPoint the spread is centred on this object's facing, otherwise on the
		// current tube's facing; offsets are in degrees on pitch and yaw, plus a 0–1 degree roll.
		if (fireToCamPoint){
			if (normalDistShots){
				Vector2 v = BMTrandV2();
				// Gaussian samples scaled by currentBloom make it the standard deviation of the
				// offset, with no hard limit.
				newDirection = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(v.x * currentBloom, v.y * currentBloom, Random.Range( 0f, 1f)));
			}else{
				newDirection = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(Random.Range(-currentBloom, currentBloom),Random.Range(-currentBloom, currentBloom), Random.Range( 0f, 1f)));
			}
		}else{
			newDirection = Quaternion.Euler(salvoTube().transform.rotation.eulerAngles + new Vector3(Random.Range(-currentBloom, currentBloom),Random.Range(-currentBloom, currentBloom), Random.Range( 0f, 1f)));
		}
		return newDirection;
	}

	//Box-Muller transform to make the bell curve
	Vector2 BMTrandV2(){
		float u, v, s;
		// Points outside the unit circle are rejected, as is the centre, where Log(s) and the
		// division by s fail; an accepted point yields two independent standard normal values.
		do {
			u = 2.0f * Random.value - 1f;
			v = 2.0f * Random.value - 1f;
			s = u * u + v * v;
		}	while(s > 1f || s == 0.0f);
		float mul = u * Mathf.Sqrt(-2.0f * Mathf.Log(s) / s);
		float mul2 = v * Mathf.Sqrt(-2.0f * Mathf.Log(s) / s);
		return new Vector2(mul, mul2);
	}

	Transform salvoTube(){
		return spawnPositions [salvoProgress];
	}
	void nextSalvoTube(){
		// With three tubes salvoProgress goes 0, 1, 2, 0.
		if (salvoProgress == spawnPositions.Length-1) {
			salvoProgress = 0;
		}else{
			salvoProgress ++;
		}
	}

	void buildMuzzleFlashes(){
		// doMuzzleFlash reuses these three flashes in turn, so a fourth shot restarts the first
		// one.
		flashArray = new GameObject[3];
		for (int i =0; i< flashArray.Length; i++) {
			flashArray[i] = Instantiate(muzzleFlash, salvoTube().position, Quaternion.identity) as GameObject;
			flashArray [i].transform.localScale = new Vector3 (.6f, .6f, .6f);
			flashArray[i].SetActive(false);
		}
		nextFlash = 0;
	}

	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		// Returning false writes no state, so this behaviour adds nothing to network sync.
		return false;
	}
	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
		
	}
	
}
