/*
 * Deals a projectile's damage on collision, on the server only. setStats supplies the damage,
 * splash damage, splash radius and the shooter's index. A hit applies direct damage to the first
 * of playerLife, BG_Stats or targetDummy found on the struck object, then, if radius is nonzero,
 * splash damage to each collider in the sphere. colorize tints lights, particles and trails in the
 * shooter's player color.
 */
using UnityEngine;
using UnityEngine.Networking;

public class projectileDealDamage : NetworkBehaviour {

	float damage;
	float splashDamage;
	float radius;
	[SyncVar]
	public int parentIndex;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnCollisionEnter(Collision hit) {
		// Only the server deals damage; the health it changes reaches the clients.
		if(!NetworkServer.active)
			return;
		if(hit.gameObject.GetComponent<playerLife>()) 
		{
			hit.gameObject.GetComponent<playerLife>().TakeDamage(damage,parentIndex);
		} else if(hit.gameObject.GetComponent<BG_Stats>())
		{
			hit.gameObject.GetComponent<BG_Stats>().TakeDamage(damage, parentIndex);
		} else if(hit.gameObject.GetComponent<targetDummy>())
		{
			hit.gameObject.GetComponent<targetDummy>().TakeDamage(damage, parentIndex);
		}

		if(radius!=0) {
			// Splash is applied per collider found, so a target struck directly that also lies
			// within the radius takes both amounts.
			Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
			for (var i = 0; i < colliders.Length; i++) {
				
				if(colliders[i].gameObject.GetComponent<targetDummy>()) {
					colliders[i].gameObject.GetComponent<targetDummy>().TakeDamage(splashDamage,parentIndex);
				} else if(colliders[i].gameObject.GetComponent<playerLife>()) {
					colliders[i].gameObject.GetComponent<playerLife>().TakeDamage(splashDamage,parentIndex);
				}
							
			}
		}
	}
	public void setStats(float Ndamage, float NsplashDamage, float Nradius, int NparentIndex) {
		damage = Ndamage;
		splashDamage = NsplashDamage;
		radius = Nradius;
		parentIndex = NparentIndex;
	}

	public void colorize() {
		// A negative index skips coloring, since it cannot index MatchRecord's players.
		if(parentIndex < 0)
			return;
		Color newColor = GameObject.FindGameObjectWithTag("MasterControl").GetComponent<MatchRecord>().players[parentIndex].GetComponent<SetupLocalPlayer>().playerColor;

		GetComponent<ProjectileScript>().myColor = newColor;
		Light[] lights = GetComponentsInChildren<Light>();
		for(int i =0; i < lights.Length; i++) {
			lights[i].color = newColor;
		}



		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		
		float hue =0;
		float s = 0;
		float v=0;
		Color.RGBToHSV(newColor,out hue, out s, out v);
		for(int i =0; i < particles.Length; i++) {
			// Particles keep the same hue and brightness at 80 percent saturation.
			particles[i].startColor = Color.HSVToRGB(hue,s*.8f,v);
		}
		TrailRenderer[] rendys = GetComponentsInChildren<TrailRenderer>();
		for(int i =0; i < rendys.Length; i++) {
			Material[] trailMats = rendys[i].materials;
			for(int j =0; j < trailMats.Length; j++) {
				// Trails get the player color halved, alpha included.
				trailMats[j].SetColor("_TintColor", newColor*.5f);
			}
		}
	}
	[ClientRpc]
	public void RpcColorize() {
		colorize();
	}
}
