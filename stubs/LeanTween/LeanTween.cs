// Stand-in for the LeanTween plugin: tweens of a value or a position, advanced each frame by a hidden
// LeanTween component on an object of its own that survives scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad }

public class LeanTween : MonoBehaviour {
	static List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween runner;

	public static LTDescr value(GameObject go, float from, float to, float time) {
		return Add(new LTDescr(go, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time));
	}

	public static LTDescr value(GameObject go, Action<Vector3> onUpdate, Vector3 from, Vector3 to, float time) {
		LTDescr d = new LTDescr(go, from, to, time);
		d.onUpdateVector3 = onUpdate;
		return Add(d);
	}

	public static LTDescr move(GameObject go, Vector3 to, float time) {
		LTDescr d = new LTDescr(go, go.transform.position, to, time);
		d.moves = true;
		return Add(d);
	}

	// Stops the object's tweens without completing them.
	public static void cancel(GameObject go) {
		foreach (LTDescr d in tweens)
			if (d.gameObject == go) d.done = true;
		tweens.RemoveAll(d => d.done);
	}

	public static void pause(GameObject go) {
		foreach (LTDescr d in tweens)
			if (d.gameObject == go) d.paused = true;
	}

	public static void resume(GameObject go) {
		foreach (LTDescr d in tweens)
			if (d.gameObject == go) d.paused = false;
	}

	static LTDescr Add(LTDescr d) {
		if (runner == null) {
			GameObject holder = new GameObject("LeanTween");
			DontDestroyOnLoad(holder);
			runner = holder.AddComponent<LeanTween>();
		}
		tweens.Add(d);
		return d;
	}

	void Update() {
		// Callbacks may start or cancel tweens, so this frame's list is a copy.
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.gameObject == null) d.done = true;
			if (!d.done && !d.paused) d.Step();
		}
		tweens.RemoveAll(d => d.done);
	}
}
