/*
 * Shows or hides a list of objects each frame to match whether a player is alive, or the opposite
 * when invertState is set.
 */
using UnityEngine;

public class playerLifeDependantVisibility : MonoBehaviour {

	public GameObject player;
	playerLife lifeCheck;
	public GameObject[] itemsToToggleOnState;
	public bool invertState;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(player == null) {
			// Without setPlayer, the object named Player is looked up again every frame.
			lifeCheck = GameObject.Find("Player").GetComponent<playerLife>();
		}
		if(!invertState)
			toggleState(lifeCheck.isAlive);
		else
			toggleState(!lifeCheck.isAlive);
	}


	void toggleState(bool stateToGoTo) {
		for(int i=0; i < itemsToToggleOnState.Length; i++) {
			itemsToToggleOnState[i].SetActive(stateToGoTo);
		}
	}

	public void setPlayer(GameObject newPlayer) {
		player=newPlayer;
		lifeCheck = player.GetComponent<playerLife>();

	}
}
