/*
 * Pushes the rocket along its local z axis each frame until boostTime runs out, using boostTime as
 * the Lerp t: endingThrust while boostTime is 1 or more, easing toward initialThrust as it nears
 * 0.
 */
using UnityEngine;

public class rocketSpeedUp : MonoBehaviour {
    public float boostTime;

    public float initialThrust;

    public float endingThrust;

	void Start () {
        Debug.Log("Pim pop poobly do! This rocket will kill you!");
	}
	
	// Update is called once per frame
	void Update () {
	    if(boostTime > 0){
            gameObject.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0, 0, (Mathf.Lerp(initialThrust, endingThrust, boostTime))));
            boostTime -= Time.deltaTime;
        }
	}
}
