using UnityEngine;

/// <summary>
/// The projectile prefab's own script: the guns set the normal of the surface aimed at and the
/// shooter's colour.
/// </summary>
public class ProjectileScript : MonoBehaviour {
	public Vector3 impactNormal;
	public Color myColor;
}
