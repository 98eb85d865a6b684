/*
 * A network hook that runs GameManagerLocal.Init on the same object when the client starts. This
 * covers network play, where GameManagerLocal.Start skips Init. It synchronises no state of its
 * own.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TAGameManagerLocal : NetworkBehaviour {
	
	public override void OnStartClient() {
		GameManagerLocal gameManagerLocal = GetComponent<GameManagerLocal>();	
		gameManagerLocal.Init();
		
		base.OnStartClient();
	}
	
	void UNetVersion() {}
	
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
        return false;
	}
	
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
	}
}
