/*
 * Animal that flies at the player. On Initialize it moves its bezier path's end onto the player's
 * target point, picks a random spin and speeds up. Each physics step it spins and, when close to
 * the camera, adds a slow-motion time-scale multiplier once. When closer still, it kills the
 * player and despawns. Shooting it during slow motion eases the slowdown out and hits harder.
 */
using UnityEngine;
using Common.Spawning;
using Gameplay.Animals.Spawners.PathCalculators;
using Gameplay.Player;

namespace Gameplay.Animals
{
	public class AngryAnimalBehaviour : AnimalBehaviour
	{
		public Transform transformToRandomlyRotate;
		
		private Vector3 rotationVector;

		private TimeManagerBehaviour.TimeScaleMultiplierInfo timeScaleMultiplierInfo;

		private bool slowModedAlready;

		public override void Initialize(IPathCalculator path, bool revertPath = false)
		{
			base.Initialize(path, revertPath);

			// This runs after base.Initialize so that the path field is already set.
			AssureLastPathPointPositionIsCorrect();

			slowModedAlready = false;

			timeScaleMultiplierInfo = null;

			// A random unit axis times a random speed, scaled by the fixed step, gives the Euler
			// degrees that Rotate applies every FixedUpdate.
			rotationVector = Vector3.Scale(Vector3.one * Time.fixedDeltaTime, Random.insideUnitSphere.normalized * Random.Range(GlobalConfigurationBehaviour.get.angryAnimalRotationSpeedMin, GlobalConfigurationBehaviour.get.angryAnimalRotationSpeedMax));

			// Applied after base.Initialize has set currentSpeed from the base speed range.
			currentSpeed *= GlobalConfigurationBehaviour.get.angryAnimalsSpeedMultiplier;
		}

		private void AssureLastPathPointPositionIsCorrect()
		{
			//Just using a bezier curve to assure is the same as the player's
			if(path is BezierPathCalculator)
			{
				var bezierPathCalculator = (path as BezierPathCalculator);
				var lastPathPoint = bezierPathCalculator.pathPoints[bezierPathCalculator.pathPoints.Count - 1];

				var playerPos = PlayerBehaviour.get.angryAnimalsDestinationPosition;
				
				// The end point is compared in world space and written back in the path's local
				// space. The curves are rebuilt only when the point actually moved.
				if(bezierPathCalculator.transform.TransformPoint(lastPathPoint.position) != playerPos)
				{
					lastPathPoint.position = bezierPathCalculator.transform.InverseTransformPoint(playerPos);

					bezierPathCalculator.RecalculateCurves();
				}
			}
		}
			
		protected override void FixedUpdate()
		{
			base.FixedUpdate();
			
			transformToRandomlyRotate.Rotate(rotationVector);

			float distanceToPlayer = Vector3.Distance(transform.position, Camera.main.transform.position);
			
			// slowModedAlready makes this fire at most once per Initialize.
			if(slowModedAlready == false)
			{
				if(distanceToPlayer < GlobalConfigurationBehaviour.get.angryAnimalsDistanceToSlowMo)
				{
					timeScaleMultiplierInfo = GlobalConfigurationBehaviour.get.angryAnimalsTimeMultiplierConfiguration.ShallowCopyWithBaseParameters();
					timeScaleMultiplierInfo.priority = 2;
					
					TimeManagerBehaviour.get.AddTimeScaleMultiplier(timeScaleMultiplierInfo);

					slowModedAlready = true;
				}
			}

			if(PlayerBehaviour.get.isAlive == true)
			{
				if(distanceToPlayer < GlobalConfigurationBehaviour.get.angryAnimalsDistanceToDie)
				{
					PlayerBehaviour.get.Die();
					
					Despawn();
				}
			}
		}

		public override void GotShot(RaycastHit hitInfo, float powerMultiplier = 1)
		{
			if(timeScaleMultiplierInfo != null)
			{
				timeScaleMultiplierInfo.RewindToEaseOut();

				// With the default multiplier of 1 this gives 1.5, so a rolled blow power of 10
				// becomes 15 in base.GotShot.
				powerMultiplier *= 1.5f;
			}

			if(slowModedAlready == true)
			{
				StartWarsCameraManager.get.AdditionalShake();
			}

			base.GotShot(hitInfo, powerMultiplier);
		}
	}
}
