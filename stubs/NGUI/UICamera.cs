// Stand-in for NGUI's UICamera: the last touch and hit; there is no UI under a tap, so Raycast finds nothing.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public static Vector2 lastTouchPosition;
	public static RaycastHit lastHit;

	public static bool Raycast(Vector3 inPos) {
		return false;
	}
}
