/*
 * Fires projectiles from a rotating set of spawn points while a key is held, with a fire-rate
 * cooldown, optional bursts and a growing cone of random spread. Update advances the cooldown
 * timer and, once it reaches cooldown, flags readyToFire. A shot then spawns a muzzle flash,
 * launches a projectile, widens the spread and steps to the next spawn point. Spread
 * (currentBloom) grows with each shot and settles back toward baseCOF over time, and spread plus
 * cooldown together drive an emission color on glowProp.
 */
using UnityEngine;

public class ShootWhenClickNonNetwork : MonoBehaviour {
	RaycastHit hit;
	public GameObject projectile;
	public Transform[] spawnPositions;
	int salvoProgress = 0;
	public int rateOfFire;
	float cooldown;
	float cooldownProgress;
	public int burstCount;
	[HideInInspector]
	public int burstCurrent;
	public float burstDelay;
	public bool forceSalvo;
	bool disconnect;
	public Vector2 kickMin;
	public Vector2 kickMax;
	public float baseCOF;
	public float maxCOF;
	public float bloomMin;
	public float bloomMax;
	public float currentBloom;
	public float bloomSettle;
	public float speed=1000;
	public bool readyToFire;
	public KeyCode keyToFire;
	float heat;
	public bool fireToCamPoint;
	public float damage;
	public float splashRadius;
	public float splashDamage;
	public GameObject glowProp;
	public GameObject muzzleFlash;
	void Start () {
		currentBloom = baseCOF;
		// rateOfFire is shots per minute, so a value of 600 gives a cooldown of 0.1 seconds.
		cooldown = 60f/rateOfFire;
		cooldownProgress = cooldown;
	}
	
	// Update is called once per frame
	void Update () {
		if(cooldownProgress <= cooldown) {
			cooldownProgress+=Time.deltaTime;
		}

		// Releasing the key clears disconnect, the lock set when a burst finishes, so the next
		// burst needs a fresh press.
		if(Input.GetKeyUp(keyToFire)) {
			disconnect = false;	
		}

		if(cooldownProgress >= cooldown ) {
			readyToFire = true;
		} 


		//show rotating glow effect
		heat = (((cooldown-cooldownProgress)+(currentBloom-baseCOF))/bloomMax)+cooldown;
		if(glowProp != null)
			glowProp.GetComponent<Renderer>().material.SetColor ("_EmissionColor", new Color(heat*.5f,heat*.5f,heat));

		Debug.DrawRay(Camera.main.ScreenPointToRay(Input.mousePosition).origin, Camera.main.ScreenPointToRay(Input.mousePosition).direction*100, Color.yellow);
		if((Input.GetKey(keyToFire) && readyToFire && !disconnect) 		//fireing or forced
			|| (forceSalvo && (burstCurrent > 0 && burstCurrent < burstCount+1) && readyToFire && !disconnect)) {
			readyToFire = false;
			doMuzzleFlash();
			FireBoolet(projectile, salvoTube(), randomInaccuratePosition(),speed,damage,splashDamage,splashRadius);
			applyRecoil();
			applyBloom();
			cooldownProgress = 0;
			if(burstCount !=0) {
				// Example with burstCount 3: shots raise burstCurrent to 1, 2 and 3. On the third,
				// the weapon locks until the key is released, waits cooldown plus burstDelay, and
				// the counter returns to 0.
				burstCurrent++;		//increment burst

				if(burstCurrent == burstCount) {		//if we hit the burst count
					disconnect = true;
					cooldownProgress-=burstDelay;		//wait longer cus burst cooldown
					burstCurrent = 0;
				}


			}
			// Stepping to the next tube only after firing keeps the muzzle flash and the
			// projectile on the same spawn point. With three points the order is 0, 1, 2, 0.
			nextSalvoTube();
		}

		if(currentBloom > baseCOF) {
			// Spread falls by bloomSettle degrees per second while it is above baseCOF.
			currentBloom -= bloomSettle*Time.deltaTime;
		}



	}

	Quaternion randomInaccuratePosition() {		//return a rotation of our direction plus the random spread
		Quaternion newDirection;
		if(fireToCamPoint) {
			// Adds up to currentBloom degrees of random pitch and yaw, plus 0 to 1 degree of roll,
			// to the camera's rotation.
			newDirection = Quaternion.Euler(Camera.main.transform.rotation.eulerAngles+new Vector3(Random.Range(-currentBloom,currentBloom),Random.Range(-currentBloom,currentBloom),Random.Range(0f,1f)));
		} else {
			newDirection = Quaternion.Euler(salvoTube().transform.rotation.eulerAngles+new Vector3(Random.Range(-currentBloom,currentBloom),Random.Range(-currentBloom,currentBloom),Random.Range(0f,1f)));
		}
		return newDirection;
	}

	void applyRecoil() {
		gameObject.transform.Rotate(0,0,0);
	}
	void applyBloom() {
		currentBloom += Random.Range(bloomMin,bloomMax);
		if(currentBloom > maxCOF) {
			currentBloom = maxCOF;
		}
	}

	void doMuzzleFlash() {
		GameObject newMuzzleFlash = Instantiate (muzzleFlash, salvoTube().position, Quaternion.identity) as GameObject;
		newMuzzleFlash.transform.rotation = Camera.main.transform.rotation;
		newMuzzleFlash.transform.Rotate(180,0,0);
		newMuzzleFlash.transform.localScale = new Vector3(.6f,.6f,.6f);
		newMuzzleFlash.transform.parent = gameObject.transform;
	}

	Transform salvoTube() {
		return spawnPositions[salvoProgress];
	}

	void nextSalvoTube() {
		if(salvoProgress == spawnPositions.Length-1) {
			salvoProgress = 0;
		} else {
			salvoProgress++;
		}
	}
	void FireBoolet(GameObject projectile,Transform tube, Quaternion rotation,float speed, float damage, float splashDamage,float splashRadius) {
		// The prefab needs a Rigidbody and a ProjectileScript, and this object needs a
		// SetupLocalPlayer. The damage component is added here and tagged with this player's
		// index.
		GameObject spawnedObject = Instantiate (projectile, salvoTube().position,rotation) as GameObject;
		spawnedObject.transform.rotation = randomInaccuratePosition();
		spawnedObject.GetComponent<Rigidbody>().velocity = spawnedObject.transform.forward*speed;
		spawnedObject.GetComponent<ProjectileScript>().impactNormal = hit.normal;
		spawnedObject.AddComponent<projectileDealDamage>();
		spawnedObject.GetComponent<projectileDealDamage>().setStats(damage,splashDamage,splashRadius,GetComponent<SetupLocalPlayer>().myPlayerIndex);

	}
}
