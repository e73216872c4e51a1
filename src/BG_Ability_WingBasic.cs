/*
 * Flies the character along its current direction at flySpeed while the local player holds the
 * ability, turning gravity off. flyCurrent counts time aloft; reaching flyTime or touching ground
 * ends flight. On the ground both decrements apply, so flyCurrent recharges at twice real time.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class BG_Ability_WingBasic : MonoBehaviour {

	public float flySpeed;
	bool flying;
	bool flew;
	public float flyTime;
	public float flyCurrent;
	CharacterController cControl;
	FirstPersonController FPC;

	// Use this for initialization
	void Start () {
		cControl = GetComponentInParent<CharacterController> ();
		FPC = GetComponentInParent<FirstPersonController> ();
	}
	
	// Update is called once per frame
	void Update () {
	if (cControl.isGrounded || flyCurrent >= flyTime || flew) {
			flying =false;
			FPC.useGravity = true;
			flyCurrent -= Time.deltaTime;
		}

		if (cControl.isGrounded && flyCurrent > 0) {
			flyCurrent -= Time.deltaTime;
		}

		if (flyCurrent < 0) {
			flyCurrent = 0;
		}

		if (flying){
			FPC.useGravity = false;
			// Only the velocity's direction is used, so flight speed is flySpeed no matter how
			// fast the character was moving.
			cControl.Move(cControl.velocity.normalized * flySpeed * Time.deltaTime);
			flyCurrent +=Time.deltaTime;
		}
	}

	void abilityGo(bool[] abilGoAndIsLocalPlayer){
		if (abilGoAndIsLocalPlayer [1]) {
			Debug.Log ("Shamboo!" + abilGoAndIsLocalPlayer [0]);
			flying = abilGoAndIsLocalPlayer [0];
			if (!abilGoAndIsLocalPlayer [0]) {
				FPC.useGravity = true;
			}
		}
	}

}
