/*
 * Layers the game's camera rotation effects onto the CameraControllerBehaviour singleton: an aim
 * slerp, two shot shakes, a random wander, a death spin and an extra shake. PlayerBehaviour drives
 * the aiming and the shot shakes, while the death rotation and extra shake are public for other
 * callers. FixedUpdate keeps the wander going by picking a new target whenever the previous slerp
 * has ended.
 */
using UnityEngine;
using Common.CameraControl;
using Common.RotationEffects;
using Gameplay.Player;

namespace Gameplay
{
    [RequireComponent(typeof(CameraControllerBehaviour))]
    public class StartWarsCameraManager : MonoBehaviourSingleton<StartWarsCameraManager>
    {
        public SlerpRotationEffect tapRotateModifier;
        public ShakeRotationModifier tapScreenShakeModifier;
        public ShakeRotationModifier holdScreenShakeModifier;
        public SlerpRotationEffect randomRotationModifier;
        public ConstRotationModifier deathConstRotateModifier;
        public ShakeRotationModifier additionalShakeModifier;

        private CameraControllerBehaviour controller;

        public void Awake()
        {
            controller = CameraControllerBehaviour.get;
            // The modifiers go into slots 0 to 5 in the order listed. The death rotation is
            // registered and then disabled until StartDeathRotation is called.
            int slot = 0;
            controller.rotationEffects.AddModifier(slot++, tapRotateModifier);
            controller.rotationEffects.AddModifier(slot++, tapScreenShakeModifier);
            controller.rotationEffects.AddModifier(slot++, holdScreenShakeModifier);
            controller.rotationEffects.AddModifier(slot++, randomRotationModifier);
            controller.rotationEffects.AddModifier(slot++, deathConstRotateModifier);
            controller.rotationEffects.AddModifier(slot++, additionalShakeModifier);

            deathConstRotateModifier.Disable();
        }


		public void RotateTowardsHitPoint(Vector3 hitPoint)
		{
			// Looks from this object's position toward the hit point, keeping its current up
			// vector. The slerp starts from the last target, not from the current camera rotation.
			Quaternion targetRotation = Quaternion.LookRotation((hitPoint - transform.position).normalized, transform.up);
			tapRotateModifier.StartSlerpFromLastTargetTo(targetRotation);
		}
		
        public void ShotShake(WeaponBehaviour.ShootType shootType)
        {
            if (shootType == WeaponBehaviour.ShootType.SHOOT_AND_RELOAD)
            {
                tapScreenShakeModifier.StartShake();
            }else
            {
                holdScreenShakeModifier.StartShake();
            }
        }

        public void StartDeathRotation()
        {
            deathConstRotateModifier.Enable();
        }

        public void StopDeathRotation()
        {
            deathConstRotateModifier.Disable();
        }

        public void AdditionalShake()
        {
            additionalShakeModifier.StartShake();
        }

        private void UpdateRandomRotationModifier()
        {
            if (randomRotationModifier.HasEnded())
            {
                // Moving a third of the way from identity toward a random rotation keeps each new
                // wander target within a limited turn of neutral.
                Quaternion newTargetRotation = Quaternion.Lerp(Quaternion.identity,
                    Random.rotation, 0.33f);
                randomRotationModifier.StartSlerpFromLastTargetTo(newTargetRotation);
            }
        }

        private void FixedUpdate()
        {
            UpdateRandomRotationModifier();
        }
    }
}
