using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

/// <summary>
/// Enemy robot. The server picks targets and drives the NavMeshAgent, and animation is derived from
/// agent movement.
/// </summary>
[RequireComponent (typeof(NavMeshAgent))]
[RequireComponent (typeof(Animator))]
[RequireComponent (typeof(BG_Stats))]

public class BG_FoeBot : NetworkBehaviour {

	[SyncVar]
	public GameObject interactTarget;
	public AudioClip startup;

	public GameObject deathEffect;


	Animator anim;
	NavMeshAgent agent;

	Vector2 smoothDeltaPosition = Vector2.zero;
	Vector2 velocity = Vector2.zero;

	bool alive = true;

	public float viewDistance = 10f;
	// Use this for initialization
	void Start () {
		agent = GetComponent<NavMeshAgent> ();
		anim = GetComponent<Animator> ();

		// The agent plans the path but does not move the transform. OnAnimatorMove applies
		// nextPosition instead.
		agent.updatePosition = false;
		if (isServer) {
			StartCoroutine("TargetSearchWithDelay",1f);
		}else{
			// Clients do not path-find, because the position comes from the network.
			agent.enabled = false;
		}

		if (startup != null) {
			GetComponent<AudioSource>().PlayOneShot(startup);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only the server chases and fires. "shoot" reaches BG_AIshoot on this object or its
		// children.
		if (interactTarget != null && isServer && alive) {
			agent.SetDestination(interactTarget.transform.position);

			if (targetInLOS () && isServer) {
				BroadcastMessage("shoot");
			}
		}

		Vector3 worldDeltaPosition = agent.nextPosition - transform.position;
		
		// Map 'worldDeltaPosition' to local space
		float dx = Vector3.Dot (transform.right, worldDeltaPosition);
		float dy = Vector3.Dot (transform.forward, worldDeltaPosition);
		Vector2 deltaPosition = new Vector2 (dx, dy);
		
		// Low-pass filter the deltaMove
		float smooth = Mathf.Min(1.0f, Time.deltaTime/.15f);
		smoothDeltaPosition = Vector2.Lerp (smoothDeltaPosition, deltaPosition, smooth);
		
		// Update velocity if time advances
		if (Time.deltaTime > 1e-5f)
			velocity = smoothDeltaPosition / Time.deltaTime;
		
		// Idle when barely moving or within the agent radius of the destination. A client's agent is
		// off, and an agent that is off can't be asked how far it has to go.
		bool shouldMove = velocity.magnitude > 0.5f && (!agent.enabled || agent.remainingDistance > agent.radius);
		
		// Update animation parameters
		anim.SetBool("idle", !shouldMove);
		anim.SetFloat("Forward", velocity.y);
		anim.SetFloat("Strafe", velocity.x);
	}

	void OnAnimatorMove () {
		transform.position = agent.nextPosition;
	}

	//Scans the area for players and returns the first one within view distance
	GameObject targetSearch(){
		// Returns the first tagged player found within range, not necessarily the nearest.
		GameObject[] foes = GameObject.FindGameObjectsWithTag ("Player");
		foreach (GameObject foe in foes) {
			if (Vector3.Distance(this.transform.position, foe.transform.position) < viewDistance) {
				return foe;
			}
		}

		return null;
	}

	/// <summary>
	/// The int argument is unused. The message signature must still accept it.
	/// </summary>
	void Death(int i){
		anim.SetBool ("dead", true);
		agent.Stop ();

		GameObject go = (GameObject)Instantiate (deathEffect, transform.position+Vector3.up, Quaternion.identity);
		Destroy (go, 5);
		alive = false;
	}

	void Alive(){
		agent.Resume ();
		anim.SetBool ("dead", false);
		alive = true;
	}

	bool targetInLOS(){
		RaycastHit hit;
		Debug.DrawRay (transform.position, interactTarget.transform.position - transform.position, Color.red);
		// Line of sight holds only if the first collider hit within 50 units is a Player. This
		// range is separate from viewDistance.
		if (Physics.Raycast (transform.position, interactTarget.transform.position - transform.position, out hit, 50f)) {
			if (hit.collider.gameObject.CompareTag("Player")) {
				return true;
			}
		}
		return false;

	}

	/// <summary>
	/// Runs on the server about once per delay. It drops the target only beyond twice viewDistance,
	/// so a target between 1x and 2x stays locked.
	/// </summary>
	IEnumerator TargetSearchWithDelay(float delay){
		while (true) {
			yield return new WaitForSeconds(delay);
			if (interactTarget == null) {
				interactTarget = targetSearch ();
			}else if (Vector3.Distance(this.transform.position, interactTarget.transform.position)> viewDistance*2){
				interactTarget = null;
				agent.SetDestination(transform.position);
			}
		}
	}
}
