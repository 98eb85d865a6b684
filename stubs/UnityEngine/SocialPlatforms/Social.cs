// Stand-in for Unity's Social API on its local, offline platform: the local user signs in, and
// scores and achievement progress are kept in memory and printed by the Show...UI calls.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		string userName { get; }
		string id { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore {
		string leaderboardID { get; }
		string userID { get; }
		long value { get; }
		string formattedValue { get; }
	}
}

namespace UnityEngine {
	public static class Social {
		class LocalUser : ILocalUser {
			public string userName { get { return "Player"; } }
			public string id { get { return "1"; } }
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback) {
				authenticated = true;
				callback?.Invoke(true);
			}
		}

		class Score : IScore {
			public string leaderboardID { get; set; }
			public string userID { get; set; }
			public long value { get; set; }
			public string formattedValue { get { return value.ToString(); } }
		}

		static LocalUser user = new LocalUser();
		static List<Score> scores = new List<Score>();
		static Dictionary<string, double> achievements = new Dictionary<string, double>();

		public static ILocalUser localUser { get { return user; } }

		internal static void Reset() {
			user = new LocalUser();
			scores.Clear();
			achievements.Clear();
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			if (!user.authenticated) { callback?.Invoke(false); return; }
			Score kept = scores.Find(s => s.leaderboardID == board && s.userID == user.id);
			if (kept == null) scores.Add(new Score { leaderboardID = board, userID = user.id, value = score });
			else if (score > kept.value) kept.value = score;
			callback?.Invoke(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			if (!user.authenticated) { callback?.Invoke(false); return; }
			double kept;
			if (!achievements.TryGetValue(achievementID, out kept) || progress > kept) achievements[achievementID] = progress;
			callback?.Invoke(true);
		}

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) {
			callback(scores.FindAll(s => s.leaderboardID == leaderboardID).ToArray());
		}

		public static void ShowLeaderboardUI() {
			Debug.Log("Leaderboards: " + scores.Count + " scores");
			foreach (Score s in scores) Debug.Log("Leaderboard " + s.leaderboardID + ": " + s.userID + " " + s.formattedValue);
		}

		public static void ShowAchievementsUI() {
			Debug.Log("Achievements: " + achievements.Count);
			foreach (KeyValuePair<string, double> a in achievements) Debug.Log("Achievement " + a.Key + ": " + a.Value + "%");
		}
	}
}
