using UnityEngine;

/// <summary>
/// The health pickup's own script: PlayerProximityPickup hands it the player that came close.
/// </summary>
public class HealthPickup : MonoBehaviour {
	public float healAmount;
	public float overhealFactor = 1f;

	void PickMeUpInside(GameObject player) {
		player.GetComponent<playerLife>().TakeHeals(healAmount, overhealFactor, -1);
	}
}
