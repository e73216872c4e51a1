/*
 * Opens the wings in step with the character's speed and plays their particles only while
 * airborne. Speed passes through f/(1+|f|), which maps 0 to 0 and approaches 1 as speed grows; a
 * speed of 3 gives 0.75.
 */
using UnityEngine;

public class BG_WingControl_Velocity : MonoBehaviour {

	Animator anim;
	CharacterController player;
	float openWing;
	ParticleSystem[] particles;
	float speed = 2;
	public int baseEmission = 10;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
		player = GetComponentInParent<CharacterController> ();
		openWing = 0;
		particles = GetComponentsInChildren<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Lerping by deltaTime * speed eases openness toward the target instead of jumping, so
		// sudden stops close the wings gradually.
		openWing = Mathf.Lerp (openWing, Sigmoid (player.velocity.magnitude), Time.deltaTime * speed);
		anim.SetFloat ("openness", openWing);
		anim.SetBool ("grounded", player.isGrounded);
		particlesActivate (player.isGrounded);
	}

	float Sigmoid(float f){
		return f / (1 + Mathf.Abs (f));
	}

	void particlesActivate(bool grounded){
		int emission = (int)Sigmoid(player.velocity.magnitude) * baseEmission;
		for (int i = 0; i < particles.Length; i ++) {
			if (grounded){
				// Clear also removes particles already emitted, so they vanish on landing instead
				// of fading out.
				particles[i].Pause ();
				particles[i].Clear ();
			}else{
				particles[i].Play ();
			}
		}
	}
}
