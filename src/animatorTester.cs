/*
 * Feeds keyboard movement axes and buttons into Animator parameters every frame: an idle flag, a
 * sprint flag, doubled forward and strafe values, and a pistol-aim flag while space is held.
 */
using UnityEngine;

public class animatorTester : MonoBehaviour {

	Animator animator;
	
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
	}

	
	// Update is called once per frame
	void Update () {
		float forwardVz = Input.GetAxis("Vertical");
		float strafeVz = Input.GetAxis("Horizontal");

		// The player counts as idle only when both axes are within 0.1 of zero.
		if (strafeVz > 0.1 || strafeVz < -0.1 || forwardVz > 0.1 || forwardVz < -0.1)
		{
			animator.SetBool("Idle", false);
		} else {
			animator.SetBool("Idle", true);
		}
		
		if (Input.GetButton("Sprint"))
		{
			animator.SetBool("Sprint", true);
		} else {
			animator.SetBool("Sprint", false);
		}
		animator.SetFloat("Forward", forwardVz*2);
		animator.SetFloat("Strafe", strafeVz*2);
		//debug test
		if(Input.GetKey("space")) {
			Debug.Log ("PistolAim");
			animator.SetBool ("Pistol" , true);		
		} else {
			animator.SetBool ("Pistol" , false); 
		}
	}
}
