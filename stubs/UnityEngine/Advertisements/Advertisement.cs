// Stand-in for Unity Ads: not supported here, so it never initialises and no ad is ever ready.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported { get { return false; } }
		public static bool isInitialized { get { return false; } }

		public static bool IsReady() { return false; }
		public static bool IsReady(string zoneId) { return false; }

		public static void Show(string zoneId, ShowOptions options) {
			options?.resultCallback?.Invoke(ShowResult.Failed);
		}
	}
}
