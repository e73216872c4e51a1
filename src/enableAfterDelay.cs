/*
 * Hides every listed object when the scene starts, accumulates frame time, then re-activates them
 * all once the delay has passed.
 */
using UnityEngine;

public class enableAfterDelay : MonoBehaviour {
	public GameObject[] thingsToEnable;
	public float secondsOfDelay;
	private float counter;
	// Use this for initialization
	void Start () {
		for (int i = 0; i < thingsToEnable.Length;i++) {
			thingsToEnable [i].SetActive (false);
		}
		counter = 0;
	}
	
	// Update is called once per frame
	void Update () {
		counter += Time.deltaTime;
		// A delay of zero or less fires on the first frame.
		if (counter >= secondsOfDelay) {
			actuate();
			// Removing this component stops Update, so activation happens only once.
			Destroy(this);
		}
	}
	void actuate(){
		for (int i = 0; i < thingsToEnable.Length;i++) {
			thingsToEnable [i].SetActive (true);
		}
	}
}
