/*
 * An animal that carries one randomly chosen powerup. On initialization it picks a PowerupType and
 * outlines itself in that powerup's color. When shot, it hides the outline and starts the powerup
 * before the base shot handling runs.
 */
using Gameplay.Animals.Spawners.PathCalculators;
using System;
using UnityEngine;

namespace Gameplay.Animals {
	public class PowerupAnimalBehaviour : AnimalBehaviour {
		public OutlineMaterialControllerBehaviour outlineController;

		private PowerupsManagerBehaviour.PowerupType powerupType;

		public override void Initialize(IPathCalculator path, bool revertPath = false) {
			base.Initialize(path, revertPath);

			// Integer Random.Range excludes its upper bound, so the index runs from 0 to count-1.
			// Casting that index back to the enum matches real values only when they run from zero
			// without gaps.
			powerupType = (PowerupsManagerBehaviour.PowerupType)UnityEngine.Random.Range(0, Enum.GetValues(typeof(PowerupsManagerBehaviour.PowerupType)).Length);

			Color color = PowerupsManagerBehaviour.get.GetPowerupColorForPowerup(powerupType);
			outlineController.SetOutline(color, GlobalConfigurationBehaviour.get.powerupOutlineWidth);
		}

		public override void GotShot(RaycastHit hitInfo, float powerMultiplier = 1) {
			Color color = PowerupsManagerBehaviour.get.GetPowerupColorForPowerup(powerupType);
			// A width of 0 leaves no visible outline on the shot animal.
			outlineController.SetOutline(color, 0);

			PowerupsManagerBehaviour.get.StartPowerup(powerupType);

			base.GotShot(hitInfo, powerMultiplier);
		}
	}
}
