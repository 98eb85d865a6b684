// Stand-in for NGUI's NGUITools: activating objects and adding a component only when missing.
using UnityEngine;

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		go.SetActive(state);
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component {
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}
}
