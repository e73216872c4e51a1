/*
 * Builds an outfit by instantiating each armour prefab and parenting it, at zero local offset and
 * rotation, to the child found by its targetBone name. Prefabs without BG_DressUp_component_TEST
 * are destroyed. NewArmorArray removes the old pieces, builds the new ones, then refreshes a
 * colorizer on the root so the new pieces get its colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class BG_DressUp : MonoBehaviour {

	public GameObject[] armor;
	List<GameObject> currentOutfit;

	public BG_BlasterGirlColorize colorizer;
	// Use this for initialization
	void Start () {
		currentOutfit = new List<GameObject> ();
		arm ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void NewArmorArray(GameObject[] newArmor){
		armor = newArmor;
			Disarm ();
			arm();
		if (transform.root.gameObject.GetComponent<BG_BlasterGirlColorize>()) {
			transform.root.gameObject.GetComponent<BG_BlasterGirlColorize>().Refresh();
		}
	}

	void NewLame(GameObject prefab){
		GameObject newArmor = Instantiate (prefab);
		currentOutfit.Add (newArmor);
		if (newArmor.GetComponent<BG_DressUp_component_TEST>() == null) {
			Destroy (newArmor);
		} else {
			string target = newArmor.GetComponent<BG_DressUp_component_TEST>().targetBone;
			// If no child matches targetBone, Find returns null and the piece is left without a
			// parent.
			newArmor.transform.parent = transform.Find(target);
			newArmor.transform.localPosition  = Vector3.zero;
			newArmor.transform.localRotation = Quaternion.Euler(0f,0f,0f);
		}
	}

	public void Disarm(){
		if (currentOutfit != null) {
			foreach(GameObject go in currentOutfit){
				Destroy (go);
			}
		}
	}
	void arm(){
		if (currentOutfit == null) {
			currentOutfit = new List<GameObject> ();
		}
		for (int i = 0; i < armor.Length; i ++) {
			NewLame (armor[i]);
		}
	}
}
