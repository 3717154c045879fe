/*
 * Spawner that starts each animal on one of its Bezier paths, at the start or, when allowed and a
 * coin flip passes, at the end, travelling reversed. With several paths it never repeats the
 * previous one. Spawning waits until the session's count of animals on screen reaches
 * minAnimalsOnScreenToSpawn.
 */
using System.Collections.Generic;
using Gameplay.Animals.Spawners.PathCalculators;
using UnityEngine;

namespace Gameplay.Animals.Spawners {
	public class BezierAnimalsSpawnerBehaviour : AnimalsSpawnerBehaviour {
		public bool allowRevertedPaths;
		public uint minAnimalsOnScreenToSpawn;

		public List<BezierPathCalculator> pathsCalculators = new List<BezierPathCalculator>();

		private int lastPathCalculatorIndex = -1;

		protected override bool CanSpawn() {
			return pathsCalculators.Count > 0 && nextAnimalPrefab != null && SessionInfo.animalsOnScreen >= minAnimalsOnScreenToSpawn;
		}

		protected override void AfterSpawn(AnimalBehaviour behaviour) {
			int nextIndex = GetNextIndex();

			bool revert = false;

			if (allowRevertedPaths && UnityEngine.Random.value > 0.5f) {
				revert = true;
			}

			BezierPathCalculator nextPath = pathsCalculators[nextIndex];

			// A t equal to the point count is past the last segment, so GetPositionByT clamps it
			// to the path's final point.
			behaviour.transform.position = nextPath.GetPositionByT(revert ? nextPath.pathPoints.Count : 0);

			behaviour.Initialize(nextPath, revert);
		}

		private int GetNextIndex() {
			if (pathsCalculators.Count == 1) {
				return 0;
			}

			int nextIndex;

			// Rerolls until the index differs from the last one. This ends only because the
			// single-path case returned above.
			do {
				nextIndex = UnityEngine.Random.Range(0, pathsCalculators.Count);
			} while (nextIndex == lastPathCalculatorIndex);

			lastPathCalculatorIndex = nextIndex;

			return nextIndex;
		}
	}
}
