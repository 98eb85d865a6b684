/*
 * Plays a pooled effect's "Anim" clip on its first child, despawns it to the "Effects" pool after
 * the computed duration, and restores its rotation on despawn.
 */
using UnityEngine;
using PathologicalGames;

public class SimpleAnimated : MonoBehaviour {

	public bool		randomRotateY = false;

	private float duration;
	public float speedBoost = 1.0f;

	Quaternion savedRotation = Quaternion.identity;

	void Awake() {
		savedRotation = transform.rotation;
	}

	void Start () {
		Animation anim = transform.GetChild(0).GetComponent<Animation>();
		// Speed is divided by the time scale, so speedBoost 2 with timeScale 0.5 plays at 4;
		// duration is the clip length divided by speedBoost.
		anim["Anim"].speed = speedBoost * (Time.timeScale > 0 ? 1 / Time.timeScale : 1);
		duration = anim["Anim"].length / speedBoost;
	}

	void OnSpawned() {
		Animation anim = transform.GetChild(0).GetComponent<Animation>();
		anim["Anim"].speed = speedBoost * (Time.timeScale > 0 ? 1 / Time.timeScale : 1);
		duration = anim["Anim"].length / speedBoost;

		if( randomRotateY ) {
			transform.Rotate(Vector3.up, Random.Range(0.0f, 360.0f));
		}

		SpawnPool pool = PoolManager.Pools["Effects"];
		pool.Despawn(transform, duration);
	}

	void OnDespawned() {
		transform.rotation = savedRotation;
	}
}
