/*
 * Has empty Start and Update methods, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class BG_MasterCanvas_GUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
