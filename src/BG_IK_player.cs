/*
 * Drives Animator IK from scene transforms each IK pass: the head looks toward headTarget at a
 * fixed weight, and each hand is pulled to its target's position and rotation while its elbow
 * bends toward a hint. One weight per side sets hand position, hand rotation and elbow hint
 * together. OnAnimatorIK runs only when an Animator layer has IK Pass enabled.
 */
using UnityEngine;

public class BG_IK_player : MonoBehaviour {
	public Animator anim;
	[Header("Head Target")]
	public Transform headTarget;

	
	[Header("Left Hand")]
	public Transform leftHandIkTarget;
	public Transform leftElbotIkHint;
	public float leftIkWeight;//1 = fully ik, 0 = fully animation

	[Header("Right Hand")]
	public Transform rightHandIkTarget;
	public Transform rightElbotIkHint;
	public float rightIkWeight;//1 = fully ik, 0 = fully animation

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnAnimatorIK(){
		anim.SetLookAtPosition (headTarget.position);
		// Fixed at about one third, so the head turns partly toward the target and the animation
		// keeps the rest.
		anim.SetLookAtWeight (.334f);

		anim.SetIKPositionWeight (AvatarIKGoal.LeftHand, leftIkWeight);
		anim.SetIKPosition (AvatarIKGoal.LeftHand, leftHandIkTarget.position);
		anim.SetIKRotationWeight (AvatarIKGoal.LeftHand, leftIkWeight);
		anim.SetIKRotation (AvatarIKGoal.LeftHand, leftHandIkTarget.rotation);
		anim.SetIKHintPositionWeight (AvatarIKHint.LeftElbow, leftIkWeight);
		anim.SetIKHintPosition (AvatarIKHint.LeftElbow, leftElbotIkHint.position);

		anim.SetIKPositionWeight (AvatarIKGoal.RightHand, rightIkWeight);
		anim.SetIKPosition (AvatarIKGoal.RightHand, rightHandIkTarget.position);
		anim.SetIKRotationWeight (AvatarIKGoal.RightHand, rightIkWeight);
		anim.SetIKRotation (AvatarIKGoal.RightHand, rightHandIkTarget.rotation);
		anim.SetIKHintPositionWeight (AvatarIKHint.RightElbow, rightIkWeight);
		anim.SetIKHintPosition (AvatarIKHint.RightElbow, rightElbotIkHint.position);

	}
}
