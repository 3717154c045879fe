using UnityEngine;

namespace GameUI
{
	/// <summary>
	/// Set in the scene; shows the debug texts and buttons.
	/// </summary>
	public class DeveloperModeBehaviour : MonoBehaviourSingleton<DeveloperModeBehaviour>
	{
		public bool isDeveloper;
	}
}
