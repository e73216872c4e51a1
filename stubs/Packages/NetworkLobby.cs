// Stand-in for the lobby asset package (Prototype.NetworkLobby): the lobby player with the choices
// that the hook copies, and the hook that the host calls, as the lobby manager would, once the game
// player is made and before its first frame.
using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby {
	public class LobbyHook : MonoBehaviour {
		public virtual void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer) { }
	}

	public class LobbyPlayer : NetworkBehaviour {
		public string playerName = "";
		public Color playerColor = Color.white;
		public int playerIndex;
		public int helmetsIndex, cuirassIndex, hipsIndex, greavesIndex, wingsIndex, vambracesIndex;
	}
}
