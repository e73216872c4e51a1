/*
 * Tints the start colour of each child particle system and the emission colour of each child mesh
 * and skinned mesh. Update reapplies the stored colour every frame, so children added later, such
 * as armour, pick it up as well.
 */
using UnityEngine;

public class BG_BlasterGirlColorize : MonoBehaviour {

	Color myColor = Color.black;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Colorize (myColor);
	}

	public void Colorize(Color playerColor){
		myColor = playerColor;
		ParticleSystem[] childParts = GetComponentsInChildren<ParticleSystem> ();
		MeshRenderer[] childMeshRs = GetComponentsInChildren<MeshRenderer> ();
		SkinnedMeshRenderer[] childSkinRs = GetComponentsInChildren<SkinnedMeshRenderer> ();
		for (int i = 0; i < childParts.Length; i ++) {
			childParts[i].startColor = playerColor;
		}
		for (int i =0; i < childMeshRs.Length; i++) {
			childMeshRs[i].material.SetColor("_EmissionColor", playerColor);
		}
		for (int i = 0; i < childSkinRs.Length; i++) {
			childSkinRs[i].material.SetColor("_EmissionColor", playerColor);
		}
	}
	public void Refresh(){
		Colorize (myColor);
	}
}
