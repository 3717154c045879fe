/*
 * Stampede spawner that sends each animal from a random point in one box collider to a random
 * point in the other, along a sinusoidal path. CanSpawn is always true, so only this component's
 * enabled state gates spawning.
 */
using Gameplay.Animals.Spawners.PathCalculators;
using UnityEngine;

namespace Gameplay.Animals.Spawners {
	public class StampedeAnimalsSpawnerBehaviour : AnimalsSpawnerBehaviour {
		public BoxCollider spawnLeftCollider;
		public BoxCollider spawnRightCollider;

		bool leftToRight = true;

		private void OnEnable() {
			// Rolled once per enable, so every animal in one stampede runs the same way.
			leftToRight = UnityEngine.Random.value > 0.5f;
		}

		protected override bool CanSpawn() {
			return true;
		}

		protected override void AfterSpawn(AnimalBehaviour behaviour) {
			Vector3 start = RandomStartPosition();
			Vector3 target = RandomTargetPosition();

			behaviour.transform.position = start;

			SinusoidalPathCalculator path = new SinusoidalPathCalculator(start, target);

			behaviour.Initialize(path);
		}

		private Vector3 RandomStartPosition() {
			if (leftToRight) {
				return spawnLeftCollider.GetRandomPositionInside();
			} else {
				return spawnRightCollider.GetRandomPositionInside();
			}
		}

		private Vector3 RandomTargetPosition() {
			if (leftToRight) {
				return spawnRightCollider.GetRandomPositionInside();
			} else {
				return spawnLeftCollider.GetRandomPositionInside();
			}
		}
	}
}
