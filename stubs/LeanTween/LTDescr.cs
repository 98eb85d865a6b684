// Stand-in for LeanTween's LTDescr: one tween, from a value to another over a time, with its ease and callbacks.
using System;
using UnityEngine;

public class LTDescr {
	internal GameObject gameObject;
	internal bool moves, paused, done;
	internal Action<Vector3> onUpdateVector3;
	Vector3 from, to;
	float time, passed;
	LeanTweenType ease = LeanTweenType.linear;
	bool ignoreTimeScale;
	Action<float, object> onUpdate;
	object onUpdateParam;
	Action onComplete;
	Action<object> onCompleteObject;
	object onCompleteParam;

	internal LTDescr(GameObject go, Vector3 from, Vector3 to, float time) {
		gameObject = go;
		this.from = from;
		this.to = to;
		this.time = time;
	}

	public LTDescr setEase(LeanTweenType ease) {
		this.ease = ease;
		return this;
	}

	public LTDescr setIgnoreTimeScale(bool ignore) {
		ignoreTimeScale = ignore;
		return this;
	}

	public LTDescr setOnUpdate(Action<float, object> onUpdate) {
		return setOnUpdate(onUpdate, null);
	}

	public LTDescr setOnUpdate(Action<float, object> onUpdate, object param) {
		this.onUpdate = onUpdate;
		onUpdateParam = param;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete) {
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setOnComplete(Action<object> onComplete, object param) {
		onCompleteObject = onComplete;
		onCompleteParam = param;
		return this;
	}

	// Advances one frame: sets the value (or the position), calls the update callback, and completes at the end.
	internal void Step() {
		passed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float ratio = time > 0f ? Mathf.Min(passed / time, 1f) : 1f;
		float eased = ease == LeanTweenType.easeOutQuad ? ratio * (2f - ratio) : ratio;
		Vector3 v = from + (to - from) * eased;
		if (moves) gameObject.transform.position = v;
		if (onUpdateVector3 != null) onUpdateVector3(v);
		if (onUpdate != null) onUpdate(v.x, onUpdateParam);
		if (ratio < 1f) return;
		done = true;
		if (onComplete != null) onComplete();
		if (onCompleteObject != null) onCompleteObject(onCompleteParam);
	}
}
