// Stand-in for UNet's NetworkBehaviour and NetworkTransform: a script of a networked object; here everything runs in one process.
namespace UnityEngine.Networking {
	public class NetworkBehaviour : MonoBehaviour {
		public bool isLocalPlayer { get; internal set; }
		public bool isServer { get; internal set; }
		public bool isClient { get; internal set; }
		uint dirtyBits;

		public virtual void OnStartServer() {}
		public virtual void OnStartClient() {}
		public virtual void OnStartLocalPlayer() {}
		public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
		public virtual void OnDeserialize(NetworkReader reader, bool initialState) {}

		public void SetDirtyBit(uint dirtyBit) {
			dirtyBits |= dirtyBit;
		}
	}

	public class NetworkTransform : NetworkBehaviour {}
}
