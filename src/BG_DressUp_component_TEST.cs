using UnityEngine;

/// <summary>
/// Marker component telling BG_DressUp which child bone an armour piece attaches to.
/// </summary>
public class BG_DressUp_component_TEST : MonoBehaviour {
	public string targetBone;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
