/*
 * Presents the current weapon: it bobs the holder up and down, forwards aiming to the weapon, and
 * plays the shot particles, camera trigger and sound. WeaponLoaderBehaviour hands it the active
 * weapon through SetWeaponBehaviour. Both components sit on the same object, so they share one
 * AudioSource, into which the loader puts the weapon's shoot clip. FlyingRotationStart turns the
 * holder through SimpleSlerpRotationBehaviour.
 */
using UnityEngine;
using Audio;
using Common.CameraControl;

namespace Gameplay.Player
{
    [RequireComponent(typeof(SimpleSlerpRotationBehaviour))]
    public class WeaponAnimator : MonoBehaviour
    {
        public float pingPongSpeed = 1;
        public float pingPongLength = 1;

        private SimpleSlerpRotationBehaviour simpleRotationBehaviour;
        private AudioSource audioSource;
        private WeaponBehaviour currentWeaponBehaviour;

        private void Awake()
        {
            simpleRotationBehaviour = GetComponent<SimpleSlerpRotationBehaviour>();
            // The rotation duration is read from the global configuration only once, here in
            // Awake.
            simpleRotationBehaviour.rotationDuration = GlobalConfigurationBehaviour.get.weaponRotationDuration;
            audioSource = GetComponent<AudioSource>();
        }

        void FixedUpdate()
        {
            // PingPong yields values from 0 to pingPongLength, and subtracting half of that
            // centres the motion: with a length of 1 the offset runs from -0.5 to 0.5. The whole
            // local position is replaced, so x and z stay at 0.
            transform.localPosition = Vector3.up * (Mathf.PingPong(Time.time * pingPongSpeed, pingPongLength) - pingPongLength / 2f);
        }

        public void SetWeaponBehaviour(WeaponBehaviour weapon)
        {
            currentWeaponBehaviour = weapon;
        }

        public void FlyingRotationStart(Quaternion shipRotationDiff)
        {
            // Lerping from identity by weaponRotationFactor applies only part of the ship's
            // rotation change. With a factor of 0.5, the weapon turns about halfway.
            simpleRotationBehaviour.StartRotation(Quaternion.Lerp(Quaternion.identity, shipRotationDiff, GlobalConfigurationBehaviour.get.weaponRotationFactor));
        }
        
		public void RotateTowards(Vector3 hitPoint)
		{
			currentWeaponBehaviour.RotateTowards(hitPoint);
		}

        /// <summary>
        /// Requires that a weapon has already been set through SetWeaponBehaviour.
        /// </summary>
        public void ShootEffect()
        {
            currentWeaponBehaviour.PlayShootParticles();
            // A single shot restarts the sound every time. For automatic fire the sound only
            // starts when it is not already playing, so rapid shots do not restart it each step.
            if (currentWeaponBehaviour.shootType == WeaponBehaviour.ShootType.SHOOT_AND_RELOAD)
            {
                CameraControllerBehaviour.get.animator.SetTrigger("Shoot");
                audioSource.Play();
            }
            else
            {
                CameraControllerBehaviour.get.animator.SetTrigger("Short Shoot");
                if (!audioSource.isPlaying)
                    audioSource.Play();
            }
        }

        public void StopShootEffect()
        {
            // The guard lets PlayerBehaviour call this on every idle frame, including before any
            // weapon has been set.
            if (currentWeaponBehaviour != null)
            {
                currentWeaponBehaviour.StopShootParticles();
                // Only automatic fire has its sound cut off here. The sound of a single shot is
                // left to finish.
                if (currentWeaponBehaviour.shootType == WeaponBehaviour.ShootType.AUTOMATIC_NO_RELOAD)
                    audioSource.Stop();
            }
        }
        public void ChangeWeaponEffect()
        {
        }

		/// <summary>
		/// Returns false, so WeaponLoaderBehaviour shows a newly chosen weapon on its next
		/// FixedUpdate.
		/// </summary>
		public bool AnimatorIsTryingToShowWeapon()
		{
			return false;
		}
    }
}
