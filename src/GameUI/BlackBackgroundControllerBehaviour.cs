using UnityEngine;

namespace GameUI
{
	/// <summary>
	/// The dark overlay behind windows.
	/// </summary>
	public class BlackBackgroundControllerBehaviour : MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>
	{
		public GameObject background;

		public void Show()
		{
			background.SetActive(true);
		}

		public void Hide()
		{
			background.SetActive(false);
		}
	}
}
