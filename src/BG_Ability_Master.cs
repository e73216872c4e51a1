using UnityEngine;

public class BG_Ability_Master : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// Packs both flags into one array because BroadcastMessage passes a single argument. Every
	/// child ability receives it.
	/// </summary>
	public void actuate(bool turnOn, bool isLocalPlayer) {
		BroadcastMessage("abilityGo", new bool[]{turnOn, isLocalPlayer});
		Debug.Log("Master ability set " + turnOn);
	}
}
