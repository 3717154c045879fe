using System;
using UnityEngine;

namespace Common.RotationEffects {
	/**
	 * Implicit rotation effects. Used by RotationEffectsController.
	 * 
	 * Rotation effects are analog of animations only without animate-able property itself and
	 * that's mainly due to fact that rotation modifiers are stackable.
	 * 
	 * For more details, check RotationEffectModifier (the core of rotation system).
	 */

	/**
	 * Base class for rotation effects. Defines override mode, timeScaleIndependent flag and
	 * intensity property. Concrete implementation goes along the lines.
	 */
	[Serializable]
	public abstract class RotationEffect {
		/// <summary>
		/// RELATIVE effects stack on the current rotation; ABSOLUTE effects blend toward their own
		/// rotation by intensity.
		/// </summary>
		public enum OverrideMode {
			ABSOLUTE,
			RELATIVE
		}

		/**
		 * Whether this effect is independent from time scale. Do not set manually, as you'll be overwritten
		 * by the controller.
		 */
		[HideInInspector]
		public bool timeScaleIndependent = false;
		
		/**
		 * Sets whether this effect is relative or absolute. Do not change during gameplay.
		 */
        public abstract OverrideMode mode {
			get;
		}
		
		/**
		 * Current rotation as quaternion. Assume that all intensity-related work is required
		 * in value itself.
		 */
		public abstract Quaternion GetCurrentRotation();
		
		/**
		 * In absolute modifiers intensity=1 can competely replace rotation. In relative modifiers it's just a 'power factor'.
		 */
		[Range(0, 1)]
		[Tooltip("In absolute modifiers intensity=1 can competely replace rotation. In relative modifiers it's just a 'power factor'.")]
		public float intensity = 1.0f;
		
        /// <summary>
        /// StartShake and GetCurrentRotation must use the same clock. Toggling timeScaleIndependent
        /// between them mixes game time with real time in the elapsed value.
        /// </summary>
        protected float currentTime {
			get {
				if (this.timeScaleIndependent) {
					return Time.realtimeSinceStartup;
				} else {
					return Time.time;
				}
			}
		}
	}

	/**
	 * Shake effect.
	 * 
	 * Algorythms used: (1) SLERP, (2) Unity Random.
	 */
	[Serializable]
	public class ShakeRotationModifier : RotationEffect {
		/// <summary>
		/// Defaults to 0, the same origin as both clocks.
		/// </summary>
		private float startTime;
		
		[Range(0, 3)]
		public float shakeDuration = 0.5f;
		
		public void StartShake() {
			this.startTime = currentTime;
		}

        public override RotationEffect.OverrideMode mode {
			get {
				return OverrideMode.RELATIVE;
			}
		}

        /// <summary>
        /// Each call slerps toward a new random rotation, so the jitter is random per frame and its
        /// weight falls linearly. With a 0.5 s duration, 0.1 s after start the factor is 0.2 and
        /// the weight is 0.8.
        /// </summary>
        public override Quaternion GetCurrentRotation() {
			float currentFactor = this.CalculateCurrentFactor();
			
			// Factor 1 means the shake has run its full duration.
			if(currentFactor == 0) {
				return Quaternion.identity;
			} else if(currentFactor == 1) {
				return Quaternion.identity;
			} else {
				float shakeWeight = 1.0f - currentFactor;
				
				return Quaternion.Slerp(Quaternion.identity, UnityEngine.Random.rotation, shakeWeight);
			}
		}
		
		private float CalculateCurrentFactor() {
			// A zero duration yields factor 1, so the shake never shows.
			if (this.shakeDuration == 0.0f) {
				return 1.0f;
			} else {
				return Mathf.Clamp((currentTime - startTime) / shakeDuration, 0, 1);
			}
		}
	}

	/**
	 * Const rotation.
	 * 
	 * Const rotation 'is' either on or off, along the lines of shake rotation. The only difference is
	 * the relevant field's name.
	 */
	[Serializable]
	public class ConstRotationModifier : RotationEffect {
		[Range(0, 359)]
		public float constAngle = 30.0f;
		
        public override RotationEffect.OverrideMode mode {
			get {
				return OverrideMode.ABSOLUTE;
			}
		}
		
		private Quaternion currentRotation = Quaternion.identity;
		
		public void Enable() {
			// Roll around the Z axis. constAngle is read only here, so later edits take effect on
			// the next Enable.
			this.currentRotation = Quaternion.AngleAxis(this.constAngle, Vector3.forward);
			// In absolute mode intensity 1 replaces the rotation entirely; Disable's 0 leaves it
			// untouched.
			this.intensity = 1.0f;
		}
		
		public void Disable() {
			this.currentRotation = Quaternion.identity;
			this.intensity = 0.0f;
		}
		
        public override Quaternion GetCurrentRotation() {
			return this.currentRotation;
		}
	}

	/**
	 * Moves from the last target to a new one over duration, on the effect's clock. Base of the
	 * slerp and lerp effects below.
	 */
	[Serializable]
	public abstract class InterpolatedRotationEffect : RotationEffect {
		public float duration = 1.0f;

		public RotationEffect.OverrideMode overrideMode;

		private Quaternion fromRotation = Quaternion.identity;
		private Quaternion lastTarget = Quaternion.identity;

		// Far in the past, so the effect has ended before any start.
		private float startTime = float.NegativeInfinity;

		public override RotationEffect.OverrideMode mode {
			get {
				return this.overrideMode;
			}
		}

		public bool HasEnded() {
			return currentTime - startTime >= duration;
		}

		protected void StartFromLastTargetTo(Quaternion target) {
			this.fromRotation = this.lastTarget;
			this.lastTarget = target;
			this.startTime = currentTime;
		}

		protected abstract Quaternion Interpolate(Quaternion from, Quaternion to, float t);

		public override Quaternion GetCurrentRotation() {
			float t = HasEnded() ? 1.0f : (currentTime - startTime) / duration;
			return Interpolate(this.fromRotation, this.lastTarget, t);
		}
	}

	[Serializable]
	public class SlerpRotationEffect : InterpolatedRotationEffect {
		public void StartSlerpFromLastTargetTo(Quaternion target) {
			StartFromLastTargetTo(target);
		}

		protected override Quaternion Interpolate(Quaternion from, Quaternion to, float t) {
			return Quaternion.Slerp(from, to, t);
		}
	}

	[Serializable]
	public class LerpRotationEffect : InterpolatedRotationEffect {
		public void StartLerpFromLastTargetTo(Quaternion target) {
			StartFromLastTargetTo(target);
		}

		protected override Quaternion Interpolate(Quaternion from, Quaternion to, float t) {
			return Quaternion.Lerp(from, to, t);
		}
	}
};
