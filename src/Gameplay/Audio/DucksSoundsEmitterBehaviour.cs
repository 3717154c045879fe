/*
 * Plays random-delay sounds only during the gameplay state. Whenever the count of animals on
 * screen changes, it re-derives the delay range from the plays-per-second curve.
 */
using UnityEngine;

namespace Gameplay.Audio {
	public class DucksSoundsEmitterBehaviour : RandomDelayPlaySoundBehaviour {
		public AnimationCurve playsPerSecondPerDuck = AnimationCurve.Linear(0f, 0f, 30f, 2);

		public float randomnessMultiplier = 1.35f;

		private uint lastAnimalsOnScreen = 0;

		protected override void FixedUpdate() {
			if (GameUI.States.StateMachine.get.CurrentStateIs<GameUI.States.GameplayStateBehaviour>()) {

				base.FixedUpdate();

				if (lastAnimalsOnScreen != SessionInfo.animalsOnScreen) {
					lastAnimalsOnScreen = SessionInfo.animalsOnScreen;

					// Example: the default curve rises linearly from 0 at 0 animals to 2 at 30, so
					// 15 animals give 1 play per second and a delay of 1 to 1.35 s.
					float playsPerSecond = playsPerSecondPerDuck.Evaluate(lastAnimalsOnScreen);
					if (playsPerSecond > 0) {
						delayFrom = 1 / playsPerSecond;
						delayTo = delayFrom * randomnessMultiplier;
					} else {
						// With a rate of 0 the delay becomes float.MaxValue, so no further sound
						// plays until the count changes.
						delayFrom = delayTo = float.MaxValue;
					}

					RecalculateCurrentDelay();
				}
			}
		}
	}
}
