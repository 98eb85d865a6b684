// Stand-in for UNet's messages, client, serialisation streams and attributes: nothing goes over a wire here.
using System;

namespace UnityEngine.Networking {
	public class NetworkWriter {}
	public class NetworkReader {}
	public class NetworkClient {}

	public class NetworkMessage {
		public NetworkConnection conn;

		public T ReadMessage<T>() where T : new() {
			return new T();
		}
	}

	public class CommandAttribute : Attribute {}
	public class ServerCallbackAttribute : Attribute {}

	// Unity's namespace UnityEngine.Networking.NetworkSystem, as a class so that the callers'
	// "NetworkSystem.AddPlayerMessage" resolves through "using UnityEngine.Networking;".
	public static class NetworkSystem {
		public class AddPlayerMessage {
			public short playerControllerId;
		}
	}
}
