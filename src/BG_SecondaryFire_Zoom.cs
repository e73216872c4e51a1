/*
 * Narrows the main camera to a 30 degree field of view on frames where SecondaryFire was called,
 * and otherwise restores 60.
 */
using UnityEngine;

public class BG_SecondaryFire_Zoom : MonoBehaviour {
	float originalFOV;
	bool zoomin;

	// Use this for initialization
	void Start () {
		originalFOV = 60.0f;
	}
	
	// Update is called once per frame
	void Update () {
		zoom();
		// Cleared every frame, so the zoom lasts only while SecondaryFire keeps being called.
		zoomin = false;

	}

	public	void SecondaryFire(){
		zoomin = true;
	}


	void zoom(){
		if(zoomin){
			Camera.main.fieldOfView = 30;
		}else{
			Camera.main.fieldOfView = originalFOV;
		}
	}
}
