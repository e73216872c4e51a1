/*
 * Steps through six preset colours, applies the chosen one to the doll and saves its red, green
 * and blue to PlayerPrefs. BG_openingSceneColor reads those keys back; alpha is not saved.
 */
using UnityEngine;

public class BG_UI_colorizer : MonoBehaviour {

	public BG_BlasterGirlColorize doll;

	public int colorIndex;
	Color[] colors = new Color[]{Color.magenta, Color.red, Color.cyan, Color.blue, Color.green, Color.yellow};
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void scrollColor(bool up){
		if (up) {
			colorIndex++;
		}else{
			colorIndex --;
		}
		// Wraps both ways: from 0, stepping down gives -1 % 6 = -1, which becomes 5.
		colorIndex = colorIndex % colors.Length;
		if (colorIndex < 0) {
			colorIndex = colors.Length -1;
		}
		doll.Colorize (colors[colorIndex]);
		PlayerPrefs.SetFloat ("prefColorRed", colors [colorIndex].r);
		PlayerPrefs.SetFloat ("prefColorGreen", colors [colorIndex].g);
		PlayerPrefs.SetFloat ("prefColorBlue", colors [colorIndex].b);
		PlayerPrefs.Save ();
	}




}
