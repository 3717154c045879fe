/*
 * Game-over UI state: StartState turns the session's kill count into the score, saves a new best
 * and fills both labels. It also starts the window, background, death rotation, music volume and
 * ad, and FinishState undoes the background and rotation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.States
{
	/// <summary>
	/// Shows the score and the best score, which is kept in PlayerPrefs "bestScore" for the title
	/// screen.
	/// </summary>
	public class GameOverStateBehaviour : StateBehaviour
	{
		public Text scoreText;
		public Text bestScoreText;

		public Animator windowAnimatorToShowOnStart;

		public Button returnButton;

		private void Awake()
		{
			returnButton.onClick.AddListener(OnClickReturnButton);
		}

		private void OnClickReturnButton()
		{
			// Clicks while this state is not active are ignored.
			if(active == true)
			{
				StateMachine.get.ChangeStateTo("Title Screen");
			}
		}

		public override void StartState()
		{
			int score = (int)Gameplay.SessionInfo.animalsKilled;
			// The best only rises: a stored 12 with a score of 9 keeps 12, while a score of 15
			// saves 15.
			int bestScore = Mathf.Max(PlayerPrefs.GetInt("bestScore", 0), score);
			PlayerPrefs.SetInt("bestScore", bestScore);

			scoreText.text = score.ToString();
			bestScoreText.text = bestScore.ToString();

			BlackBackgroundControllerBehaviour.get.Show();

			windowAnimatorToShowOnStart.SetTrigger("Show");

			Gameplay.StartWarsCameraManager.get.StartDeathRotation();

			Gameplay.Audio.MusicManagerBehaviour.get.VolumeUI();

			HeyzapHelper.TryToShowAdOnState("game.over");
		}

		public override void UpdateState()
		{
		}

		public override void FinishState()
		{
			BlackBackgroundControllerBehaviour.get.Hide();

			Gameplay.StartWarsCameraManager.get.StopDeathRotation();
		}
	}
}
