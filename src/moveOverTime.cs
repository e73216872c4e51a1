/*
 * Moves and spins an object every frame, either drifting at a steady speed or swinging around its
 * starting position. pingPongXPos alone picks the mode for all three position axes, and rotation
 * always spins continuously.
 */
using UnityEngine;

public class moveOverTime : MonoBehaviour {

	[Header ("Positions")]
	public float moveX;
	public bool pingPongXPos;
	public float secondsXPP;
	[Space(10)]
	public float moveY;
	public bool pingPongYPos;
	public float secondsYPP;
	[Space(10)]
	public float moveZ;
	public bool pingPongZPos;
	public float secondsZPP;
	[Header ("Rotations")]
	public float rotateX;
	public bool pingPongXRot;
	public float secondsXRP;
	[Space(10)]
	public float rotateY;
	public bool pingPongYRot;
	public float secondsYRP;
	[Space(10)]
	public float rotateZ;
	public bool pingPongZRot;
	public float secondsZRP;

	Vector3 initialPosition;
	Quaternion initialRotation;
	// Use this for initialization
	void Start () {
		initialPosition = transform.position;
		initialRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		if(pingPongXPos) {
			// Each seconds value is the sine's angular speed in radians per second. For example,
			// moveX 2 with secondsXPP 1 swings x between start minus 2 and start plus 2, once
			// every 6.28 seconds.
			transform.position = new Vector3(initialPosition.x+Mathf.Sin(Time.time*secondsXPP)*moveX,initialPosition.y+Mathf.Sin(Time.time*secondsYPP)*moveY, initialPosition.z+Mathf.Sin(Time.time*secondsZPP)*moveZ);
		} else {
			// In drift mode, move values are units per second along the object's own axes.
			transform.Translate(moveX*Time.deltaTime,moveY*Time.deltaTime,moveZ*Time.deltaTime,Space.Self);
		}
		// Rotate values are degrees per second.
		transform.Rotate(new Vector3(rotateX*Time.deltaTime,rotateY*Time.deltaTime,rotateZ*Time.deltaTime));
	}

	float nothing(string axis) {
		float newPosition = 0;
		if(pingPongXPos) {

			Vector3 posA = new Vector3(initialPosition.x+moveX,0 ,0);
			Vector3 posB = new Vector3(initialPosition.x-moveX,0,0);
			newPosition = Vector3.Slerp(posA, posB, Time.time).x;

			Debug.Log (newPosition);
			return newPosition;
		}
		return moveX;

			
	}
}
