// Stand-in for UNet's NetworkManager, NetworkServer and NetworkConnection: a host (server and its own client) in one process.
namespace UnityEngine.Networking {
	public class NetworkConnection {
		public int connectionId;
	}

	public static class NetworkServer {
		public static bool active { get; internal set; }

		/// <summary>
		/// Flags each NetworkBehaviour on the player and calls its start callbacks at once in this
		/// one process; UNet spawns the player to clients, which run them on arrival.
		/// </summary>
		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId) {
			foreach (NetworkBehaviour nb in player.GetComponents<NetworkBehaviour>()) {
				nb.isLocalPlayer = nb.isServer = nb.isClient = true;
				nb.OnStartServer();
				nb.OnStartClient();
				nb.OnStartLocalPlayer();
			}
			return true;
		}

		public static void Spawn(GameObject obj) {
			if (!active) {
				Debug.LogError("Spawn " + obj.name + ": NetworkServer is not active");
				return;
			}
			foreach (NetworkBehaviour nb in obj.GetComponents<NetworkBehaviour>()) {
				nb.isServer = nb.isClient = true;
				nb.OnStartServer();
				nb.OnStartClient();
			}
		}
	}

	public class NetworkManager : MonoBehaviour {
		public NetworkClient StartHost() {
			NetworkServer.active = true;
			NetworkBehaviour[] behaviours = FindObjectsOfType<NetworkBehaviour>();
			foreach (NetworkBehaviour nb in behaviours) {
				nb.isServer = nb.isClient = true;
				nb.OnStartServer();
			}
			foreach (NetworkBehaviour nb in behaviours) nb.OnStartClient();
			NetworkConnection conn = new NetworkConnection { connectionId = 0 };
			OnServerReady(conn);
			OnServerAddPlayer(conn, 0);
			return new NetworkClient();
		}

		public virtual void OnServerReady(NetworkConnection conn) {}
		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) {}
	}
}
