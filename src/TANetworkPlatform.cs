using UnityEngine;
using UnityEngine.Networking;

public class TANetworkPlatform : NetworkBehaviour {
	
	// Use this for initialization
	void Start () {
		// For NGUI
		if (Global.gameManager == null || !Global.gameManager.bNetworkPlayer) {
			enabled = false;
			NetworkTransform networkTransform = GetComponent<NetworkTransform>();
			if (networkTransform != null) networkTransform.enabled = false;
		}	
	}

	public override void OnStartServer() {	
		base.OnStartServer();
	}
	
	/// <summary>
	/// Base OnStartClient is not called; clients that are not also the server turn off Platform,
	/// so platform logic runs on the server.
	/// </summary>
	public override void OnStartClient() {
		if (!isServer) DisableControllerInClient();
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	void DisableControllerInClient() {
		GetComponent<Platform>().enabled = false;
	}
	
	void UNetVersion() {}
	
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
        return false;
	}
	
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
	}
}
