using UnityEngine;

namespace Common.Managers {
	/**
	 * Base of the scene's managers; Get gives the manager of a type.
	 */
	public class Manager : MonoBehaviour {
		public static T Get<T>() where T : Manager {
			return FindObjectOfType<T>();
		}
	}
}
