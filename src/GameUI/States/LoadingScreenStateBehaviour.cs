/*
 * Holds the app on a loading screen while interstitial and video ads are fetched, then queues the
 * switch to the title screen. StartState starts a fetch only for ad types that are not already
 * available and records the start time. The listeners record fetch results for the developer
 * overlay. UpdateState polls availability every frame, and FinishState detaches both listeners.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Heyzap;
using UnityEngine.UI;

namespace GameUI.States
{
	public class LoadingScreenStateBehaviour : StateBehaviour
	{
		public Text debugText;

		private float startTime;

		private bool debugInterstitialDone;
		private bool debugVideoDone;
		private string debugLastIntState = string.Empty;
		private string debugLastVidState = string.Empty;

		public override void StartState()
		{
			debugText.gameObject.SetActive(false);

			// An ad that is already cached needs no fetch, so its flag is set at once and no
			// listener is attached.
			if(HZInterstitialAd.IsAvailable())
			{
				debugInterstitialDone = true;
			}
			else
			{
				HZInterstitialAd.SetDisplayListener(InterstitialAdListener);
				HZInterstitialAd.Fetch();
			}

			if(HZVideoAd.IsAvailable())
			{
				debugVideoDone = true;
			}
			else
			{
				HZVideoAd.SetDisplayListener(VideoAdListener);
				HZVideoAd.Fetch();
			}

			// Real time is used so the timeout keeps running even if the time scale has been
			// changed.
			startTime = Time.realtimeSinceStartup;
		}

		private void InterstitialAdListener(string adState, string tag)
		{
			// Any of these three outcomes ends the wait for this ad type; any other state only
			// updates the overlay text.
			if(adState == "available" ||
				adState == "failed" ||
				adState == "fetch_failed")
			{
				debugInterstitialDone = true;
			}

			debugLastIntState = adState;
		}
		
		private void VideoAdListener(string adState, string tag)
		{
			if(adState == "available" ||
				adState == "failed" ||
				adState == "fetch_failed")
			{
				debugVideoDone = true;
			}

			debugLastVidState = adState;
		}

		public override void UpdateState()
		{
			bool tooLong = Time.realtimeSinceStartup > startTime + Gameplay.GlobalConfigurationBehaviour.get.tooMuchTimeOnAdsDownload;
			bool dontShowAds = false;

			// Either ad type being ready is enough to leave. The done flags are not consulted
			// here; they only feed the overlay.
			if(HZInterstitialAd.IsAvailable()
				|| HZVideoAd.IsAvailable()
				|| tooLong
				|| dontShowAds)
			{
				StateMachine.get.ChangeStateTo("Title Screen");
			}

			if(DeveloperModeBehaviour.get.isDeveloper)
			{
				debugText.gameObject.SetActive(true);

				debugText.text = "Interstitials downloaded: " + debugInterstitialDone.ToString() + " [" + debugLastIntState + "]\nVideos downloaded: " + debugVideoDone.ToString() + " [" + debugLastVidState + "]";
				debugText.text += "\n" + HZInterstitialAd.IsAvailable() + " " + HZVideoAd.IsAvailable();
			}
		}

		public override void FinishState()
		{
			HZInterstitialAd.SetDisplayListener(null);
			HZVideoAd.SetDisplayListener(null);
		}
	}
}
