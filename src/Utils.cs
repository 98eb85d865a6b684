using UnityEngine;
using System;
using System.Collections;
using PathologicalGames;

public static class Utils {

	/// <summary>
	/// CryptoPlayerPrefs key of the time (GetSecondsSince20150613) a character's level-up began.
	/// </summary>
	public static string GetPlayerLevelUpKey(string playerName) {
		return "LevelUp" + playerName;
	}

	public static int GetSecondsSince20150613() {
		return (int)(DateTime.UtcNow - new DateTime(2015, 6, 13, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	// SimpleAnimated effects from the "Effects" pool; they despawn themselves.
	public static void EffectDamage(Transform target) {
		PoolManager.Pools["Effects"].Spawn("EffectDamage", target.position, Quaternion.identity);
	}

	public static void EffectLandedToPlatform(Transform platform) {
		PoolManager.Pools["Effects"].Spawn("EffectLanded", platform.position, Quaternion.identity);
	}

	/// <summary>
	/// Whether segment p1-p2 crosses segment p3-p4; parallel segments never do.
	/// </summary>
	public static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4) {
		Vector2 a = p2 - p1;
		Vector2 b = p4 - p3;
		Vector2 c = p3 - p1;
		float denominator = a.x * b.y - a.y * b.x;
		if (denominator == 0f) return false;

		// The crossing is at p1 + a * alpha / denominator and at p3 + b * beta / denominator.
		float alpha = c.x * b.y - c.y * b.x;
		float beta = c.x * a.y - c.y * a.x;
		if (denominator < 0f) {
			denominator = -denominator;
			alpha = -alpha;
			beta = -beta;
		}
		return alpha >= 0f && alpha <= denominator && beta >= 0f && beta <= denominator;
	}

	public static AudioSource PlayAudio(AudioClip clip) {
		return PlayAudio(clip, "Effects");
	}

	/// <summary>
	/// Plays the clip on a "PlayAudio" object of the pool, despawned once it has finished.
	/// </summary>
	public static AudioSource PlayAudio(AudioClip clip, string poolName) {
		SpawnPool pool = PoolManager.Pools[poolName];
		Transform trnPlayAudio = pool.Spawn("PlayAudio", Vector3.zero, Quaternion.identity);
		AudioSource audioSrc = trnPlayAudio.GetComponent<AudioSource>();
		audioSrc.clip = clip;
		audioSrc.Play();
		// Waits on the clip itself, so it ends on time even while the game's time is stopped.
		pool.StartCoroutine(DespawnWhenPlayed(pool, trnPlayAudio, audioSrc));
		return audioSrc;
	}

	private static IEnumerator DespawnWhenPlayed(SpawnPool pool, Transform trnPlayAudio, AudioSource audioSrc) {
		while (audioSrc.isPlaying) {
			yield return null;
		}
		pool.Despawn(trnPlayAudio);
	}

	public static void SetLayerRecursively(GameObject go, int layer) {
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++) {
			SetLayerRecursively(go.transform.GetChild(i).gameObject, layer);
		}
	}

	/// <summary>
	/// Whether the AutoBot prefab is the player's own animal: "PlayerDog" and "AutoBotDog", but
	/// "PlayerCatStripe" and "AutoBotCatStrip".
	/// </summary>
	public static bool IsGhostOfPlayer(string playerName, string ghostPrefabName) {
		string animal = playerName.StartsWith("Player") ? playerName.Substring("Player".Length) : playerName;
		if (animal == "CatStripe") {
			animal = "CatStrip";
		}
		return ghostPrefabName == "AutoBot" + animal;
	}

	/// <summary>
	/// A message at the position, with the coin look or the score look, returned to the pool after
	/// 5 seconds as Coin and ItemQuestion do.
	/// </summary>
	public static void PutHUDMessage3D(string text, Vector3 position, bool bCoin) {
		SpawnPool poolEffect = PoolManager.Pools["Effects"];
		Transform trnMessage = poolEffect.Spawn("HUDMessage3D");
		trnMessage.position = position;
		HUDMessage3D hudMessage = trnMessage.GetComponent<HUDMessage3D>();
		hudMessage.str = text;
		hudMessage.Init(bCoin ? "HUDMessageCoin" : "HUDMessage");

		poolEffect.Despawn(trnMessage, 5.0f);
	}
}
