/*
 * Steers this object's NavMeshAgent toward a target. It looks up an object tagged Player while no
 * target is set or after the target is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class FollowPlayer : MonoBehaviour {

    public GameObject target;
    NavMeshAgent agent;

	// Use this for initialization
	void Start () {
        agent = GetComponent<NavMeshAgent>();
    }
	
	// Update is called once per frame
	void Update () {
        if (target == null)
        {
            target = GameObject.FindGameObjectWithTag("Player");
        }
        else
        {
            // The destination is refreshed every frame, so the agent follows a moving target.
            agent.SetDestination(target.transform.position);
        }
	}
}
