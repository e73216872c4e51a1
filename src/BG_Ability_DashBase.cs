using UnityEngine;

/// <summary>
/// Dash ability driven by the "abilityGo" broadcast from BG_Ability_Master.
/// </summary>
public class BG_Ability_DashBase : MonoBehaviour {

	CharacterController cControl;
	[Tooltip("Really? It's how far you go...")]
	public float dashDistance = 5;
	// Use this for initialization
	void Start () {
		cControl = GetComponentInParent<CharacterController> ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Element [0] is on/off and [1] is isLocalPlayer. The dash runs only when [1] is false.
	/// </summary>
	void abilityGo(bool[] abilGoAndIsLocalPlayer){
		if (abilGoAndIsLocalPlayer[0] && !abilGoAndIsLocalPlayer [1]) {
			// Moves in the current travel direction. When standing still, the normalized velocity
			// is zero and no dash happens.
			cControl.Move (cControl.velocity.normalized * dashDistance);
		}
	}
}
