using UnityEngine;
using UnityEngine.Networking;

public class TestScript : NetworkBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Logs every CharacterController contact and draws its normal in blue.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit coll) {
		Debug.Log ("Collision!");
		Debug.DrawRay(coll.point, coll.normal,Color.blue);

	}
}
