/*
 * Stacks the direct children along the offsets vector, child i at offsets * i; with offsets (0,
 * -30, 0) the third child sits at (0, -60, 0). It also runs in the editor, and it rebuilds its
 * child list whenever the child count changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BG_UI_LayoutGroup : MonoBehaviour {

	public Vector3 offsets;
	public GameObject[] kids;

	// Use this for initialization
	void Start () {
		findKids ();
	}
	
	// Update is called once per frame
	void Update () {
		if (kids.Length != transform.childCount) {
			findKids ();
		}
		layoutTheKids ();
	}

	void findKids(){
		kids = new GameObject[transform.childCount];
		for (int i = 0; i < kids.Length; i ++) {
			kids[i] = transform.GetChild (i).gameObject;
		}
	}

	void layoutTheKids(){
		for (int i = 0; i < kids.Length; i ++) {
			kids[i].transform.localPosition = Vector3.zero + offsets * i;
		}
	}
}
