// Stand-in for NGUI's UITweener: runs a tween from 0 to 1 over its duration after a delay, eased, then calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float elapsed;

	public void SetOnFinished(EventDelegate.Callback del) {
		onFinished.Clear();
		onFinished.Add(new EventDelegate(del));
	}

	public void RemoveOnFinished(EventDelegate del) {
		onFinished.Remove(del);
	}

	public void ResetToBeginning() {
		elapsed = 0f;
	}

	void Update() {
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < delay) return;
		float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
		float f = t;
		// These eases are quadratic, while NGUI's use sine curves. At t = 0.5, EaseIn gives 0.25
		// here, but about 0.29 in NGUI.
		if (method == Method.EaseIn) f = t * t;
		else if (method == Method.EaseOut) f = 1f - (1f - t) * (1f - t);
		else if (method == Method.EaseInOut) f = t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		OnUpdate(f);
		if (t < 1f) return;
		enabled = false;
		foreach (EventDelegate d in new List<EventDelegate>(onFinished)) d.Execute();
	}

	protected abstract void OnUpdate(float factor);
}
