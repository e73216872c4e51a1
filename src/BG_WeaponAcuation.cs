/*
 * Lets a player fire a projectile that the server creates and shares with all clients.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BG_WeaponAcuation : NetworkBehaviour {

	void Start () {
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Runs on the server. It loads the effect prefab by its Resources path, launches it forward at
    /// speed, and attaches damage stats tagged with the shooter's player index, which is -1 without
    /// SetupLocalPlayer. It then ignores collisions with the shooter, spawns the projectile on the
    /// network and tells clients to colorize it.
    /// </summary>
    [Command]
    public void CmdFireBoolet(string effect, Vector3 tube, Quaternion initialRotation, float speed, float damage, float splashDamage, float splashRadius)
    {
        GameObject newBoolet = Instantiate (Resources.Load(effect, typeof(GameObject)), tube, initialRotation) as GameObject;
        newBoolet.GetComponent<Rigidbody>().velocity = newBoolet.transform.forward * speed;
        newBoolet.AddComponent<projectileDealDamage>();

        int shooterIndex = -1;
        if (GetComponent<SetupLocalPlayer>())
        {
            shooterIndex = GetComponent<SetupLocalPlayer>().myPlayerIndex;
        }

        newBoolet.GetComponent<projectileDealDamage>().setStats(damage, splashDamage, splashRadius, shooterIndex);

        Physics.IgnoreCollision(newBoolet.GetComponent<Collider>(), gameObject.GetComponent<Collider>());

        NetworkServer.Spawn(newBoolet);
        newBoolet.GetComponent<projectileDealDamage>().RpcColorize();
    }
}
