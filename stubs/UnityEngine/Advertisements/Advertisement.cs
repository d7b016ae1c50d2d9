// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad service is not rebuilt; no ad is ready and Show reports Failed, unless a test sets otherwise.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		private static bool ready;
		private static ShowResult result = ShowResult.Failed;

		public static bool isSupported { get { return true; } }

		public static bool IsReady() { return ready; }

		// The ad "plays" at once: the callback gets the result (Failed when no ad is ready).
		public static void Show(string placementId = null, ShowOptions options = null)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(ready ? result : ShowResult.Failed);
		}

		// The host's / a test's switch (not a Unity Ads API): whether an ad is ready and what showing it reports.
		public static void SetTestResult(bool ready, ShowResult result)
		{
			Advertisement.ready = ready;
			Advertisement.result = result;
		}
	}
}
