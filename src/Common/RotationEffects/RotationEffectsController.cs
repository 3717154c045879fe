using System.Collections.Generic;
using UnityEngine;

namespace Common.RotationEffects {
	/**
	 * Stacks rotation effects by slot, in ascending order, starting from identity.
	 */
	public class RotationEffectsController {
		private bool timeScaleIndependent;

		private SortedDictionary<int, RotationEffect> effects = new SortedDictionary<int, RotationEffect>();

		public RotationEffectsController(bool timeScaleIndependent) {
			this.timeScaleIndependent = timeScaleIndependent;
		}

		public void AddModifier(int slot, RotationEffect effect) {
			effect.timeScaleIndependent = this.timeScaleIndependent;
			effects[slot] = effect;
		}

		public Quaternion CalculateCurrentRotation() {
			Quaternion result = Quaternion.identity;

			foreach(RotationEffect effect in effects.Values) {
				if(effect.mode == RotationEffect.OverrideMode.RELATIVE) {
					// Stacks on what came before, scaled by intensity.
					result = result * Quaternion.Slerp(Quaternion.identity, effect.GetCurrentRotation(), effect.intensity);
				} else {
					// Blends what came before toward the effect's own rotation.
					result = Quaternion.Slerp(result, effect.GetCurrentRotation(), effect.intensity);
				}
			}

			return result;
		}
	}
};
