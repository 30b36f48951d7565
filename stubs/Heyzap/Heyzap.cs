// Stand-in for the Heyzap ads SDK: calls are recorded; no ad is ever shown, so the display listener is never called.
using System.Collections.Generic;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		// Every call made to the SDK, e.g. "Start <publisherId> 0", "SetDisplayListener".
		public static readonly List<string> Calls = new List<string>();
		public static void Start(string publisher_id, int options) => Calls.Add("Start " + publisher_id + " " + options);
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		public static void SetDisplayListener(AdDisplayListener listener) => HeyzapAds.Calls.Add("SetDisplayListener");
	}
}
