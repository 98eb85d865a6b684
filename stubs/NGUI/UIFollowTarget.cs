// Stand-in for NGUI's UIFollowTarget: keeps its object at its target's position each frame.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour {
	public Transform target;

	void LateUpdate() {
		if (target != null && target != transform) transform.position = target.position;
	}
}
