/*
 * Base for every screen state: a name used as the lookup key, an active flag tied to the
 * GameObject's own active state, and entry, per-frame and exit hooks.
 */
using UnityEngine;

namespace GameUI.States
{
	public abstract class StateBehaviour : MonoBehaviour
	{
		public string stateName;

		public bool active
		{
			get
			{
				return gameObject.activeSelf;
			}
			set
			{
				gameObject.SetActive(value);
			}
		}

		public abstract void StartState();
		public abstract void UpdateState();
		public abstract void FinishState();
	}
}
