/*
 * Singleton that owns every AnimalsSpawnerBehaviour under it and switches between normal spawning
 * and a stampede. FullRestart despawns dead and live animals and turns every spawner off.
 * StartSpawning enables the normal set, and PlayStampedeFor swaps to stampedeSpawners until a
 * deadline checked in FixedUpdate, after which normal spawning resumes. It also turns the spawner
 * group by a scaled share of each flying rotation.
 */
using UnityEngine;

namespace Gameplay.Animals.Spawners {
	[RequireComponent(typeof(SimpleSlerpRotationBehaviour))]
	public class SpawnersControllerBehaviour : MonoBehaviourSingleton<SpawnersControllerBehaviour> {
		public AnimalsSpawnerBehaviour[] stampedeSpawners;

		private AnimalsSpawnerBehaviour[] allSpawners;

		private SimpleSlerpRotationBehaviour simpleRotationBehaviour;

		private bool stampedeActive = false;
		private float stampedeEndTime = 0;

		private void Awake() {
			FullRestart();

			simpleRotationBehaviour = GetComponent<SimpleSlerpRotationBehaviour>();
			simpleRotationBehaviour.rotationDuration = GlobalConfigurationBehaviour.get.spawnersRotationDuration;
		}

		public void FlyingRotationStart(Quaternion shipRotationDiff) {
			float angle;
			Vector3 axis;
			shipRotationDiff.ToAngleAxis(out angle, out axis);
			// Example: a factor of 0.5 turns a 10° flying rotation into 5° about the same axis.
			angle *= GlobalConfigurationBehaviour.get.spawnersRotationFactor;

			simpleRotationBehaviour.StartRotation(Quaternion.AngleAxis(angle, axis));
		}

		public void FullRestart() {
			DeadAnimalsControllerBehaviour.get.DespawnAll();

			allSpawners = GetComponentsInChildren<AnimalsSpawnerBehaviour>();

			foreach (AnimalsSpawnerBehaviour spawner in allSpawners) {
				spawner.RestartAndDespawnAnimals();
			}

			AllSpawnersOff();
			stampedeActive = false;
		}

		public void StartSpawning() {
			SpawnersOnWithoutStampede();
		}

		public void PlayStampedeFor(float duration) {
			// While a stampede is already running, the spawners are not toggled again; only the
			// end time moves.
			if (!stampedeActive) {
				SpawnersOffWithStampede();
			}

			// The deadline is measured from now rather than added to the old one, so a later call
			// can also shorten a stampede.
			stampedeEndTime = Time.time + duration;
			stampedeActive = true;
		}

		private void FixedUpdate() {
			if (Time.time > stampedeEndTime && stampedeActive) {
				stampedeActive = false;

				SpawnersOnWithoutStampede();
			}
		}

		private void SpawnersOffWithStampede() {
			// All spawners go off first and stampede spawners on second, so a stampede spawner
			// that is also a child ends up enabled.
			foreach (AnimalsSpawnerBehaviour behaviour in allSpawners) {
				behaviour.enabled = false;
			}

			foreach (AnimalsSpawnerBehaviour behaviour in stampedeSpawners) {
				behaviour.enabled = true;
			}
		}

		private void SpawnersOnWithoutStampede() {
			// Stampede spawners are switched off after the loop, so any that are children end up
			// disabled.
			foreach (AnimalsSpawnerBehaviour behaviour in allSpawners) {
				behaviour.enabled = true;
			}

			foreach (AnimalsSpawnerBehaviour behaviour in stampedeSpawners) {
				behaviour.enabled = false;
			}
		}

		private void AllSpawnersOff() {
			foreach (AnimalsSpawnerBehaviour behaviour in allSpawners) {
				behaviour.enabled = false;
			}

			foreach (AnimalsSpawnerBehaviour behaviour in stampedeSpawners) {
				behaviour.enabled = false;
			}
		}
	}
}
