/*
 * Customises the network manager. The server sets Global.isServer once a connection is ready.
 * Player creation goes through the scene's GameManager when one exists; otherwise
 * GameManager.SpawnPlayer creates the player and it is registered directly with NetworkServer.
 */
using UnityEngine;
using UnityEngine.Networking;


public class TANetworkManager : NetworkManager {
	
	public override void OnServerReady(NetworkConnection conn) {		
		Global.isServer = true;	
		base.OnServerReady(conn);
	}
	
	public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) {
		Debug.Log("OnServerAddPlayer: " + playerControllerId);

		GameObject goGameManager = GameObject.Find("GameManager");
		if (goGameManager != null) {
			Debug.Log ("DBG#1");
			// this is for server+client both (these be different computers)
			GameManager gameManager = goGameManager.GetComponent<GameManager>();
			// The scene's GameManager spawns and registers the player for this connection.
			gameManager.SpawnPlayerForNetworkPlay(conn, playerControllerId);			
		} else {		
			Debug.Log ("DBG#2");
			// but for server-only objects
			GameObject goPlayer = GameManager.SpawnPlayer();			
			NetworkServer.AddPlayerForConnection(conn, goPlayer, playerControllerId);
		}
    }
}
