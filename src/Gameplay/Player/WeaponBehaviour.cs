/*
 * Holds one weapon's state: its ammo, reload progress and fire-rate clock, plus aiming and
 * particle effects. Shoot-and-reload weapons spend one round per shot. At zero they start a reload
 * animation, and WeaponReloadAnimationStateBehaviour adds one round per state entry until the
 * animator reaches the end_reload state. Automatic weapons ignore ammo and are limited only by a
 * global delay between shots. Every ammo change is pushed to the gameplay UI.
 */
using UnityEngine;
using UnityEngine.UI;
using Audio;

namespace Gameplay.Player
{
    public class WeaponBehaviour : MonoBehaviour
    {
        public enum ShootType
        {
            SHOOT_AND_RELOAD,
            AUTOMATIC_NO_RELOAD,
        }

        public string weaponName = "Shotgun";
        public uint ammoCapacity = 6;
        public AudioClip shootAudioClip;
        public AudioClip reloadClip;
        public Transform[] transformsToRotateInYAxis;
        public Transform[] transformsToRotateInAllAxises;
        public ParticleSystem[] shootParticles;
        public ShootType shootType;

        private Animator animator;
        private float lastShootTime;
        private bool reloading;
        private float lastTimeScale;

        public uint currentAmmo { get; private set; }

        private void Awake()
        {
            animator = GetComponent<Animator>();
			animator.speed = GlobalConfigurationBehaviour.get.weaponAnimatorSpeed;
            currentAmmo = ammoCapacity;
		}

        public void RotateTowards(Vector3 hitPoint)
        {
            // For these transforms only the yaw follows the target. Their local x and z Euler
            // angles are restored after LookAt, so they turn sideways without tilting.
            foreach (var transform in transformsToRotateInYAxis)
            {
                var rot = transform.localEulerAngles;
                transform.LookAt(hitPoint);
                transform.localEulerAngles = new Vector3(rot.x, transform.localEulerAngles.y, rot.z);
            }

            foreach (var transform in transformsToRotateInAllAxises)
            {
                transform.LookAt(hitPoint);
            }
        }

        public void PlayShootParticles()
        {
            foreach (var particleSystem in shootParticles)
            {
                // Setting time to 0 restarts each effect from its beginning on every shot.
                particleSystem.time = 0;
                particleSystem.Play();
            }
        }

        public void StopShootParticles()
        {
            foreach (var particleSystem in shootParticles)
            {
                particleSystem.Stop();
                // Clear removes particles that were already emitted, so they vanish at once
                // instead of fading out.
                particleSystem.Clear();
            }
        }

        public bool TryToShoot()
        {
            if (shootType == ShootType.AUTOMATIC_NO_RELOAD)
            {
                // Uses real time, so the fire rate does not change when Time.timeScale slows the
                // game. For example, with a delay of 0.1, a shot at 10.00 blocks every attempt
                // until after 10.10.
                if (Time.realtimeSinceStartup > lastShootTime + GlobalConfigurationBehaviour.get.weaponAutomaticShootDelay)
                {
                    lastShootTime = Time.realtimeSinceStartup;
                    return true;
                }

                return false;
            }
            else
            {


                // Firing is refused during a reload, even after some rounds have been added back.
                // For example, with a capacity of 6, the sixth shot drops ammo to 0, starts the
                // reload, and still returns true.
                if (!reloading && currentAmmo > 0)
                {
                    currentAmmo--;
                    UpdateAmmoUI();
                    if (currentAmmo == 0)
                    {
                        StartReloading();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void FullInstantReload()
        {
            currentAmmo = ammoCapacity;
            reloading = false;
            UpdateAmmoUI();
        }

        
        private void StartReloading()
        {
            // Setting Reload to the capacity gives the reload states a count to run down. Each
            // state entry handled by WeaponReloadAnimationStateBehaviour lowers it by one and adds
            // a round.
            animator.SetInteger("Reload", (int) ammoCapacity);
            reloading = true;
            GameUI.States.StateMachine.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().ShowContextualPopup("Reload");
            GetComponent<PlaySoundFromAnimationBehaviour>().PlayWithClip(reloadClip);
        }

		private void Update()
        {
            if (reloading == true)
            {
                // The reload ends only when the animator's first layer is in the end_reload state.
                // Until then, TryToShoot refuses.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("end_reload"))
                {
                    EndReloading();
                }
            }

            // lastTimeScale starts at 0, so the first Update always sets the speed. Dividing by
            // timeScale keeps the animations at real-time pace: a configured speed of 1 at a
            // timeScale of 0.5 becomes 2.
            if (lastTimeScale != Time.timeScale)
            {
                lastTimeScale = Time.timeScale;
                animator.speed = GlobalConfigurationBehaviour.get.weaponAnimatorSpeed / Time.timeScale;
            }
        }

        public void IncrementAmmo()
        {
            currentAmmo ++;
            UpdateAmmoUI();
        }

        private void EndReloading()
        {
            animator.SetInteger("Reload", -1);
            reloading = false;
        }

        private void UpdateAmmoUI()
        {
            GameUI.States.StateMachine.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().SetAmmo(currentAmmo);
        }
    }
}
