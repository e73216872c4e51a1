using UnityEngine;

/// <summary>
/// The object is shown only while the key is held and is hidden again every frame it is not.
/// </summary>
public class ObjectHideShowOnButton : MonoBehaviour {
	public KeyCode button;
	public GameObject thing;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKey(button))
        {
			thing.SetActive(true);
        }
        else
        {
			thing.SetActive(false);
		}
	}
}
