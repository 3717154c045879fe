/*
 * Starts and times powerups, of which STAMPEDE is the only type. Starting a stampede triggers the
 * spawners' stampede, switches the player to the rifle, hides the ammo display, and shows the
 * overlay and a popup. Ending it switches back to the shotgun and restores the UI. Each active
 * powerup has an end time in Time.time, which FixedUpdate checks, and PlayerBehaviour.Die calls
 * EndAllPowerups.
 */
using UnityEngine;
using System.Collections.Generic;
using Gameplay.Player;

namespace Gameplay
{
    public class PowerupsManagerBehaviour : MonoBehaviourSingleton<PowerupsManagerBehaviour>
    {
        public enum PowerupType
        {
            STAMPEDE
        }

        /// <summary>
        /// Maps each active powerup to the Time.time at which it ends. A type appears at most once.
        /// </summary>
        private Dictionary<PowerupType, float> activePowerupsEndTimes = new Dictionary<PowerupType, float>();
        private List<PowerupType> endedPowerups = new List<PowerupType>();

        public void StartPowerup(PowerupType type)
        {
            switch (type)
            {
                case PowerupType.STAMPEDE:
                    Animals.Spawners.SpawnersControllerBehaviour.get.PlayStampedeFor(GlobalConfigurationBehaviour.get.powerupStampedeSpawnDuration);
                    // Starting a stampede while one is active resets its end time instead of
                    // stacking. For example, a duration of 10 started at 5 and again at 8 ends
                    // after 18. The spawn duration is a separate setting from this one.
                    SetEndTimeFor(type, GlobalConfigurationBehaviour.get.powerupStampedeDuration);
                    PlayerBehaviour.get.SwitchWeaponToAutomatic();

                    // The PlayerPrefs flag persists across sessions, so the first-time popup shows
                    // only until the flag is set. Later starts show the regular popup.
                    if (PlayerPrefs.GetInt("firstHerdModea", 0) == 0)
                    {
                        PlayerPrefs.SetInt("firstHerdModea", 1);
                        //show first_time message
                        GameUI.States.StateMachine.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().ShowContextualPopup("Herd Mode First Time");
                    }
                    else
                    {
                        //show message
                        GameUI.States.StateMachine.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().ShowContextualPopup("Herd Mode");
                    }

                GameUI.States.StateMachine.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().SetAmmoVisible(false);
                GameUI.States.StateMachine.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().ShowPowerupOverlay();
                    


                break;
                default: break;
            }
        }

        public void EndPowerup(PowerupType type)
        {
            switch (type)
            {
                case PowerupType.STAMPEDE:
                    PlayerBehaviour.get.SwitchWeaponToSingleShoot();
                GameUI.States.StateMachine.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().SetAmmoVisible(true);
                GameUI.States.StateMachine.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().HidePowerupOverlay();

                break;
                default: break;
            }
        }

        public void EndAllPowerups()
        {
            // Ends the effects and drops the end times, so FixedUpdate does not end them again.
            foreach (PowerupType type in activePowerupsEndTimes.Keys)
            {
                EndPowerup(type);
            }
            activePowerupsEndTimes.Clear();
        }

        private void SetEndTimeFor(PowerupType type, float duration)
        {
            if (activePowerupsEndTimes.ContainsKey(type))
            {
                // Overwrites the entry, because Add would throw on a key that already exists.
                activePowerupsEndTimes[type] = Time.time + duration;
            }
            else
            {
                activePowerupsEndTimes.Add(type, Time.time + duration);
            }
        }

        private void FixedUpdate()
        {
            foreach (var powerup in activePowerupsEndTimes)
            {
                // The check is strictly later than the end time, so a powerup ending at 15 ends on
                // the first FixedUpdate after 15.
                if (Time.time > powerup.Value)
                {
                    // Expired types are collected here and removed after the loop, because
                    // removing from a Dictionary while enumerating it throws.
                    endedPowerups.Add(powerup.Key);
                    EndPowerup(powerup.Key);
                }
            }
            foreach (PowerupType ending in endedPowerups)
            {
                activePowerupsEndTimes.Remove(ending);
            }
            endedPowerups.Clear();
        }

        public Color GetPowerupColorForPowerup(PowerupType type)
        {
            // Every type yields the stampede outline color, either through this case or through
            // the fallback below.
            switch (type)
            {
                case PowerupType.STAMPEDE:
                {
                    return GlobalConfigurationBehaviour.get.powerupStampedeOutlineColor;
                }
            }

            return GlobalConfigurationBehaviour.get.powerupStampedeOutlineColor;
        }
    }
}
