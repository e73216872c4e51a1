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
		bool[] temp = new bool[]{turnOn, isLocalPlayer};
		BroadcastMessage("abilityGo", temp);
		Debug.Log("Master ability set " + turnOn);
	}
}
