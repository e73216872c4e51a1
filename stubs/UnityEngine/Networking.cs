// Stand-in for the game engine's networking layer (UnityEngine.Networking). This machine is the
// host, the server and its one client: Commands and ClientRpcs are plain calls, SyncVars plain
// fields, and the objects are found by their netId.
using System;
using System.Linq;

namespace UnityEngine.Networking {
	[AttributeUsage(AttributeTargets.Field)] public sealed class SyncVarAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class CommandAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ClientRpcAttribute : Attribute { }

	public struct NetworkInstanceId : IEquatable<NetworkInstanceId> {
		readonly uint value;
		public NetworkInstanceId(uint value) { this.value = value; }
		public uint Value => value;
		public static NetworkInstanceId Invalid => new NetworkInstanceId(uint.MaxValue);
		public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) => a.value == b.value;
		public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) => a.value != b.value;
		public bool Equals(NetworkInstanceId o) => value == o.value;
		public override bool Equals(object o) => o is NetworkInstanceId n && Equals(n);
		public override int GetHashCode() => (int)value;
		public override string ToString() => value.ToString();
	}

	public class NetworkConnection { }
	public class NetworkManager : MonoBehaviour { }
	public class NetworkWriter { }
	public class NetworkReader { }

	public sealed class NetworkIdentity : Behaviour {
		static uint lastId;
		static readonly NetworkConnection hostConnection = new NetworkConnection();
		[NonSerialized] NetworkInstanceId id;
		[NonSerialized] internal bool localPlayer;
		internal override void OnCreated() { id = new NetworkInstanceId(++lastId); }
		public NetworkInstanceId netId => id;
		public bool isLocalPlayer => localPlayer;
		public NetworkConnection connectionToClient => hostConnection;
		/// <summary>
		/// Always returns true here and ignores the connection, while Unity's networking returns
		/// false when it cannot assign authority.
		/// </summary>
		public bool AssignClientAuthority(NetworkConnection conn) => true;
	}

	public class NetworkBehaviour : MonoBehaviour {
		// The host runs the server unless NetworkServer.active is cleared to try a client's branch.
		public bool isServer => NetworkServer.active;
		public bool isLocalPlayer => GetComponent<NetworkIdentity>()?.isLocalPlayer ?? false;
		public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
		public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
	}

	public static class NetworkServer {
		public static bool active = true;
		/// <summary>
		/// Does nothing in this stub, while Unity's NetworkServer.Spawn creates the object on the
		/// connected clients.
		/// </summary>
		public static void Spawn(GameObject obj) { }
		public static GameObject FindLocalObject(NetworkInstanceId netId) =>
			Object.FindObjectsOfType<NetworkIdentity>(true).FirstOrDefault(n => n.netId == netId)?.gameObject;
	}

	public static class ClientScene {
		public static GameObject FindLocalObject(NetworkInstanceId netId) => NetworkServer.FindLocalObject(netId);
	}
}
