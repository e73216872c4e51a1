// Stand-in for the first-person controller of the engine's standard assets
// (UnityStandardAssets.Characters.FirstPerson), own code: while enabled it walks its
// CharacterController from the Horizontal/Vertical axes and, while useGravity, pulls it down.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson {
	public class FirstPersonController : MonoBehaviour {
		public float walkSpeed = 5f;
		public bool useGravity = true;
		float fallSpeed;

		void Update() {
			var controller = GetComponent<CharacterController>();
			Vector3 walk = (transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal")) * walkSpeed;
			fallSpeed = useGravity && !controller.isGrounded ? fallSpeed + 9.81f * Time.deltaTime : 0f;
			controller.Move((walk + new Vector3(0, -fallSpeed, 0)) * Time.deltaTime);
		}
	}
}
