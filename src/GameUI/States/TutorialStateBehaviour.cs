/*
 * Tutorial overlay state. Entering shows the black background and the window's Show animation at
 * UI music volume. The OK button queues a return to gameplay, and leaving hides the background.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.States
{
	public class TutorialStateBehaviour : StateBehaviour
	{
		public Button okButton;

		public Animator windowAnimatorToShowOnStart;

		private void Awake()
		{
			okButton.onClick.AddListener(OnClickOK);
		}

		public override void StartState()
		{
			BlackBackgroundControllerBehaviour.get.Show();

			windowAnimatorToShowOnStart.SetTrigger("Show");

			Gameplay.Audio.MusicManagerBehaviour.get.VolumeUI();
		}

		public override void UpdateState()
		{
		}

		public override void FinishState()
		{
			BlackBackgroundControllerBehaviour.get.Hide();
		}

		private void OnClickOK()
		{
			if(active == true)
			{
				StateMachine.get.ChangeStateTo("Gameplay");
			}
		}
	}
}
