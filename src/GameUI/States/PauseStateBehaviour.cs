/*
 * Pause screen state. On entry it shows the black background, plays the window's Show animation,
 * tries the pause-slot ad and lowers the music. The return button queues a switch back to
 * gameplay.
 */
using UnityEngine;
using UnityEngine.UI;
using Gameplay.Player;

namespace GameUI.States
{
	public class PauseStateBehaviour : StateBehaviour
	{
		public Button returnButton;

		public Animator windowAnimatorToShowOnStart;

		public WeaponAnimator weaponAnimator;
		
		private void Awake()
		{
			returnButton.onClick.AddListener(OnClickReturnButton);
		}
		
		private void OnClickReturnButton()
		{
			// Clicks are ignored while this state's object is inactive.
			if(active == true)
			{
				StateMachine.get.ChangeStateTo("Gameplay");
				weaponAnimator.transform.GetChild(0).gameObject.SetActive(true);
			}
		}
		
		public override void StartState()
		{
			BlackBackgroundControllerBehaviour.get.Show();
			
			windowAnimatorToShowOnStart.SetTrigger("Show");
			
			HeyzapHelper.TryToShowAdOnState("pause");

			Gameplay.Audio.MusicManagerBehaviour.get.VolumePause();
		}
		
		public override void UpdateState()
		{
		}
		
		public override void FinishState()
		{
			BlackBackgroundControllerBehaviour.get.Hide();
		}
	}
}
