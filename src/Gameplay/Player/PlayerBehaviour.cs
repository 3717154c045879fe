/*
 * Drives the player each frame. It reads touch input, aims the camera and weapon at a point on the
 * fake-wall layer, fires the current weapon according to its shoot type, and records kills in
 * SessionInfo and the gameplay UI. InitializeWithPositionAndRotationFrom resets the spawners,
 * weapon, kill display and particles for a new run. Die switches the UI to game over, ends
 * powerups and stops input handling. Input only acts while the current UI state is the gameplay
 * state, and the two Switch methods move between the rifle and the shotgun by name.
 */
using UnityEngine;
using Gameplay.Animals.Spawners;
using Gameplay.Animals;
using GameUI.States;

namespace Gameplay.Player
{
    public class PlayerBehaviour : MonoBehaviourSingleton<PlayerBehaviour>
    {
        public Vector3 angryAnimalsDestinationPosition { get { return angryAnimalsDestinationCollider.transform.position; } }
        public WeaponLoaderBehaviour weaponController;
        public BoxCollider angryAnimalsDestinationCollider;

        /// <summary>
        /// Returns the player status only
        /// </summary>
        public bool isAlive { get { return alive; } }

        /// <summary>
        /// Indicates if the player is alive
        /// </summary>
        private bool alive = true;

        /// <summary>
        /// Copies only the x and z of origin's position, so the player keeps its own height. The
        /// spawners are fully restarted before spawning resumes, and loading the shotgun also
        /// refills its ammo.
        /// </summary>
        public void InitializeWithPositionAndRotationFrom(Transform origin)
        {
            transform.position = new Vector3(origin.position.x, transform.position.y, origin.position.z);

            SpawnersControllerBehaviour.get.FullRestart();
            SpawnersControllerBehaviour.get.StartSpawning();

            weaponController.SetWeaponWithName("Shotgun");
            StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().SetDuckCount(0);
            ParticlesSpawnerBehaviour.get.ClearAll();

            alive = true;
        }

        public void Die()
        {
            StateMachine.get.ChangeStateTo("Game Over");
            PowerupsManagerBehaviour.get.EndAllPowerups();
            alive = false;
        }

        private void Update()
        {
            // Once Die has set alive to false, input is no longer read, so nothing is aimed or
            // fired on the game over screen.
            if (isAlive) UpdateInput();
        }

        private void UpdateInput()
        {
            GameInput.get.Update();

			// started and holding are read after GameInput.Update has refreshed them for this
			// frame. When neither is set, the shooting effect is stopped on every frame the player
			// is alive.
			if(GameInput.get.started || GameInput.get.holding)
			{
                if (!StateMachine.get.CurrentStateIs<GameplayStateBehaviour>())
                {
                    return;
                }

                if (!StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().CheckIfCanShootOver(GameInput.get.position))
                {
                    return;
                }

                // The aim test runs even when no shot is fired, so the camera follows the touch
                // point during a hold. It yields null when the ray misses the fake-wall layer, and
                // then no rotation is applied.
                var shootResult = ShootingController.WeaponRotationTest(transform.position, GameInput.get.position);
                if (shootResult != null)
                {
                    StartWarsCameraManager.get.RotateTowardsHitPoint(shootResult.fakeHitPoint);
                }

                // A shoot-and-reload weapon fires only on the frame the touch starts, and an
                // automatic weapon on every frame of a hold. TryToShoot then applies the ammo
                // count or the fire-rate delay.
                if ((weaponController.currentWeaponBehaviour.shootType == WeaponBehaviour.ShootType.SHOOT_AND_RELOAD && GameInput.get.started) ||
				    (weaponController.currentWeaponBehaviour.shootType == WeaponBehaviour.ShootType.AUTOMATIC_NO_RELOAD && GameInput.get.holding))
				{
                    if (weaponController.currentWeaponBehaviour.TryToShoot())
                    {
                        StartWarsCameraManager.get.ShotShake(weaponController.currentWeaponBehaviour.shootType);
                        weaponController.weaponAnimator.ShootEffect();
                        if (shootResult != null) weaponController.weaponAnimator.RotateTowards(shootResult.fakeHitPoint);

                        // The animal ray is cast separately from the aim ray. Only a hit that
                        // resolves to an AnimalBehaviour counts as a kill and bumps the count and
                        // the points text.
                        if (ShootingController.Shoot(transform.position, GameInput.get.position))
                        {
                            SessionInfo.animalsKilled++;
                            StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().SetDuckCount(SessionInfo.animalsKilled);
                            StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().BumpPointsText();
                        }
					}
                    else if (weaponController.currentWeaponBehaviour.shootType == WeaponBehaviour.ShootType.AUTOMATIC_NO_RELOAD && shootResult != null)
                    {
                        // An automatic weapon that is held between shots keeps turning toward the
                        // aim point even when the fire delay has blocked this shot.
                        weaponController.weaponAnimator.RotateTowards(shootResult.fakeHitPoint);
                    }
				}
			}

            else weaponController.weaponAnimator.StopShootEffect();
                
        }

        public void SwitchWeaponToAutomatic()
        {
            // Compares by weapon name. Only a real change to the rifle also clears the current
            // hold in GameInput.
            bool alreadyOnAutomatic = weaponController.currentWeaponBehaviour.weaponName == "Rifle";

            if (!alreadyOnAutomatic)
            {
                weaponController.SetWeaponWithName("Rifle");
				GameInput.get.ClearCurrentHold();
			}
        }
        
        public void SwitchWeaponToSingleShoot()
        {
            bool alreadyOnSingleShot = weaponController.currentWeaponBehaviour.weaponName == "Shotgun";
    
            if (!alreadyOnSingleShot)
            {
                weaponController.SetWeaponWithName("Shotgun");
            }
        }
    }
}
