// Stand-in for the Unity Ads plug-in: a video is ready once the service is initialized, and showing it reports Finished.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		private static bool initialized;

		public static bool isShowing { get { return false; } }

		public static void Initialize(string appId, bool testMode) {
			initialized = true;
		}

		public static bool isReady(string zoneId) {
			return initialized;
		}

		public static void Show(string zoneId, ShowOptions options = null) {
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
