// Stand-in for the Heyzap ad SDK (not available here), written for this project. There is no ad network:
// a fetch fails, no ad is ever available unless a test's own call makes it so, and the rest prints what it was asked.
using System;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisherId, int options) { Console.WriteLine("Heyzap: started for " + publisherId); }
		public static void OnBackPressed() { Console.WriteLine("Heyzap: back pressed"); }
		public static void ShowMediationTestSuite() { Console.WriteLine("Heyzap: mediation test suite"); }
	}

	/// <summary>One kind of ad: interstitial or video.</summary>
	public class AdUnit
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		readonly string kind;
		AdDisplayListener listener;
		bool available;

		public AdUnit(string kind) { this.kind = kind; }

		public void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
		public void Fetch() { if (listener != null) listener("fetch_failed", ""); }
		public bool IsAvailable() { return available; }
		public void Show() { Console.WriteLine("Heyzap: showing " + kind + (available ? "" : " (none available)")); }

		/// <summary>For tests only: no ad network answers here.</summary>
		public void SetAvailableForTest(bool value)
		{
			available = value;
			if (value && listener != null) listener("available", "");
		}
	}

	public static class HZInterstitialAd
	{
		public static readonly AdUnit unit = new AdUnit("interstitial");
		public static void SetDisplayListener(AdUnit.AdDisplayListener listener) { unit.SetDisplayListener(listener); }
		public static void Fetch() { unit.Fetch(); }
		public static bool IsAvailable() { return unit.IsAvailable(); }
		public static void Show() { unit.Show(); }
	}

	public static class HZVideoAd
	{
		public static readonly AdUnit unit = new AdUnit("video");
		public static void SetDisplayListener(AdUnit.AdDisplayListener listener) { unit.SetDisplayListener(listener); }
		public static void Fetch() { unit.Fetch(); }
		public static bool IsAvailable() { return unit.IsAvailable(); }
		public static void Show() { unit.Show(); }
	}
}
