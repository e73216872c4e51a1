/*
 * Tracks kills and deaths for a match and keeps the on-screen kill board up to date.
 * setupIndexedListOfPlayers fills players so that a player index can be used as a list position.
 * PlayerKilled relies on those positions: it changes the SetupLocalPlayer counters and, when there
 * is a killer, adds a KillRecordData to the shared history. It then sends a coloured notice to the
 * canvas and rebuilds the board through setupScoreTable. Start must run before a kill with a
 * source, because Start creates the history and finds the table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Prototype.NetworkLobby;
using UIWidgetsSamples;

public class MatchRecord : NetworkBehaviour {
	/// <summary>
	/// Static, so every MatchRecord shares this history, and each Start replaces it with a new
	/// empty list, dropping records made earlier.
	/// </summary>
	private static List<KillRecordData> killHistory;

	/// <summary>
	/// Filled only by setupIndexedListOfPlayers. A player's position here equals its myPlayerIndex,
	/// which is what PlayerKilled indexes by.
	/// </summary>
	public List<GameObject> players; //Actually references to player gameobjects

	private List<LobbyPlayer> lobbyPlayers;

	[Space] 
	public KillBoardTable killBoardTable;
	
	void Start () {
		killHistory = new List<KillRecordData>();
		Debug.Log(killHistory);
		// Found by object name, so the scene needs an object called KillBoardTable carrying that
		// component.
		killBoardTable = GameObject.Find("KillBoardTable").GetComponent<KillBoardTable>();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The found players are put in order of myPlayerIndex, and a player is only listed when its index
	/// equals its position there. Then players[n] can be reached by player index, and any player that
	/// does not match is left out.
	/// </summary>
	public void setupIndexedListOfPlayers () {
		// Every SetupLocalPlayer.Start calls this, so the list is cleared and rebuilt each time a
		// player object starts rather than added to.
		players.Clear();
		Debug.Log("Setting up player list");
		GameObject[] playerList = GameObject.FindGameObjectsWithTag("Player");
		System.Array.Sort(playerList, (x, y) => x.GetComponent<SetupLocalPlayer>().myPlayerIndex.CompareTo(y.GetComponent<SetupLocalPlayer>().myPlayerIndex));
		for (int i = 0; i < playerList.Length; i++)
        {
			// Example: sorted indices 0, 0, 1 keep only the first player, because the second 0
			// sits at position 1 and the 1 sits at position 2. Indices 0, 1, 3 keep the first two.
			if (playerList[i].GetComponent<SetupLocalPlayer>().myPlayerIndex == i)
            {
				players.Add(playerList[i]);
            }
        }
	}

	public void setupScoreTable()
	{
		Debug.Log("Setting up killboard!");
		// Clearing first lets this run after every kill without duplicating rows.
		killBoardTable.Clear ();
		Debug.Log("We have some players, " + players.Count);
		for (int i = 0; i < players.Count; i++)
        {
			Debug.Log("Go for player number " + (i+1) );
			SetupLocalPlayer myPlayer = players[i].GetComponent<SetupLocalPlayer>();

			KillBoardTableRow myrow = new KillBoardTableRow();
			// The name is wrapped in a rich-text colour tag holding the RGBA hex of the player
			// colour, so opaque white gives FFFFFFFF.
			myrow.Cell01 = "<color=#" + ColorUtility.ToHtmlStringRGBA(myPlayer.playerColor) + ">" + myPlayer.playerName + "</color>";
			myrow.Cell02 = myPlayer.kills;
			myrow.Cell03 = myPlayer.deaths;
			
			// The ratio is written only when both counts are positive. Otherwise Cell04 keeps the
			// value the new row starts with, and no division by zero happens.
			if (myPlayer.kills > 0 && myPlayer.deaths > 0)
			{
				Debug.Log(myPlayer.deaths / myPlayer.kills);
				Debug.Log(myPlayer.kills / myPlayer.deaths);
				// The float cast keeps the fraction: 3 kills and 2 deaths give 1.5, where integer
				// division would give 1.
				myrow.Cell04 = (float)myPlayer.kills / myPlayer.deaths;
				Debug.Log(myrow.Cell04);
			}

			killBoardTable.DataSource.Add( myrow );
			
		}
		// Sorted by kills in descending order, so the player with the most kills comes first.
		killBoardTable.DataSource.Sort( 
			(x, y) => {
						return y.Cell02.CompareTo(x.Cell02);
							}
		);
		Debug.Log("Finished setting up for all " + players.Count);
	}

	/// <summary>
	/// PKsubject is the victim's position in players and PKsource the killer's. A negative source
	/// means no killer is credited.
	/// </summary>
	public void PlayerKilled(int PKsubject, int PKsource)
    {
		players[PKsubject].GetComponent<SetupLocalPlayer>().deaths += 1;
		Debug.Log(killHistory + " and " + this.gameObject.name);
		Debug.Log("Player Killed actuation");
		// No killer: only the victim's death is counted, and nothing goes into killHistory.
		if (PKsource < 0)
        {
			Debug.Log(players[PKsubject].GetComponent<SetupLocalPlayer>().playerName + " was killed by       "); 
			
			// Canvas is looked up by name on each kill, and the notice is sent only if it carries
			// GUIButtonsAndStuff.
			if (GameObject.Find("Canvas").GetComponent<GUIButtonsAndStuff>())
            {
				string colHex = ColorUtility.ToHtmlStringRGBA(players[PKsubject].GetComponent<SetupLocalPlayer>().playerColor);
				GameObject.Find("Canvas").GetComponent<GUIButtonsAndStuff>().KillNotification(
					"<color=#" + colHex + ">" +
					players[PKsubject].GetComponent<SetupLocalPlayer>().playerName + 
					"</color> was killed by      "
					);
			}
        }
        else
        {
			players[PKsource].GetComponent<SetupLocalPlayer>().kills += 1;
			
			Debug.Log(players[PKsubject].GetComponent<SetupLocalPlayer>().playerName + " was killed by " + players[PKsource].GetComponent<SetupLocalPlayer>().playerName);
			KillRecordData newKillRecord = new KillRecordData();
			// The method text is fixed, and the time is Time.time as a string, in seconds since
			// the game started.
			newKillRecord.create(
				players[PKsource].GetComponent<SetupLocalPlayer>().playerName,
				players[PKsubject].GetComponent<SetupLocalPlayer>().playerName,
				"violence probably...",
				Time.time.ToString()
				);
			Debug.Log(newKillRecord);
			Debug.Log(killHistory);
			// Needs Start to have run first; until then killHistory is null.
			killHistory.Add(newKillRecord);

			if (GameObject.Find("Canvas").GetComponent<GUIButtonsAndStuff>())
            {
				string colHexAtt = ColorUtility.ToHtmlStringRGBA(players[PKsource].GetComponent<SetupLocalPlayer>().playerColor);
				string colHexVic = ColorUtility.ToHtmlStringRGBA(players[PKsubject].GetComponent<SetupLocalPlayer>().playerColor);
				GameObject.Find("Canvas").GetComponent<GUIButtonsAndStuff>().KillNotification(
					"<color=#" + colHexVic + ">" +
					players[PKsubject].GetComponent<SetupLocalPlayer>().playerName + 
					"</color> was killed by <color=#" + 
					colHexAtt +
					">" +
					players[PKsource].GetComponent<SetupLocalPlayer>().playerName + 
					"</color>"
					);
			}
        }
        // Rebuilding after each kill keeps the kill and death columns and the ordering current.
        setupScoreTable();
    }

}
