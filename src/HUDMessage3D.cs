using UnityEngine;
using PathologicalGames;

/// <summary>
/// Pooled message over the world ("HUDMessage3D" in the "Effects" pool). Init shows str with a
/// look from the "Effects" pool, under the GUI panel, following this object.
/// </summary>
public class HUDMessage3D : MonoBehaviour {
	public string str = string.Empty;

	private Transform trnLook;

	/// <summary>
	/// lookPrefabName: "HUDMessage" (score) or "HUDMessageCoin" (coins).
	/// </summary>
	public void Init(string lookPrefabName) {
		SpawnPool pool = PoolManager.Pools["Effects"];
		Transform trnPanel = GameObject.FindWithTag("GUIPanel").transform;
		trnLook = pool.Spawn(lookPrefabName, trnPanel);
		trnLook.position = transform.position;

		UIFollowTarget followTarget = trnLook.GetComponent<UIFollowTarget>();
		followTarget.target = transform;
		UILabel label = trnLook.GetComponentInChildren<UILabel>();
		label.text = str;
	}

	void OnDespawned() {
		SpawnPool pool = PoolManager.Pools["Effects"];
		if (trnLook != null && pool.IsSpawned(trnLook)) {
			UIFollowTarget followTarget = trnLook.GetComponent<UIFollowTarget>();
			followTarget.target = trnLook;	// restore
			pool.Despawn(trnLook);
		}
		trnLook = null;
	}
}
