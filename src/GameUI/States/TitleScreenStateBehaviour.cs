/*
 * Title screen state. It shows the best score if one is saved and starts UI music. After real-time
 * delays it plays the window's Show animation and then tries an ad, and it also places a
 * cross-promo icon. The start button clears the session and queues gameplay with a callback that
 * loads a random location and may queue the tutorial. The tutorial appears on the first
 * howManyTimesNeedsToShowTutorial starts, counted in PlayerPrefs.
 */
using UnityEngine;
using Heyzap;
using UnityEngine.UI;
using Common.Crosspromo;
using Common.Managers;


namespace GameUI.States
{
	public class TitleScreenStateBehaviour : StateBehaviour
	{
		public uint howManyTimesNeedsToShowTutorial = 3;

		public string seeOtherGamesURLAndroid;
		public string seeOtherGamesURLiOS;

		public GameObject goToDisableWhenNoBest;
		public Text bestScoreText;

		public Button startButton;
		public Button seeOtherGamesButton;
		public Button debugAdsButton;

		public RectTransform titleRect;
		public float titleRectWithoutBestY;
		public float titleRectWithBestY;

		public RectTransform crosspromoPivot;

		public Animator windowAnimatorToShowOnStart;
		
		private void Awake()
		{
			startButton.onClick.AddListener(OnClickStart);
			seeOtherGamesButton.onClick.AddListener(OnClickSeeOther);
			debugAdsButton.onClick.AddListener(OnClickDebugAds);
		}
		
		public override void StartState()
		{
			LoadScoreAndSetItsDependencies();

			Gameplay.Audio.MusicManagerBehaviour.get.VolumeUI();
			Gameplay.Audio.MusicManagerBehaviour.get.Play();

			// The ad is attempted 0.6625 s after the window shows, so about 1.66 s after entering
			// this state.
			RealtimeDelayDelegator.get.Plan(1f, ShowWindow);

			Manager.Get<CrosspromoManager>().TryToShowIconAt(crosspromoPivot);
		}
		
		private void ShowWindow()
		{
			windowAnimatorToShowOnStart.SetTrigger("Show");

			RealtimeDelayDelegator.get.Plan(0.6625f, ShowAd);
		}
		
		private void ShowAd()
		{
			HeyzapHelper.TryToShowAdOnState("title.screen");
		}
		
		private void LoadScoreAndSetItsDependencies()
		{
			var savedScore = PlayerPrefs.GetInt("bestScore", 0);

			// A stored 0 counts as no best score: the best-score object is hidden and the title
			// moves to the other Y position.
			if(savedScore != 0)
			{
				bestScoreText.text = savedScore.ToString();

				titleRect.anchoredPosition = new Vector2(titleRect.anchoredPosition.x, titleRectWithBestY);

				goToDisableWhenNoBest.SetActive(true);
			}
			else
			{
				titleRect.anchoredPosition = new Vector2(titleRect.anchoredPosition.x, titleRectWithoutBestY);
				
				goToDisableWhenNoBest.SetActive(false);
			}
		}
		
		public override void UpdateState()
		{
		}
		
		public override void FinishState()
		{
		}
		
		private void OnClickStart()
		{
			if(active == true)
			{
				Gameplay.SessionInfo.Clear();

				// This callback runs after Gameplay's StartState, so the location loads with
				// gameplay already active, and Tutorial is queued behind it.
				StateMachine.get.ChangeStateTo("Gameplay", () =>
				{
					Locations.LocationLoaderBehaviour.get.LoadRandomLocationAndInitialize();

					if(NeedsToShowTutorialScreen() == true)
					{
						StateMachine.get.ChangeStateTo("Tutorial");
					}
				});

				Manager.Get<CrosspromoManager>().DisposeRunningInstance();
			}
		}

		private bool NeedsToShowTutorialScreen()
		{
			var totalSessionsPlayed = PlayerPrefs.GetInt("sessionsPlayedBeforeTutoriala", 0);
			
			// With the default of 3, stored counts 0, 1 and 2 return true and save 1, 2 and 3.
			// From then on the tutorial is skipped and the counter stops changing.
			if(totalSessionsPlayed < howManyTimesNeedsToShowTutorial)
			{
				PlayerPrefs.SetInt("sessionsPlayedBeforeTutoriala", totalSessionsPlayed + 1);

				return true;
			}
			
			return false;
		}
		
		private void OnClickSeeOther()
		{
			if(active == true)
			{
				Application.OpenURL(seeOtherGamesURLAndroid);

				Gameplay.StartWarsStats.get.SeeOtherGamesClicked();
			}
		}

		private void OnClickDebugAds()
		{
			HeyzapAds.ShowMediationTestSuite();
		}

		private void FixedUpdate()
		{
			// Mirrors developer mode onto the debug ads button, calling SetActive only when the
			// two differ.
			if(debugAdsButton.gameObject.activeSelf != DeveloperModeBehaviour.get.isDeveloper)
			{
				debugAdsButton.gameObject.SetActive(DeveloperModeBehaviour.get.isDeveloper);
			}
		}
	}
}
