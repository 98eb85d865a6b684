/*
 * Decides which copy of a networked player is controlled locally. Outside network play, this
 * component and its NetworkTransform are disabled. Remote copies get Player disabled, the
 * "NoCollision" layer and a kinematic body, while the local copy is enabled. OnStartLocalPlayer
 * also makes the local copy the global player and points the game manager's player, camera and
 * parallax at it.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TANetworkPlayer : NetworkBehaviour {

	// Use this for initialization
	void Start () {		
		// For NGUI
		if (Global.gameManager == null || !Global.gameManager.bNetworkPlayer) {
			enabled = false;
			GetComponent<NetworkTransform>().enabled = false;
			return;
		}
				
		// If I am a local player..
		if (!isLocalPlayer) {
			GetComponent<Player>().enabled = false;
			gameObject.layer = LayerMask.NameToLayer("NoCollision");
			GetComponent<Rigidbody>().isKinematic = true;
		} else {
			GetComponent<Player>().enabled = true;
			gameObject.layer = LayerMask.NameToLayer("Player");	
			GetComponent<Rigidbody>().isKinematic = false;
		}
		
	}
	
	public override void OnStartLocalPlayer() {	
		base.OnStartLocalPlayer();
		
		GetComponent<Player>().enabled = true;
		gameObject.layer = LayerMask.NameToLayer("Player");		
		GetComponent<Rigidbody>().isKinematic = false;
		
		Player player = GetComponent<Player>();		
		player.SetGlobal();
		
		Global.gameManager.SetPlayer(gameObject);
		
		// Set Camera to follow the player
		Transform trnScrollTarget = GameObject.Find("ScrollTarget").transform;		
		// The camera follows the "OffsetedTarget" child of "ScrollTarget", which tracks this
		// player's transform.
		Global.gameManager.SetCameraFollowTargets(Camera.main, trnScrollTarget.FindChild("OffsetedTarget"), transform);
				
		// Set Parallax target
		Global.gameManager.SetParallaxPlayer(gameObject);
		Debug.Log("LocalPlayer = " + gameObject.name);
	}
	
	void UNetVersion() {}
	
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
        return false;
	}
	
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
	}
}
