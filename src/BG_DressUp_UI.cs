/*
 * Menu controls that pick one entry from each armour list by index and send the chosen set to
 * BG_DressUp. Greaves and vambraces each come as two arrays sharing one index, so six indices fill
 * eight slots. ArmCharacter also saves the indices to PlayerPrefs, and GameTimeSetup rebuilds the
 * outfit from saved indices without saving them.
 */
using UnityEngine;

public class BG_DressUp_UI : MonoBehaviour {

	public GameObject[] helmets;
	public int helmetsIndex;



	public GameObject[] cuirass;
	public int cuirassIndex;

	public GameObject[] hips;
	public int hipsIndex;

	public GameObject[] greaves;
	/// <summary>
	/// Indexed with greavesIndex, which is bounded only by greaves.Length, so this array must be at
	/// least that long; the same holds for vambraces2.
	/// </summary>
	public GameObject[] greaves2;
	public int greavesIndex;

	public GameObject[] wings;
	public int wingsIndex;

	public GameObject[] vambraces;
	public GameObject[] vambraces2;
	public int vambracesIndex;

	public BG_DressUp character;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// newIndices must hold six values, in the order helmet, cuirass, hips, greaves, wings,
	/// vambraces.
	/// </summary>
	public void GameTimeSetup(int[] newIndices){
		Debug.Log (newIndices [0]);
		helmetsIndex = newIndices [0]; 
		cuirassIndex = newIndices [1];
		hipsIndex =  newIndices [2]; 
		greavesIndex =  newIndices [3]; 
		wingsIndex = newIndices [4];
		vambracesIndex =  newIndices [5];

		// Slots 3–4 and 6–7 are the paired pieces sharing one index.
		GameObject[] newGears = new GameObject[8];
		newGears [0] = helmets [helmetsIndex]; 
		newGears [1] = cuirass [cuirassIndex];
		newGears [2] = hips [hipsIndex]; 
		newGears [3] = greaves [greavesIndex]; 
		newGears [4] = greaves2 [greavesIndex];
		newGears [5] = wings [wingsIndex]; 
		newGears [6] = vambraces [vambracesIndex];
		newGears [7] = vambraces2 [vambracesIndex];
		character.NewArmorArray (newGears);
	}

	public void ArmCharacter(){
		GameObject[] newGears = new GameObject[8];
		newGears [0] = helmets [helmetsIndex]; 
		newGears [1] = cuirass [cuirassIndex];
		newGears [2] = hips [hipsIndex]; 
		newGears [3] = greaves [greavesIndex]; 
		newGears [4] = greaves2 [greavesIndex];
		newGears [5] = wings [wingsIndex]; 
		newGears [6] = vambraces [vambracesIndex];
		newGears [7] = vambraces2 [vambracesIndex];
		character.NewArmorArray (newGears);
		// The keys match the slot names so the saved choices can be read back into GameTimeSetup's
		// order.
		PlayerPrefs.SetInt ("helmets", helmetsIndex);
		PlayerPrefs.SetInt ("cuirass", cuirassIndex);
		PlayerPrefs.SetInt ("hips", hipsIndex);
		PlayerPrefs.SetInt ("greaves", greavesIndex);
		PlayerPrefs.SetInt ("wings", wingsIndex);
		PlayerPrefs.SetInt ("vambraces", vambracesIndex);
		PlayerPrefs.Save ();
	}

	public void scrollHelms(bool up){
		if (up) {
			helmetsIndex++;
		}else{
			helmetsIndex --;
		}
		// C# % keeps the sign, so stepping down from 0 with six helmets gives -1 % 6 = -1, which
		// the next check turns into 5; stepping up from 5 gives 6 % 6 = 0.
		helmetsIndex = helmetsIndex % helmets.Length;
		if (helmetsIndex < 0) {
			helmetsIndex = helmets.Length -1;
		}
		ArmCharacter ();
	}

	public void scrollCuirass(bool up){
		if (up) {
			cuirassIndex++;
		}else{
			cuirassIndex--;
		}
		// Same wrap as the helmets, and each of the other scroll methods below repeats it.
		cuirassIndex = cuirassIndex % cuirass.Length;
		if (cuirassIndex < 0) {
			cuirassIndex = cuirass.Length -1;
		}
		ArmCharacter ();
	}

	public void scrollHips(bool up){
		if (up) {
			hipsIndex++;
		}else{
			hipsIndex--;
		}
		hipsIndex = hipsIndex % hips.Length;
		if (hipsIndex < 0) {
			hipsIndex = hips.Length -1;
		}
		ArmCharacter ();
	}

	public void scrollGreaves(bool up){
		if (up) {
			greavesIndex++;
		}else{
			greavesIndex--;
		}
		greavesIndex = greavesIndex % greaves.Length;
		if (greavesIndex < 0) {
			greavesIndex = greaves.Length -1;
		}
		ArmCharacter ();
	}
	public void scrollWings(bool up){
		if (up) {
			wingsIndex++;
		}else{
			wingsIndex--;
		}
		wingsIndex = wingsIndex % wings.Length;
		if (wingsIndex < 0) {
			wingsIndex = wings.Length -1;
		}
		ArmCharacter ();
	}

	public void scrollVambraces(bool up){
		if (up) {
			vambracesIndex++;
		}else{
			vambracesIndex--;
		}
		// The wrap uses vambraces.Length, so vambraces2 must have at least as many entries.
		vambracesIndex = vambracesIndex % vambraces.Length;
		if (vambracesIndex < 0) {
			vambracesIndex = vambraces.Length -1;
		}
		ArmCharacter ();
	}
}
