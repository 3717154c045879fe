/*
 * Base class for spawners that emit animal prefabs at a rate set by a time-scaled curve. Each
 * Update, while the subclass's CanSpawn allows, the curve value plus an accumulated bonus gives
 * spawns per second. When a curve's duration has passed, the next loop starts with a larger bonus.
 * Each instance is parented under this object and handed to AfterSpawn for placement and path
 * setup.
 */
using Common.Spawning;
using UnityEngine;

namespace Gameplay.Animals.Spawners {
	public abstract class AnimalsSpawnerBehaviour : MonoBehaviour {
		public GameObject nextAnimalPrefab;

		public TimeScaledCurveInfo nextSpawningCurveInfo;
		public float curveFactorAdditionPerLoop;

		private TimeScaledCurveInfo spawningCurveInfo = null;

		private float currentCurveStartTime = 0f;
		private float currentCurveDuration;
		private float currentCurveFactorAddition = 0;
		protected float lastSpawnTime = 0f;

		private bool firstCurveRandomized = false;

		protected abstract bool CanSpawn();
		protected abstract void AfterSpawn(AnimalBehaviour behaviour);


		public void RestartAndDespawnAnimals() {
			spawningCurveInfo = null;
			currentCurveStartTime = 0f;
			currentCurveDuration = 1f;
			currentCurveFactorAddition = 0f;
			firstCurveRandomized = false;

			foreach (Transform child in transform) {
				child.gameObject.Despawn();
			}
		}

		private void Update() {
			if (CanSpawn()) {
				if (spawningCurveInfo == null) {
					lastSpawnTime = Time.time;
					NextSpawningCurveInfo(false);
				}

				// Normalized progress through the current curve: 0 when it starts, 1 when its
				// duration has elapsed.
				float t = (Time.time - currentCurveStartTime) / currentCurveDuration;
				float curveEvaluate = spawningCurveInfo.curve.Evaluate(t) + currentCurveFactorAddition;
				// Example: a curve value of 1.5 plus a bonus of 0.5 gives 2 spawns per second, so
				// the delay is 0.5 s.
				float nextdelay = 1f / curveEvaluate;

				if (Time.time > lastSpawnTime + nextdelay) {
					SpawnNext();

					lastSpawnTime = Time.time;

					// Clearing the curve makes the next Update start a new loop through
					// NextSpawningCurveInfo.
					if (lastSpawnTime > currentCurveStartTime + currentCurveDuration) {
						spawningCurveInfo = null;
					}
				}
			}
		}

		private void NextSpawningCurveInfo(bool firstTime = false) {
			spawningCurveInfo = nextSpawningCurveInfo;
			currentCurveDuration = spawningCurveInfo.nextDuration;
			currentCurveStartTime = Time.time;

			// The first call only sets the flag. The bonus stays 0 for the first loop and grows by
			// curveFactorAdditionPerLoop from the second loop on; RestartAndDespawnAnimals resets
			// both.
			if (firstCurveRandomized) {
				currentCurveFactorAddition += curveFactorAdditionPerLoop;
			} else {
				firstCurveRandomized = true;
			}
		}

		private void SpawnNext() {
			GameObject newAnimalInstance = UnitySpawningExtensions.Spawn(nextAnimalPrefab, Vector3.zero, Quaternion.identity);
			newAnimalInstance.transform.SetParent(transform, true);

			AnimalBehaviour behaviour = newAnimalInstance.GetComponent<AnimalBehaviour>();

			AfterSpawn(behaviour);
		}
	}
}
