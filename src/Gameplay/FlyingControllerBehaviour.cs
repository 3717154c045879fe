/*
 * Singleton that keeps the object drifting slightly. Each time the lerp modifier finishes, it
 * draws a small rotation from Perlin noise and lerps toward it. It passes that relative rotation
 * to the weapon animator and the spawners. FixedUpdate writes the rotation combined by the effects
 * controller.
 */
using UnityEngine;
using Gameplay.Player;
using Gameplay.Animals.Spawners;

namespace Gameplay {
    public class FlyingControllerBehaviour : MonoBehaviourSingleton<FlyingControllerBehaviour> {
		public bool realtime = false;

		public Common.RotationEffects.LerpRotationEffect randomRotationModifier;

		public float debugSpeed = 100;

		public float diffLength = 2;

		public float perlinDiff = 0.1f;

		private float lastPerlinValue = 0;

		private Common.RotationEffects.RotationEffectsController rotationEffects;

		public override void Init() {
			base.Init();

			rotationEffects = new Common.RotationEffects.RotationEffectsController(realtime);

			rotationEffects.AddModifier(0, randomRotationModifier);
		}

		private void FixedUpdate() {
			UpdateRandomRotationModifier();

			transform.localRotation = rotationEffects.CalculateCurrentRotation();
		}

		private void UpdateRandomRotationModifier() {
			if (randomRotationModifier.HasEnded()) {
				// Stepping the noise input by perlinDiff keeps each target close to the last, so
				// the drift stays smooth.
				lastPerlinValue += perlinDiff;

				Vector3 randomVector = new Vector3(
					Mathf.PerlinNoise(lastPerlinValue, 0),
					Mathf.PerlinNoise(0, lastPerlinValue),
					Mathf.PerlinNoise(lastPerlinValue, lastPerlinValue)
				);

				// Perlin output sits around 0 to 1; centering it and scaling gives Euler angles of
				// about ±diffLength/2 degrees, so ±1° with the default 2.
				Vector3 randomRotation = (randomVector - Vector3.one * 0.5f) * diffLength;

				Quaternion rotation = Quaternion.Euler(randomRotation);
				
				Quaternion target = transform.localRotation * rotation;

				randomRotationModifier.StartLerpFromLastTargetTo(target);

				if (PlayerBehaviour.get.weaponController != null) {
					// The rotation from the current orientation to the new target, so listeners
					// apply only the change.
					Quaternion difference = Quaternion.Inverse(transform.localRotation) * target;
					PlayerBehaviour.get.weaponController.weaponAnimator.FlyingRotationStart(difference);

					SpawnersControllerBehaviour.get.FlyingRotationStart(difference);
				}
			}
		}
	}
}
