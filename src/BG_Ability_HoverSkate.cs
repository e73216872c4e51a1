using UnityEngine;

/// <summary>
/// Ability that keeps carrying the character along at the velocity it had when switched on.
/// </summary>
public class BG_Ability_HoverSkate : MonoBehaviour {

	//hover skate will use the velocity of the character and continue to move the character at
	//the velocity they were going when the ability was used
	Vector3 skateVelocity, lastSkateVelocity;

	bool active = false;

	CharacterController cControl;
	// Use this for initialization
	void Start () {
		cControl = GetComponentInParent<CharacterController> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (active) {
			skate ();
		}
	}

	void OnControllerColliderHit(ControllerColliderHit coll){
		Debug.Log ("Collision!");
		Debug.DrawRay (coll.point, coll.normal, Color.blue);
	}


	void abilityGo(bool[] abilGoAndIsLocalPlayer){
		// Turning off stops skating. The stored velocity is only refreshed when turning on.
		active = abilGoAndIsLocalPlayer[0];
		if (abilGoAndIsLocalPlayer [0]) {
			skateVelocity = cControl.velocity;
		}
	}

	void skate(){
		// Applied every frame in addition to any normal movement on the controller.
		cControl.Move (skateVelocity * Time.deltaTime);
	}
}
