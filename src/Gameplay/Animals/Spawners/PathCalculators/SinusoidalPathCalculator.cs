/*
 * A straight path from start to target with a vertical sine wobble. The wobble's phase comes from
 * the distance along the line, plus a random offset drawn once per path so animals don't move in
 * step. Amplitude and wavelength are read from global configuration on every query.
 */
using UnityEngine;

namespace Gameplay.Animals.Spawners.PathCalculators {
	public class SinusoidalPathCalculator : IPathCalculator {
		Vector3 startPosition;
		Vector3 targetPosition;

		float randomOffset;

		float distanceSum;

		public float distance { get { return distanceSum; } }

		public SinusoidalPathCalculator(Vector3 start, Vector3 target) {
			startPosition = start;
			targetPosition = target;

			distanceSum = (targetPosition - startPosition).magnitude;

			randomOffset = UnityEngine.Random.value * Mathf.PI * 2;
		}

		public Vector3 GetPositionByDistance(float distance) {
			Vector3 basePosition = (targetPosition - startPosition).normalized;

			basePosition = startPosition + basePosition * distance;

			GlobalConfigurationBehaviour config = GlobalConfigurationBehaviour.get;

			float sinLength = config.powerupStampedeSinusLength;
			float sinMultiplier = config.powerupStampedeSinusMultiplier;

			// Example: with wavelength 1, distance 2.25 wraps to 0.25, a phase of π/2 before the
			// random offset. The wavelength is a divisor, so it has to be nonzero.
			distance = Mathf.Repeat(distance, sinLength);
			distance = (distance / sinLength) * Mathf.PI * 2;

			float localDiff = sinMultiplier * Mathf.Sin(distance + randomOffset);

			return basePosition + Vector3.up * localDiff;
		}
	}
}
