using UnityEngine;

/// <summary>
/// Toggles the shield object with the ability state.
/// </summary>
public class BG_Ability_Shield : MonoBehaviour {

	public GameObject shield;
	// Use this for initialization
	void Start () {
		// Hidden at start until the ability turns it on.
		shield.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void abilityGo(bool[] abilGoAndIsLocalPlayer){
		shield.SetActive (abilGoAndIsLocalPlayer[0]);
	}
}
