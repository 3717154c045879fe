using UnityEngine;
using Common.Managers;

namespace Common.Crosspromo {
	/**
	 * Shows one promo icon, made from a prefab set in the scene, at a pivot of the UI.
	 */
	public class CrosspromoManager : Manager {
		public GameObject iconPrefab;

		private GameObject runningInstance;

		public void TryToShowIconAt(RectTransform pivot) {
			if(iconPrefab != null && runningInstance == null) {
				runningInstance = Instantiate(iconPrefab, pivot);
			}
		}

		public void DisposeRunningInstance() {
			if(runningInstance != null) {
				Destroy(runningInstance);
				runningInstance = null;
			}
		}
	}
}
