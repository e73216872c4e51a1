/*
 * Fades a UI Outline's color back and forth between two colors, taking one second of game time for
 * each sweep.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorCycle : MonoBehaviour {
    public Outline recolorThis;
    public Color startColor;
    public Color endColor;
    public Color currentColor;


    void Start () {
	}
	
	void Update () {
        currentColor = Color.Lerp(startColor, endColor, Mathf.PingPong(Time.time, 1));
        recolorThis.effectColor = currentColor;
    }
}
