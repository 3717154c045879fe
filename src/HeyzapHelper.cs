using UnityEngine;
using Heyzap;

/// <summary>
/// Starts the ad SDK and shows ads on screens, as allowed by the model's settings for each screen.
/// </summary>
public static class HeyzapHelper {
	private const string PUBLISHER_ID = "publisher-id";
	private const string SESSIONS_KEY = "heyzapSessions";

	public static void Initialize() {
		HeyzapAds.Start(PUBLISHER_ID, HeyzapAds.FLAG_NO_OPTIONS);

		PlayerPrefs.SetInt(SESSIONS_KEY, PlayerPrefs.GetInt(SESSIONS_KEY, 0) + 1);
	}

	public static void TryToShowAdOnState(string stateId) {
		if(PlayerPrefs.GetInt(SESSIONS_KEY, 0) >= Gameplay.StartWarsModel.get.AdMinSessionsForState(stateId)
			&& Random.value < Gameplay.StartWarsModel.get.AdProbabilityForState(stateId)) {
			if(HZInterstitialAd.IsAvailable()) {
				HZInterstitialAd.Show();
			} else if(HZVideoAd.IsAvailable()) {
				HZVideoAd.Show();
			}
		}
	}
}
