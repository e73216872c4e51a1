using UnityEngine;

public class cameraLookAt : MonoBehaviour {

	// Use this for initialization
	public GameObject lookAt;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// lookAt must be assigned or this throws every frame.
		transform.LookAt(lookAt.transform);
	}
}
