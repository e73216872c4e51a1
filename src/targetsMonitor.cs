/*
 * Shows on this object's Text how many of the targetDummy objects found at Start have isAlive
 * false, and shows a closing message once all of them do.
 */
using UnityEngine;
using UnityEngine.UI;

public class targetsMonitor : MonoBehaviour {
    public targetDummy[] targets;

    private Text text;

    void Start () {
        targets = FindObjectsOfType<targetDummy>();

        text = GetComponent<Text>();
    }
	
	// Update is called once per frame
	void Update () {
	    // With 5 targets and 2 dead the label reads Targets: 2\5; with no targets found, 0 equals
	    // 0 and the closing message shows.
	    if(targetsKilled() != targets.Length){ text.text = "Targets: " + targetsKilled() + "\\" + targets.Length; }
        else if (targetsKilled() == targets.Length) { text.text = "All targets destroyed!\nAll this is left is yourself\nPlease shoot your feet."; }
	}

    int targetsKilled(){
        int count = 0;
        for(int i = 0; i < targets.Length; i++){
            if(!targets[i].isAlive)
                count += 1;
        }
        return count;
    }
}
