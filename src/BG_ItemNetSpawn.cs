/*
 * Holds an item reference and a spawned flag, and Update checks each frame whether the L key went
 * down.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BG_ItemNetSpawn : MonoBehaviour {
	public GameObject item;
	bool spawned;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.L)){
		}
	}
}
