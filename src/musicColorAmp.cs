using UnityEngine;

/// <summary>
/// Pulses myMat's emission in red. myMat must be assigned.
/// </summary>
public class musicColorAmp : MonoBehaviour {

	public Material myMat;
	AudioSource myAud;
	// Use this for initialization
	void Start () {
		myAud = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		// Go between 0 and 1 and back over 2 seconds.
		var e = Mathf.PingPong(Time.time, 1);

		Color baseColor = Color.red; //Replace this with whatever you want for your base color at emission level '1'

		// Converting to gamma space brightens the middle of the range, e.g. 0.5 becomes about
		// 0.73.
		Color finalColor = baseColor * Mathf.LinearToGammaSpace(e);

		myMat.SetColor("_EmissionColor", finalColor);
	}
}
