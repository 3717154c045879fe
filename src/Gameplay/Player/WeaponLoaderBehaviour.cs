/*
 * Loads weapons on demand and switches between them by name. Each weapon prefab is instantiated
 * once, cached by name and parented under this object. Switching hides the old instance, refills
 * the new one, and passes it to the WeaponAnimator on the same object. The new instance stays
 * hidden until FixedUpdate sees that the animator is not trying to show a weapon. Only then is it
 * activated and its shoot clip loaded into the shared AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay.Player
{
    [RequireComponent(typeof(WeaponAnimator))]
    public class WeaponLoaderBehaviour : MonoBehaviour
    {
        public List<GameObject> weaponPrefabs = new List<GameObject>();
        /// <summary>
        /// Cache of created instances keyed by the requested name, so switching back reuses the
        /// same object and its state.
        /// </summary>
        private Dictionary<string, WeaponBehaviour> instantiatedWeapons = new Dictionary<string, WeaponBehaviour>();

        public WeaponBehaviour currentWeaponBehaviour { get; private set; }
        public WeaponAnimator weaponAnimator { get; private set; }

        private AudioSource audioSource;

        private void Awake()
        {
            weaponAnimator = GetComponent<WeaponAnimator>();
            audioSource = GetComponent<AudioSource>();
        }

        public void SetWeaponWithName(string weaponName)
        {
            // A name that no prefab carries keeps the current weapon as it is.
            WeaponBehaviour weapon = GetWeapon(weaponName);
            if (weapon == null) return;

            if (currentWeaponBehaviour != null)
            {
                currentWeaponBehaviour.gameObject.SetActive(false);
            }

            currentWeaponBehaviour = weapon;
            // The weapon is kept inactive here and activated in FixedUpdate, which also loads its
            // shoot clip. Because of the reload that follows, every switch starts with full ammo,
            // even a switch to the weapon already held.
            currentWeaponBehaviour.gameObject.SetActive(false);

            currentWeaponBehaviour.FullInstantReload();
            waitForCurrentWeaponToBeShownAfterAnimationHasStarted = true;

            weaponAnimator.SetWeaponBehaviour(currentWeaponBehaviour);
            weaponAnimator.ChangeWeaponEffect();

        }

        private void FixedUpdate()
        {
            // Before the first switch this flag is false, so currentWeaponBehaviour, which is
            // still null then, is not touched.
            if (waitForCurrentWeaponToBeShownAfterAnimationHasStarted)
            {
                if (!weaponAnimator.AnimatorIsTryingToShowWeapon())
                {
                    currentWeaponBehaviour.gameObject.SetActive(true);
                    audioSource.clip = currentWeaponBehaviour.shootAudioClip;
                    waitForCurrentWeaponToBeShownAfterAnimationHasStarted = false;
                }
            }
        }

        private WeaponBehaviour GetWeapon(string name)
        {
            WeaponBehaviour weapon;
            if (!instantiatedWeapons.TryGetValue(name, out weapon))
            {
                GameObject prefab = null;
                // The loop does not stop at a match, so if several prefabs share a name, the last
                // one in the list is used. Every prefab in the list is expected to carry a
                // WeaponBehaviour, because its weaponName is read directly.
                foreach (var weaponPrefab in weaponPrefabs)
                {
                    if (weaponPrefab.GetComponent<WeaponBehaviour>().weaponName == name)
                    {
                        prefab = weaponPrefab;
                    }
                }

                if (prefab == null)
                {
                    Debug.LogWarning("Could not load weapon prefab with name: " + name);
                    return null;
                }

                weapon = InstantiateWeapon(prefab);
                // Only names that were found get cached. An unknown name logs a warning and is
                // searched for again on every later request.
                instantiatedWeapons.Add(name, weapon);
            }

            return weapon;
        }

        private WeaponBehaviour InstantiateWeapon(GameObject origin)
        {
            GameObject instance = Instantiate(origin);
            // Passing false keeps the prefab's local position, rotation and scale relative to this
            // object instead of its world placement.
            instance.transform.SetParent(transform, false);

            if (instance.GetComponent<WeaponBehaviour>() == null)
            {
                Debug.LogError("There's no weapon behaviour on choosen weapon!");
            }

            return instance.GetComponent<WeaponBehaviour>();
        }

        private bool waitForCurrentWeaponToBeShownAfterAnimationHasStarted;
    }
}
