using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Leaderboards and achievements through Social, signing the local user in when needed.
/// </summary>
public static class SocialManager {
	public const string LeaderboardScore = "LEADERBOARD_SCORE";
	public const string LeaderboardDistance = "LEADERBOARD_DISTANCE";

	/// <summary>
	/// The best distance on the distance leaderboard; 0 while none is known.
	/// </summary>
	public static int Rank1Steps {
		get {
			int rank1Steps = 0;
			Authenticated(() => Social.LoadScores(LeaderboardDistance, (IScore[] scores) => {
				foreach (IScore score in scores) {
					// The maximum over all loaded scores, not the first; score values are longs
					// cast to int.
					rank1Steps = Mathf.Max(rank1Steps, (int)score.value);
				}
			}));
			return rank1Steps;
		}
	}

	public static void ReportScore(int highScore, int distanceRecord) {
		Authenticated(() => {
			// Both leaderboards are reported after a single sign-in.
			Social.ReportScore(highScore, LeaderboardScore, OnReported);
			Social.ReportScore(distanceRecord, LeaderboardDistance, OnReported);
		});
	}

	public static void ReportCombo(int comboCount) {
		// Achievement ids take the forms COMBO_n, ITEM_name and PURCHASE_name, each reported
		// complete at 100: ReportCombo(10) reports "COMBO_10".
		ReportPurchase("COMBO_" + comboCount, 100.0d);
	}

	public static void ReportGetItem(string itemName) {
		ReportPurchase("ITEM_" + itemName, 100.0d);
	}

	public static void ReportPurchase(string playerName) {
		ReportPurchase("PURCHASE_" + playerName, 100.0d);
	}

	// Achievement progress in percent; 100 is reached.
	public static void ReportPurchase(string achievementId, double percent) {
		Authenticated(() => Social.ReportProgress(achievementId, percent, OnReported));
	}

	public static void ShowLeaderboard() {
		Authenticated(Social.ShowLeaderboardUI);
	}

	public static void ShowAchievement() {
		Authenticated(Social.ShowAchievementsUI);
	}

	private static void Authenticated(Action action) {
		if (Social.localUser.authenticated) {
			action();
		} else {
			// If sign-in fails, the action is dropped, not queued.
			Social.localUser.Authenticate((bool success) => {
				if (success) action();
			});
		}
	}

	private static void OnReported(bool success) {
		if (!success) Debug.Log("SocialManager: report failed");
	}
}
