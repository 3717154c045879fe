/*
 * Singleton of inspector-set tuning values that other code reads through
 * GlobalConfigurationBehaviour.get. In the code shown, these include spawner rotation, powerup
 * outline width, stampede sine shape and die-sound distance. Headers only group the fields in the
 * inspector.
 */
using UnityEngine;
using Gameplay.Audio;

namespace Gameplay {
	public class GlobalConfigurationBehaviour : MonoBehaviourSingleton<GlobalConfigurationBehaviour> {
		[Header("Misc")]

		public int locationIndexToLoad;
		
		/// <summary>
		/// Multiplies each flying rotation angle before the spawner group turns.
		/// </summary>
		public float spawnersRotationFactor;
		/// <summary>
		/// Read once in SpawnersControllerBehaviour.Awake, so later changes don't reach the
		/// rotation behaviour.
		/// </summary>
		public float spawnersRotationDuration;

		public TimeManagerBehaviour.TimeScaleMultiplierInfo angryAnimalsTimeMultiplierConfiguration;

		public float tooMuchTimeOnAdsDownload = 9;

		[Header("Animals")]

		public float animalBaseSpeedMin = 10;
		public float animalBaseSpeedMax = 15;

		public float animalUpSpeedMultiplier = .75f;
		public float animalDownSpeedMultiplier = .75f;

		public float animalRotationDuration = .5f;

		public float animalBlowPowerBase = 1.2f;
		public float animalBlowPowerFrom = 25;
		public float animalBlowPowerTo = 50;

		public float animalDieDelay = .25f;

		public uint maxDeadAnimals = 10;

		public float animalParticlesMinDistanceFromPlayer = 8;

        public float angryAnimalsSpeedMultiplier = .5f;
		public float angryAnimalsDistanceToSlowMo = 8;
		public float angryAnimalsDistanceToDie = 3;

		public float angryAnimalRotationSpeedMin = 30;
		public float angryAnimalRotationSpeedMax = 60;

		/// <summary>
		/// Passed as the linear-falloff distance when PlaySoundOnEnableBehaviour sets its volume.
		/// </summary>
		public float animalDieSoundLinearMaxDistance = 50;
		public float animalDieSoundRandomChance = .75f;
		public float animalShootParticlesDelayFrom = .9f;
		public float animalShootParticlesDelayTo = 1.2f;

		[Header("Powerups")]

		public Color powerupStampedeOutlineColor = Color.green;
		/// <summary>
		/// Range only limits the inspector slider; code can still set other values.
		/// </summary>
		[Range(0.001f, 0.03f)]
		public float powerupOutlineWidth = 0.02f;
		/// <summary>
		/// Amplitude, in world units, of the vertical sine offset on stampede paths.
		/// </summary>
		public float powerupStampedeSinusMultiplier = 2;
		/// <summary>
		/// Wavelength, in path distance, of that sine; used as a divisor, so it must be nonzero.
		/// </summary>
		public float powerupStampedeSinusLength = 1;
		public float powerupStampedeDuration = 8.5f;
		public float powerupStampedeSpawnDuration = 5;

		[Header("Weapon")]

		public float weaponRotationFactor = 0.5f;
		public float weaponRotationDuration = .5f;

        public float weaponAnimatorSpeed = 3;

        public float weaponAutomaticShootDelay = .25f;

		[Header("Audio")]

		public float audioTimeScaleToPitchMin = 0.65f;
    }
}
