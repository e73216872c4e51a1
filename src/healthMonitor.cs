/*
 * Shows a player's current and starting health on a UI Text and briefly enlarges the text whenever
 * health changes. newPlayer sets the watched player and fills the text; until it is called, Update
 * only handles the scale.
 */
using UnityEngine;
using UnityEngine.UI;
public class healthMonitor : MonoBehaviour {

	GameObject player;
	Text text;
	float oldHealth;
	float scale;
	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
		scale = 1f;
	}
	
	// Update is called once per frame
	void Update () {

		if(scale != 1) {
			// After a change the scale jumps to 1.5, then shrinks by 0.5 per second and reaches 1
			// in about one second. The check below clamps any undershoot.
			scale-=.5f*Time.deltaTime;
			gameObject.transform.localScale=new Vector3(scale,scale,scale);
		}

		if(scale<1) {
			scale = 1;
			gameObject.transform.localScale=new Vector3(scale,scale,scale);
		}

		if(player != null && oldHealth != player.GetComponent<playerLife>().currenthealth)
		{
			scale = 1.5f;
			gameObject.transform.localScale=new Vector3(scale,scale,scale);
			//bounce around

			text.text = "HEALTH\n"+player.GetComponent<playerLife>().currenthealth+"\\"+player.GetComponent<playerLife>().startingHealth;
			oldHealth = player.GetComponent<playerLife>().currenthealth;

		}
	}


	public void newPlayer(GameObject newPlayer) {
		player = newPlayer;
		oldHealth = player.GetComponent<playerLife>().currenthealth;
		text.text = "HEALTH\n"+player.GetComponent<playerLife>().currenthealth+"\\"+player.GetComponent<playerLife>().startingHealth;
	}
}
