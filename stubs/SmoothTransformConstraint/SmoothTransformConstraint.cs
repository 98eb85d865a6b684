// Stand-in for the SmoothTransformConstraint component: follows the target's position, smoothly, on the axes it outputs.
using UnityEngine;

public class SmoothTransformConstraint : MonoBehaviour {
	public Transform target;
	public bool outputPosX;
	public bool outputPosY;
	public bool outputPosZ;
	public float smoothing = 2f;	// the share of the distance closed in a second of game time

	void LateUpdate() {
		if (target == null) {
			return;
		}
		Vector3 p = transform.position;
		Vector3 t = target.position;
		float k = Mathf.Clamp01(smoothing * Time.deltaTime);
		if (outputPosX) p.x = Mathf.Lerp(p.x, t.x, k);
		if (outputPosY) p.y = Mathf.Lerp(p.y, t.y, k);
		if (outputPosZ) p.z = Mathf.Lerp(p.z, t.z, k);
		transform.position = p;
	}
}
