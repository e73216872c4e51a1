using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Runs on the server when the game scene loads for a lobby player. It copies the lobby choices
/// onto the spawned game player.
/// </summary>
public class NetworkLobbyHook : LobbyHook
{ // This script presents an example of overriding the virtual function in the lobby hook to have a final say in how the lobbyplayer script
  // sets up the newly created game player object.

    public override void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer)
    {
		Debug.Log("Lobby hook");
		LobbyPlayer lobby = lobbyPlayer.GetComponent<LobbyPlayer>();

		SetupLocalPlayer localPlayer = gamePlayer.GetComponent<SetupLocalPlayer>();
		Debug.Log("Lobby hook");
		localPlayer.playerName = lobby.playerName;
		localPlayer.playerColor = lobby.playerColor;
		// The index copied here is what MatchRecord later lists the players by.
		localPlayer.myPlayerIndex = lobby.playerIndex;
		// The armour indexes are SyncVars on the game player, so the values set here on the server
		// reach the clients.
		localPlayer.helmetsIndex = lobby.helmetsIndex;
		Debug.Log(localPlayer.helmetsIndex + "<-local  lobby->" + lobby.helmetsIndex);
		localPlayer.cuirassIndex = lobby.cuirassIndex;
		localPlayer.hipsIndex = lobby.hipsIndex;
		localPlayer.greavesIndex = lobby.greavesIndex;
		localPlayer.wingsIndex = lobby.wingsIndex;
		localPlayer.vambracesIndex = lobby.vambracesIndex;
	}

}
