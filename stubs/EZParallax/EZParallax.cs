// Stand-in for the EZParallax background scroller: it keeps the player it is given (no layers are drawn here).
using UnityEngine;

public class EZParallax : MonoBehaviour {
	public GameObject player;

	public void AssignPlayer(GameObject player, bool option) {
		this.player = player;
	}
}
