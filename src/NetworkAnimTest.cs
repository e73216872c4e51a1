using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Drives the Animator from the character controller and from local input.
/// </summary>
public class NetworkAnimTest : NetworkBehaviour
{
	public Animator animator;
	public GameObject topLevelPlayer;

	void Start()
	{

	}


	// Update is called once per frame
	void Update()
	{
		// Grounded is set for every copy of the player, before the local check, so remote players
		// land and fall too.
		animator.SetBool("grounded", topLevelPlayer.GetComponent<CharacterController>().isGrounded); //Speak to different animation states.

		// Everything after this reads this machine's input, so it only runs for the local player.
		if (!topLevelPlayer.GetComponent<NetworkIdentity>().isLocalPlayer)
			return;

		if ( !topLevelPlayer.GetComponent<playerLife>().isAlive)
        {
			animator.SetBool("Dead",true);
		}
        else
        {
			animator.SetBool("Dead", false);
		}

		float forwardVz = Input.GetAxis("Vertical");
		float strafeVz = Input.GetAxis("Horizontal");
		// A dead zone of 0.1 on each axis keeps small stick drift from leaving the idle state.
		if ((strafeVz > 0.1) || (strafeVz < -0.1) || (forwardVz > 0.1) || (forwardVz < -0.1))
		{
			animator.SetBool("Idle", false);
			
		}
		else
		{
			animator.SetBool("Idle", true);
			
		}
		if (Input.GetButton("Sprint"))
		{
			animator.SetBool("Sprint",true);
		}
		else
        {
			animator.SetBool("Sprint",false);
        }

		// Forward is fed from the Vertical axis and Strafe from the Horizontal axis, each doubled,
		// so a full axis of 1 gives 2.
		animator.SetFloat("Forward", forwardVz * 2);
		animator.SetFloat("Strafe", strafeVz * 2);
		if (Input.GetKey("space"))
		{
			animator.SetBool("Pistol",true);
		}
		else
		{
			animator.SetBool("Pistol", false);
		}
		
        animator.SetBool("jump", Input.GetButton("Jump"));
		

	}
	


}
