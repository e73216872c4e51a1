/*
 * Prepares a networked player object when it starts. Name, colour, player index and six armour
 * indices are SyncVars, filled from the lobby by the lobby hook. The local player's copy turns on
 * control, camera and audio components and connects the HUD monitors. Remote copies only get the
 * third-person setup with both cameras off. Every copy then applies armour and colour and asks
 * MatchRecord to rebuild its indexed player list. P toggles the view through playerFirstPerson.
 */
using UnityEngine;
using UnityEngine.Networking;

using UnityStandardAssets.Characters.FirstPerson;


public class SetupLocalPlayer : NetworkBehaviour {

	[SyncVar]
	public string playerName = "Player";
	[SyncVar]
	public Color playerColor = Color.black; //This is applied per the lobby manager script, 

	/// <summary>
	/// Each entry needs a SkinnedMeshRenderer, which setupPlayerColoration reads.
	/// </summary>
	public GameObject[] literallyTheOnlyThingIWantToChangeColor;

	public GameObject[] disableForFirstPerson;
	public GameObject[] disableForThirdPerson;

	public Camera firstPersonCamera;
	public Camera thirdPersonCamera;

	//Heirarichal hand hooks for weapon placement

	public Transform rightHandTargetFP;
	public Transform rightHandTargetTP;
	public GameObject rightHandItemTarget;

	public Transform leftHandTargetFP;
	public Transform leftHandTargetTP;
	public GameObject leftHandItemTarget;

	/// <summary>
	/// Not SyncVars, so changes made by MatchRecord.PlayerKilled stay on the machine where that
	/// call runs.
	/// </summary>
	public int kills;
	public int deaths;


	/// <summary>
	/// MatchRecord uses this as the player's position in its players list, so indices have to run
	/// 0, 1, 2 with no gaps or repeats.
	/// </summary>
	[SyncVar]
	public int myPlayerIndex;

	/// <summary>
	/// Holds the current view mode; playerFirstPerson sets it and the P key flips it.
	/// </summary>
	public bool firstPerson;

	/// <summary>
	/// The six armour indices are kept in the order helmets, cuirass, hips, greaves, wings,
	/// vambraces. Both Start and RpcArmorSetSet use that order.
	/// </summary>
	[SyncVar]
	public int helmetsIndex;
	[SyncVar]
	public int cuirassIndex;
	[SyncVar]
	public int hipsIndex;
	[SyncVar]
	public int greavesIndex;
	[SyncVar]
	public int wingsIndex;
	[SyncVar]
	public int vambracesIndex;


	void Start()
	{
		BroadcastMessage("Colorize", playerColor);
		if (isLocalPlayer)
        {
			//switch to first person camera
			playerFirstPerson(true);
            firstPersonCamera.enabled = false;

			//Setup player "color"
			setupPlayerColoration(playerColor);

			// Private mode...

			GetComponent<FirstPersonController>().enabled = true;
			// These, with the FirstPersonController above, are switched on only for the local
			// player, so input, audio listening and weapon handling run on the player's own
			// object.
			GetComponentInChildren<ReflectionProbe>().enabled = true;
			GetComponentInChildren<Camera>().enabled = true;
			GetComponentInChildren<AudioListener>().enabled = true;
			GetComponent<BG_WeaponAcuation>().enabled = true;

			GetComponent<NetworkAnimTest>().enabled = true;

			//Setup player monitors
			GameObject.Find("HealthMonitor").GetComponent<healthMonitor>().newPlayer(this.gameObject);
			// The monitors are found by object name, so objects named ItemMonitor and ItemMonitor
			// Sinister must exist in the scene.
			GameObject.Find("ItemMonitor").GetComponent<BG_MasterCanvas_ItemMonitor>().updatePlayer(this.gameObject);
			GameObject.Find("ItemMonitor Sinister").GetComponent<BG_MasterCanvas_ItemMonitor>().updatePlayer(this.gameObject);

			//Setup screen effects
			playerLifeDependantVisibility[] visScript = GameObject.Find("Canvas").GetComponents<playerLifeDependantVisibility>();
            for(int i = 0; i < visScript.Length;i++)
            {
				// Each visibility script on the Canvas gets the player before it is enabled, so it
				// has a target from its first frame.
				visScript[i].setPlayer(this.gameObject);
				visScript[i].enabled = true;
			}
			
		}
		else
		{
			// For a remote player playerFirstPerson leaves the cameras alone, so both are switched
			// off explicitly here.
			playerFirstPerson(false);
            firstPersonCamera.enabled = false;
            thirdPersonCamera.enabled = false;

		}
		//Armor setup
		int[] armor = new int[] { helmetsIndex, cuirassIndex, hipsIndex, greavesIndex, wingsIndex, vambracesIndex };
		// The array order must match the one RpcArmorSetSet reads.
		GetComponent<BG_DressUp_UI>().GameTimeSetup(armor);

		//Setupe player model color responsive elements everwhere
		setupPlayerColoration(playerColor); //Do it for all players
		// Needs an object tagged MasterControl with a MatchRecord. Each player arriving triggers a
		// fresh rebuild of the list.
		GameObject.FindGameObjectWithTag("MasterControl").GetComponent<MatchRecord>().setupIndexedListOfPlayers();
	}
	
	[ClientRpc]
	public void RpcArmorSetSet(int[] armorSet)
    {
		// armorSet must hold at least six values; indices 0 to 5 fill the fields in the same order
		// as Start.
		Debug.Log("Helmet number " + armorSet[0]);
		helmetsIndex = armorSet[0];
		cuirassIndex = armorSet[1];
		hipsIndex = armorSet[2];
		greavesIndex = armorSet[3];
		wingsIndex = armorSet[4];
		vambracesIndex = armorSet[5];
	}

	void Update()
	{
		// The isLocalPlayer check means a key press only switches the view of this machine's own
		// player.
		if (Input.GetKeyDown(KeyCode.P) && isLocalPlayer)
        {
			playerFirstPerson(!firstPerson);
        }
	}
	void setupPlayerColoration(Color color)
	{
		for (int i = 0; i < literallyTheOnlyThingIWantToChangeColor.Length; i++)
		{
			// .materials returns this renderer's own material instances. Both the emission and the
			// base colour are set, so lit and glowing parts match.
			Material[] mats = literallyTheOnlyThingIWantToChangeColor[i].GetComponent<SkinnedMeshRenderer>().materials;
			for (int j = 0; j < mats.Length; j++)
            {
				mats[j].SetColor("_EmissionColor", color);
				mats[j].SetColor("_Color", color);
			}
		}
	}

	/// <summary>
	/// Moves both hand item targets under the first- or third-person hooks and swaps which object
	/// sets are shown. It touches cameras only for the local player.
	/// </summary>
	void playerFirstPerson(bool isFP)
	{
		Debug.Log(isFP);
		firstPerson = isFP;
		if (firstPerson)
		{
			// Switch the things we need to disable or enable
			rightHandItemTarget.transform.parent = rightHandTargetFP;
            // Assigning parent keeps the world pose, so position and rotation are copied
            // explicitly to snap the item onto the hook.
            rightHandItemTarget.transform.position = rightHandTargetFP.position ;
            rightHandItemTarget.transform.rotation = rightHandTargetFP.rotation;
			leftHandItemTarget.transform.parent = leftHandTargetFP;
			leftHandItemTarget.transform.position = leftHandTargetFP.position;
			leftHandItemTarget.transform.rotation = leftHandTargetFP.rotation;
			if (isLocalPlayer)
			{
                firstPersonCamera.enabled = true;
                thirdPersonCamera.enabled = false;
			}


			for (int i = 0; i < disableForFirstPerson.Length; i++)
            {
				disableForFirstPerson[i].SetActive(false);
            }
			for (int i = 0; i < disableForThirdPerson.Length; i++)
			{
				disableForThirdPerson[i].SetActive(true);
            }

		}
        else
        {
			rightHandItemTarget.transform.parent = rightHandTargetTP;
			rightHandItemTarget.transform.position = rightHandTargetTP.position;
			rightHandItemTarget.transform.rotation = rightHandTargetTP.rotation;
			leftHandItemTarget.transform.parent = leftHandTargetTP;
			leftHandItemTarget.transform.position = leftHandTargetTP.position;
			leftHandItemTarget.transform.rotation = leftHandTargetTP.rotation;
			if (isLocalPlayer)
            {
                firstPersonCamera.enabled = false;
                thirdPersonCamera.enabled = true;
            }
			for (int i = 0; i < disableForThirdPerson.Length; i++)
            {
				disableForThirdPerson[i].SetActive(false);
            }
			for (int i = 0; i < disableForFirstPerson.Length; i++)
			{
				disableForFirstPerson[i].SetActive(true);
			}
		}
	}

}
