using UnityEngine;
using UnityEngine.UI;
using Gameplay;
using Gameplay.Player;

namespace GameUI.States
{
	/// <summary>
	/// The playing screen: duck count, ammo, contextual popups, powerup overlay and pause button.
	/// Time and pausable animators run only while this state is on.
	/// </summary>
	public class GameplayStateBehaviour : StateBehaviour
	{
		public Text duckCountText;
		public Animator duckCountAnimator;

		public Text ammoText;

		/// <summary>
		/// Found by their GameObject's name, e.g. "Reload", "Herd Mode", "Herd Mode First Time".
		/// </summary>
		public Animator[] contextualPopups;

		public GameObject powerupOverlay;

		public Button pauseButton;

		public WeaponAnimator weaponAnimator;

		private void Awake()
		{
			pauseButton.onClick.AddListener(OnClickPauseButton);
		}

		private void OnClickPauseButton()
		{
			if(active == true)
			{
				// The pause screen's return button shows the weapon's first child again.
				weaponAnimator.transform.GetChild(0).gameObject.SetActive(false);
				StateMachine.get.ChangeStateTo("Pause");
			}
		}

		public override void StartState()
		{
			Gameplay.Audio.MusicManagerBehaviour.get.VolumeGameplay();

			TimeManagerBehaviour.get.paused = false;
			PausableAnimatorBehaviour.UnpauseAll();
		}

		public override void UpdateState()
		{
		}

		public override void FinishState()
		{
			TimeManagerBehaviour.get.paused = true;
			PausableAnimatorBehaviour.PauseAll();
		}

		public void SetDuckCount(uint count)
		{
			duckCountText.text = count.ToString();
		}

		public void BumpPointsText()
		{
			duckCountAnimator.SetTrigger("Bump");
		}

		public void SetAmmo(uint ammo)
		{
			ammoText.text = ammo.ToString();
		}

		public void SetAmmoVisible(bool visible)
		{
			ammoText.gameObject.SetActive(visible);
		}

		public void ShowContextualPopup(string popupName)
		{
			foreach(var popup in contextualPopups)
			{
				if(popup.gameObject.name == popupName)
				{
					popup.gameObject.SetActive(true);
					popup.SetTrigger("Show");
					return;
				}
			}

			Debug.LogWarning("No contextual popup named " + popupName + "!");
		}

		public void ShowPowerupOverlay()
		{
			powerupOverlay.SetActive(true);
		}

		public void HidePowerupOverlay()
		{
			powerupOverlay.SetActive(false);
		}

		/// <summary>
		/// Taps on the pause button do not shoot.
		/// </summary>
		public bool CheckIfCanShootOver(Vector2 point)
		{
			return !RectTransformUtility.RectangleContainsScreenPoint(pauseButton.GetComponent<RectTransform>(), point);
		}
	}
}
