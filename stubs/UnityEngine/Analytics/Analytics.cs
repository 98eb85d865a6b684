// Stand-in for Unity Analytics: a custom event is printed with its data instead of being sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok, NotInitialized }

	public static class Analytics {
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			string line = "Analytics event " + customEventName + ":";
			foreach (KeyValuePair<string, object> kv in eventData) line += " " + kv.Key + "=" + kv.Value;
			Debug.Log(line);
			return AnalyticsResult.Ok;
		}
	}
}
