using UnityEngine;

/// <summary>
/// Applies the colour saved by BG_UI_colorizer when the scene opens.
/// </summary>
public class BG_openingSceneColor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Missing keys read as 0, so with no saved colour the result is black.
		Color myColor = new Color (PlayerPrefs.GetFloat ("prefColorRed"), PlayerPrefs.GetFloat ("prefColorGreen"), PlayerPrefs.GetFloat ("prefColorBlue"));
		GetComponent<BG_BlasterGirlColorize> ().Colorize (myColor);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
