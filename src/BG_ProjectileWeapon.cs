/*
 * Fires projectiles under a fire-rate cooldown, optional bursts, cone-of-fire bloom and heat that
 * can force an overheat lockout. PrimaryFire, or Update in forceSalvo mode, calls shoot. shoot
 * adds heat and bloom, restarts the cooldown, has the parent BG_WeaponAcuation spawn the
 * projectile through a command, and moves round-robin to the next spawn position. Update ticks the
 * cooldown, cools heat faster as it nears maxHeat and settles bloom. Above overheatThreshold it
 * switches to OverCooldown until heat reaches zero. Muzzle flashes go from the server to all
 * clients through a command/RPC pair and reuse a pool of three objects.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BG_ProjectileWeapon : NetworkBehaviour {
	RaycastHit hit;
	public GameObject projectile;
	
	public Transform[] spawnPositions;
	/// <summary>
	/// Index into spawnPositions of the tube that fires next; it wraps to 0 after the last one.
	/// </summary>
	int salvoProgress;

	public float speed = 1000.0f;

	public int rateOfFire;
	public float cooldown;
	public float cooldownProgress;

	public int burstCount;
	[HideInInspector]
	public int burstCurrent;
	public float burstDelay;
	public bool forceSalvo;
	/// <summary>
	/// Blocks firing after a finished burst or while overheated; cleared by PrimaryFireUp or by
	/// cooling to zero.
	/// </summary>
	bool disconnect;

	
	public Vector2 kickMin;
	public Vector2 kickMax;
	
	public float baseCOF;//base cone of fire
	public float maxCOF;//cone of fire after the gun has fired for an extended period of time

	public float bloomMin;
	public float bloomMax;

	public float currentBloom;

	public float bloomSettle;

	public bool readyToFire;



	[Header("Heat Related Variables")]
	public float heat;
	[Tooltip("Amount of heat generated per shot fired")]
	public float heatPerShot;
	
	[Tooltip("Min heat is when fins open")]
	[Space(10)]
	public float minHeat;
	[Tooltip("Max Heat is when fins are fully open")]
	public float maxHeat; 
	
	
	[Tooltip("baseline cooling rate")]
	[Space(10)]
	public float minCoolOff;
	[Tooltip("Rate of cooling when fins are completely open")]
	public float maxCooloff;

	[Tooltip("")]
	public float overheatThreshold;
	
	
	bool overheated;
	
	public AudioClip overheatSound;
	public AudioClip readySound;
	
	[Space(20)]
	public bool normalDistShots;
	public bool fireToCamPoint;
	public float damage;
	public float splashRadius;
	public float splashDamage;


	public GameObject glowProp;

	// Use this for initialization
	void Start () {
		currentBloom = baseCOF;
		// rateOfFire is shots per minute, so 600 gives a 0.1 s cooldown. A value of 0 gives an
		// infinite cooldown, and readyToFire is never set.
		cooldown = 60f/rateOfFire;
		// Starts fully cooled, so the first shot is available at once.
		cooldownProgress = cooldown;
		// Needs spawnPositions to be filled already, because the pool is placed at the current
		// tube.
		buildMuzzleFlashes();
	}

	public GameObject muzzleFlash;
	[Tooltip("Place thse in the same order as your spawn positions")]
	public Transform[] thirdPersonMuzzleFlash;
	GameObject[] flashArray;

	int nextFlash;



	// Update is called once per frame
	void Update () {
		        //Our cooldown is not already ready
        if (cooldownProgress <= cooldown)
        {
			// A burst delay can leave progress negative, which lengthens the wait before the next
			// shot.
			cooldownProgress += Time.deltaTime;
        }

			// While overheated, only cooling runs; readiness, bloom settling and salvo firing are
			// skipped for the frame.
			if(overheated){
				OverCooldown();
				return;
			}

			if(cooldownProgress >= cooldown){
				readyToFire = true;
			}
				
			if(heat > 0){
				// Cooling scales with heat between minHeat and maxHeat. With minHeat 10, maxHeat
				// 30 and heat 20, t is 0.5, so heat cools at the midpoint of minCoolOff and
				// maxCooloff per second. Lerp clamps t, so heat cools at minCoolOff below minHeat
				// and at maxCooloff above maxHeat.
				heat -= Mathf.Lerp(minCoolOff, maxCooloff, (heat - minHeat)/(maxHeat - minHeat)) * Time.deltaTime;

				if(heat < 0){
					heat = 0;
				}
				
			}
			
			heatAnimate();
			
			// Checked after this frame's cooling, so heat must still be above the threshold after
			// it drops.
			if(heat > overheatThreshold){
				overheat();
			}
			
			if(currentBloom > baseCOF){
				currentBloom -= bloomSettle * Time.deltaTime;
				
			}
			
			
			
			if(forceSalvo){
				// In forceSalvo mode a started burst fires by itself whenever the cooldown allows,
				// until burstCurrent returns to 0.
				if(burstCurrent > 0 && burstCurrent < (burstCount+1)){
					if(readyToFire && !disconnect){
						shoot();
					}
				}
			}
	}

	public void PrimaryFire(){
		// && binds before ||, so both sides need readyToFire and !disconnect; those two flags
		// decide whether a shot fires.
		if((readyToFire && !disconnect)|| (forceSalvo && burstCurrent > 0 && burstCurrent < (burstCount+1)) && readyToFire && !disconnect){
			shoot();
		}
			
	}

	public void PrimaryFireUp(){
		// Releasing the trigger clears the post-burst lock; OverCooldown sets it again every frame
		// until heat reaches zero.
		disconnect = false;
	}

	public void SecondaryFire(){
		Debug.Log(gameObject.name + "'s secondary was fired");
	}

	public void SecondaryFireUp(){

	}

	void shoot(){
			heat += heatPerShot;
			readyToFire = false;

			// As a Command this runs on the server, and the flash reaches every client through the
			// RPC.
			CmdDoMuzzleFlash();

			// Passes the projectile prefab name, the current tube position and a randomized
			// rotation to BG_WeaponAcuation on this object or a parent.
			GetComponentInParent<BG_WeaponAcuation> ().CmdFireBoolet(projectile.name, salvoTube().position, randomInaccuratePosition(), speed, damage, splashDamage, splashRadius);
			applyRecoil();
			applyBloom();

			// Restarts the cooldown; Update sets readyToFire again once progress reaches cooldown.
			cooldownProgress = 0;
			
			if(burstCount != 0){
				burstCurrent++;
				// After burstCount shots, for example 3, firing locks until the trigger is
				// released, and the next wait grows by burstDelay because progress starts at
				// -burstDelay.
				if(burstCurrent == burstCount){
					disconnect = true;
					cooldownProgress -= burstDelay;
					burstCurrent = 0;
					
				}
			}
			
			// Advanced after the projectile call, so this shot leaves from the tube it was aimed
			// from.
			nextSalvoTube();
	}

	void heatAnimate(){
		// Sends normalized heat, 0 at minHeat and 1 at maxHeat; values outside that range are not
		// clamped.
		glowProp.GetComponent<Animator>().SetFloat("cooling", (heat - minHeat)/(maxHeat - minHeat));
	}

	void overheat(){
		overheated = true;
		glowProp.GetComponent<Animator>().SetBool("overheat", true);
		if(gameObject.GetComponent<AudioSource>()){
			gameObject.GetComponent<AudioSource>().PlayOneShot(overheatSound);
		}
	}

	void OverCooldown(){
		disconnect = true;
		glowProp.GetComponent<Animator>().SetFloat("cooling", 1.0f);
		// Cools at the full maxCooloff rate whatever the heat level.
		heat -= maxCooloff *Time.deltaTime;

		// Heat can end slightly below zero here; normal cooling only runs while heat > 0.
		if(heat <= 0){

			overheated = false;
			glowProp.GetComponent<Animator>().SetBool("overheat", false);
			disconnect = false;
			if(gameObject.GetComponent<AudioSource>()){
				gameObject.GetComponent<AudioSource>().PlayOneShot(readySound);
			}
		}
	}

	Quaternion randomInaccuratePosition(){
	
		Quaternion newDirection;
		// Aims along the main camera when set, otherwise along the current tube. Bloom is added in
		// degrees to pitch and yaw, and roll gets 0 to 1 degree.
		if(fireToCamPoint){
			
			if(normalDistShots){
				
				Vector2 tempV = BMTrandV2();
				// Scales a standard normal pair by currentBloom, so bloom acts as a standard
				// deviation and a shot can fall outside it. The uniform branches stay within plus
				// or minus bloom.
				newDirection = Quaternion.Euler(Camera.main.transform.rotation.eulerAngles + new Vector3((tempV.x * currentBloom), (tempV.y *currentBloom), Random.Range(0.0f, 1.0f)));
			}else{
				newDirection = Quaternion.Euler(Camera.main.transform.rotation.eulerAngles + new Vector3(Random.Range(-currentBloom,currentBloom), Random.Range(-currentBloom,currentBloom), Random.Range(0.0f, 1.0f)));
			}
		}else{
			newDirection = Quaternion.Euler(salvoTube().transform.rotation.eulerAngles + new Vector3(Random.Range(-currentBloom,currentBloom), Random.Range(-currentBloom,currentBloom), Random.Range(0.0f, 1.0f)));
		}


		return newDirection;
	}
	

	/// <summary>
	/// Marsaglia polar method: points are drawn in the square until one lies inside the unit circle
	/// and not at the origin, where the log would diverge. Each coordinate is then scaled by
	/// sqrt(-2 ln r / r), giving two independent standard normal values.
	/// </summary>
	Vector2 BMTrandV2(){
		float r, v1, v2;
		do{
			v1 = 2f*(Random.value-.5f);
			v2 = 2f*(Random.value-.5f);
			r = v1*v1 + v2*v2;
		}while((r > 1f) || (r==0f));
		return new Vector2(v1*Mathf.Sqrt(-2*Mathf.Log(r)/r), v2*Mathf.Sqrt(-2*Mathf.Log(r)/r));
	}

	void applyRecoil(){
		gameObject.transform.Rotate(0, 0, 0);
	}

	void applyBloom(){

		// Each shot widens the cone by a random amount in [bloomMin, bloomMax], capped at maxCOF;
		// Update narrows it by bloomSettle per second toward baseCOF.
		currentBloom += Random.Range(bloomMin, bloomMax);
		if(currentBloom > maxCOF){
			currentBloom = maxCOF;
		}
	}

	Transform salvoTube(){
		return spawnPositions[salvoProgress];
	}

	void nextSalvoTube(){


		// Round-robin: with 2 tubes the order is 0, 1, 0, 1.
		if(salvoProgress == (spawnPositions.Length-1)){
			salvoProgress = 0;
		}else{
			salvoProgress += 1;
		}
	}

    [Command]
    void CmdDoMuzzleFlash()
    {
		
        RpcDoMuzzleFlash();
    }

    [ClientRpc]
    void RpcDoMuzzleFlash()
    {
        doMuzzleFlash();
    }

	public void doMuzzleFlash(){
			// Pooled flashes are reused in turn, so at most three show at once, and a fourth shot
			// restarts the oldest one.
			flashArray[nextFlash].SetActive(true);
			flashArray[nextFlash].transform.position = salvoTube().position;
			flashArray[nextFlash].transform.rotation = salvoTube().rotation;
			// Flipped 180 degrees about x relative to the tube.
			flashArray[nextFlash].transform.Rotate(180.0f,0.0f,0.0f);
			flashArray[nextFlash].GetComponent<ParticleSystem>().Play();
			
			nextFlash += 1;
			if(nextFlash == flashArray.Length){
				nextFlash = 0;
			}
	}

	void buildMuzzleFlashes(){
		// The pool size stays at three whatever the number of tubes.
		flashArray = new GameObject[3];
		for(int a = 0; a < flashArray.Length; a++){
			flashArray[a] = (GameObject) Instantiate(muzzleFlash, salvoTube().position, Quaternion.identity);
			flashArray[a].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			flashArray[a].SetActive(false);
		}
		nextFlash = 0;
	}

	public float heatPercent(){
		// A value of 1.0 means heat equals overheatThreshold; overheating starts only above it.
		return heat/overheatThreshold;
	}
}
