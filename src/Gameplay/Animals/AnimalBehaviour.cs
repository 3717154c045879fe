/*
 * Pooled flying animal driven along a path. Initialize resets speed, physics and counters for
 * reuse and starts periodic blaster particles. FixedUpdate advances the animal by distance along
 * the path and adjusts its speed by slope. GotShot hands it over to physics with a blow away from
 * the camera, plays effects and despawns it. SessionInfo.animalsOnScreen goes up once in
 * Initialize and down in Despawn, which is called both on reaching the path end and on being shot.
 */
using Common.Spawning;
using Gameplay.Animals.Spawners.PathCalculators;
using UnityEngine;
using System.Collections;
using Audio;

namespace Gameplay.Animals
{
	public class AnimalBehaviour : MonoBehaviour
	{
		public Transform transformToSpawnBlasterFrom;
		public Collider[] colliders;

		public SoundConfig dieSoundConfig;
		public bool alwaysPlayDieSound = false;
		
		public bool spawnBlasterParticles = true;

		public string deathPrefabName = "explosion";

		protected IPathCalculator path;
		private bool revertPath;

		private float speed;
		private float upSpeedModifier;
		private float downSpeedModifier;
		private float metersTraveled;
		
		protected float currentSpeed;
		
		protected Rigidbody body;

		private void Awake()
		{
			body = GetComponent<Rigidbody>();
		}
		
		public virtual void Initialize(IPathCalculator path, bool revertPath = false)
		{
			speed = UnityEngine.Random.Range(GlobalConfigurationBehaviour.get.animalBaseSpeedMin, GlobalConfigurationBehaviour.get.animalBaseSpeedMax);
			upSpeedModifier = GlobalConfigurationBehaviour.get.animalUpSpeedMultiplier;
			downSpeedModifier = GlobalConfigurationBehaviour.get.animalDownSpeedMultiplier;

			transform.rotation = Random.rotation;

			this.path = path;
			this.revertPath = revertPath;

			// Kinematic with no gravity, so MovePosition alone drives the animal until it is shot.
			body.useGravity = false;
			body.isKinematic = true;
			body.velocity = Vector3.zero;

			metersTraveled = 0;

			currentSpeed = speed;
			
			enabled = true;
			
			foreach(var col in colliders)
			{
				col.enabled = true;
			}

			if(spawnBlasterParticles == true)
			{
				StartCoroutine(SpawnParticlesFromTimeToTime());
			}

			SessionInfo.animalsOnScreen++;
		}

		private IEnumerator SpawnParticlesFromTimeToTime()
		{
			while(true)
			{
				// Each wait picks a new random delay. The loop ends the first time the object is
				// found inactive after a wait.
				yield return new WaitForSeconds(Random.Range(GlobalConfigurationBehaviour.get.animalShootParticlesDelayFrom, GlobalConfigurationBehaviour.get.animalShootParticlesDelayTo));

				if(gameObject != null && gameObject.activeSelf == true && gameObject.activeInHierarchy == true)
				{
					ParticlesSpawnerBehaviour.get.SpawnParticles("enemyBlast", transformToSpawnBlasterFrom);
				}
				else
				{
					break;
				}
			}
		}

		protected virtual void FixedUpdate()
		{
			UpdateMovement();
		}

		private void UpdateMovement()
		{
			metersTraveled += currentSpeed * Time.fixedDeltaTime;
			
			var pos = body.position;
			// With revertPath the animal runs the path backwards: a travelled distance d maps to
			// the point at path.distance - d.
			var target = revertPath == false ? path.GetPositionByDistance(metersTraveled) : path.GetPositionByDistance(path.distance - metersTraveled);
			var direction = target - pos;

			transform.LookAt(body.position + direction, transform.up);
			body.MovePosition(target);

			var angle = Vector3.Angle(Vector3.up, direction);

			// Climbing slows it and descending speeds it up, scaled by steepness. Straight up (0°)
			// subtracts upSpeedModifier per second, 45° half of that, level flight (90°) nothing,
			// and straight down (180°) adds downSpeedModifier per second.
			if(angle < 90)
			{
				var angleNormalized = 1 - angle / 90;

				currentSpeed -= Time.fixedDeltaTime * Mathf.Lerp(0, upSpeedModifier, angleNormalized);
			}
			else
			{
				var angleNormalized = (angle - 90) / 90;

				currentSpeed += Time.fixedDeltaTime * Mathf.Lerp(0, downSpeedModifier, angleNormalized);
			}

			if(metersTraveled >= path.distance)
			{
				Despawn();
			}
		}

		public virtual void GotShot(RaycastHit hitInfo, float powerMultiplier = 1)
		{
			body.useGravity = true;
			body.isKinematic = false;

			var direction = (hitInfo.point - Camera.main.transform.position).normalized;

			// If the hit point is not in front of the camera, the push falls back to the camera's
			// forward direction.
			if(Vector3.Dot(direction, Camera.main.transform.forward) <= 0)
			{
				direction = Camera.main.transform.forward;
			}

			var power = Random.Range(GlobalConfigurationBehaviour.get.animalBlowPowerFrom, GlobalConfigurationBehaviour.get.animalBlowPowerTo);

			power *= powerMultiplier;

			// The current flight speed carries over as velocity before the random impulse is
			// added.
			body.velocity = currentSpeed * transform.forward * GlobalConfigurationBehaviour.get.animalBlowPowerBase;
			body.AddForce(direction * power, ForceMode.Impulse);

			// Death particles are skipped for hits close to the player.
			if(Vector3.Distance(transform.position, Camera.main.transform.position) > GlobalConfigurationBehaviour.get.animalParticlesMinDistanceFromPlayer)
			{
				ParticlesSpawnerBehaviour.get.SpawnParticles(deathPrefabName, transform);
			}

			if(alwaysPlayDieSound || Random.value < GlobalConfigurationBehaviour.get.animalDieSoundRandomChance)
			{
				dieSoundConfig.CalculateVolumeFromDistanceLinear(transform.position, GlobalConfigurationBehaviour.get.animalDieSoundLinearMaxDistance);
				dieSoundConfig.CalculatePanStereoFromPosition(transform.position);

				SoundsManagerBehaviour.get.PlaySound(dieSoundConfig);
			}

			Despawn();

			// Disabling the component stops further FixedUpdate movement.
			enabled = false;
		}

		protected void Despawn()
		{
			gameObject.Despawn();

			SessionInfo.animalsOnScreen--;
		}
	}
}
