/*
 * Drives one hand's weapon readout on the HUD. Each frame it hides the heat widgets if no player
 * is set or the player is dead. Otherwise it shows them and fills the name text and progress bar
 * from the item in that hand. updatePlayer must run first, because it sets both the player and the
 * cached inventory that updateReadout reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class BG_MasterCanvas_ItemMonitor : MonoBehaviour {

	public UIWidgets.Progressbar bar;
	public GameObject player;
	BG_Inventory inventory;
	/// <summary>
	/// True selects the left hand; the same flag is passed to getItem to choose which hand's item
	/// is read.
	/// </summary>
	[Tooltip("Sinister means left. Is this the laft hand readout?")]
	public bool sinister;
	public Text nameReadout;
	public GameObject[] heatReadout;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (player == null)
        {
                disableReadout();
        }

        if(player != null)
        {
           //We need to update our readouts.
            if (player.GetComponent<playerLife>().isAlive)
            {
				enableReadout();
				updateReadout();
            }
            else
            {
                disableReadout();
            }
        }
	}

	public void updatePlayer(GameObject newPlayer){
		Debug.Log("Oh look, a new player :D!");
		player = newPlayer;
		if(player.GetComponent<BG_Inventory>()){
			inventory = player.GetComponent<BG_Inventory>();
		}
	}

	void updateReadout(){
		if(sinister){
			// A negative left slot means the left hand is empty, so the readout is hidden.
			if(player.GetComponent<BG_Inventory>().leftHandInvSlot >= 0){
		
				nameReadout.text = inventory.getItem(sinister).name;
				// heatPercent is heat divided by the overheat threshold, so 0.5 shows as 50 on the
				// bar; the int cast truncates 0.499 to 49.
				bar.Value =  (int)(inventory.getItem(sinister).GetComponent<BG_ProjectileWeapon>().heatPercent() * 100);
			}else{
				disableReadout();
			}

		}else{
			// Equal left and right slot indices hide the right readout, so a slot already shown by
			// the left readout is not shown twice.
			if(player.GetComponent<BG_Inventory>().leftHandInvSlot == player.GetComponent<BG_Inventory>().rightHandInvSlot){
				disableReadout();
			}else{
				if(player.GetComponent<BG_Inventory>().items[player.GetComponent<BG_Inventory>().rightHandInvSlot] != null){
					
					nameReadout.text = inventory.getItem(sinister).name;
					bar.Value =  (int)(inventory.getItem(sinister).GetComponent<BG_ProjectileWeapon>().heatPercent() * 100);
				}else{
					disableReadout();
				}

			}
		}
	}

	void disableReadout(){
		// Only the heatReadout objects are toggled; nameReadout and bar keep their last values.
		for(int a = 0; a < heatReadout.Length; a++){
			heatReadout[a].SetActive(false);
		}
	}

	void enableReadout(){
		for(int a = 0; a < heatReadout.Length; a++){
			heatReadout[a].SetActive(true);
		}
	}


}
