/*
 * On Awake, gives this object's Renderer one material picked at random from the list; with no
 * Renderer or an empty list nothing changes.
 */
using UnityEngine;

namespace Gameplay.Animals {
	public class RandomMaterialBehaviour : MonoBehaviour {
		public Material[] materialsToChooseFrom;

		private void Awake() {
			Renderer renderer = GetComponent<Renderer>();
			if (renderer != null && materialsToChooseFrom.Length > 0) {
				renderer.material = materialsToChooseFrom[UnityEngine.Random.Range(0, materialsToChooseFrom.Length)];
			}
		}
	}
}
