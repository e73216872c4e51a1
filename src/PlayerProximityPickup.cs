using UnityEngine;

public class PlayerProximityPickup : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		radiusPickup();
	}

	/// <summary>
	/// Within 1 unit, the first object with playerLife receives PickMeUpInside on this object and
	/// its children, and then this object is destroyed.
	/// </summary>
	void radiusPickup()
    {
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, 1.0f);
		
		for (int i = 0; i < hitColliders.Length; i++)
		{
			if (hitColliders[i].gameObject.GetComponent<playerLife>())
			{
				Debug.Log("Pickup a " + gameObject.name);
				BroadcastMessage("PickMeUpInside", hitColliders[i].gameObject);
				// Destroy takes effect after the frame, so the loop stops here: one player gets it.
				Destroy(this.gameObject);
				break;
			}
		}
	}
}
