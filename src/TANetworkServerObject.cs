using UnityEngine;
using UnityEngine.Networking;

public class TANetworkServerObject : NetworkBehaviour {
	
	// Use this for initialization
	void Start () {
	}	
	
	// Update is called once per frame
	void Update () {	
	}
		
	void UNetVersion() {}
	
	/// <summary>
	/// Writes nothing, so the only data sent is whatever the base NetworkBehaviour sends.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
        return false;
	}
	
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
	}
}
