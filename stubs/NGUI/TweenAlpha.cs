// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's UIWidget or UIPanel.
using UnityEngine;

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	public float value {
		get { return GetComponent<UIRect>().alpha; }
		set { GetComponent<UIRect>().alpha = value; }
	}

	protected override void OnUpdate(float factor) {
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha ta = go.AddMissingComponent<TweenAlpha>();
		ta.from = ta.value;
		ta.to = alpha;
		ta.duration = duration;
		ta.ResetToBeginning();
		ta.enabled = true;
		return ta;
	}
}
