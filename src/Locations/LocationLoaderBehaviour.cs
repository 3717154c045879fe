using UnityEngine;
using Gameplay.Player;

namespace Locations {
	/// <summary>
	/// Shows one of the scene's locations at random, hides the others and places the player there.
	/// </summary>
	public class LocationLoaderBehaviour : MonoBehaviourSingleton<LocationLoaderBehaviour> {
		public GameObject[] locations;

		public void LoadRandomLocationAndInitialize() {
			int index = Random.Range(0, locations.Length);

			for(int i = 0; i < locations.Length; i++) {
				locations[i].SetActive(i == index);
			}

			PlayerBehaviour.get.InitializeWithPositionAndRotationFrom(locations[index].transform);
		}
	}
}
