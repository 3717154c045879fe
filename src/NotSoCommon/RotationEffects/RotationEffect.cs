/*
 * Defines rotation effects that each report a quaternion, an override mode and an intensity. The
 * shake effect is a random jitter that fades over its duration. The constant effect is a roll
 * about the forward axis, switched by Enable and Disable. Time comes from game time or real time,
 * chosen by timeScaleIndependent.
 */
using System;
using UnityEngine;

namespace NotSoCommon.RotationEffects {
	/**
	 * Base class for rotation effects. Defines override mode, timeScaleIndependent flag and
	 * intensity property.
	 */
	[Serializable]
	public abstract class RotationEffect {
		public enum OverrideMode {
			ABSOLUTE,
			RELATIVE
		}

		[HideInInspector]
		public bool timeScaleIndependent = false;

        public abstract OverrideMode mode {
			get;
		}

		public abstract Quaternion GetCurrentRotation();

		[Tooltip("In absolute modifiers intensity=1 can competely replace rotation. In relative modifiers it's just a 'power factor'.")]
		[Range(0, 1)]
		public float intensity = 1.0f;

        protected float currentTime {
			get {
				// Real time ignores Time.timeScale, so effects keep progressing while the game is
				// paused.
				return this.timeScaleIndependent ? Time.realtimeSinceStartup : Time.time;
			}
		}
	}

	/**
	 * Shake effect, relative to the current rotation.
	 */
	[Serializable]
	public class ShakeRotationModifier : RotationEffect {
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

        public override Quaternion GetCurrentRotation() {
			float factor = this.CalculateCurrentFactor();

			// A factor of 0 (start in the future) and a factor of 1 (shake finished) both give no
			// shake.
			if(factor == 0 || factor == 1) {
				return Quaternion.identity;
			}

			// A fresh random rotation is used on every call. At factor 0.25 it is weighted 0.75,
			// so the jitter fades as time passes.
			return Quaternion.Slerp(Quaternion.identity, UnityEngine.Random.rotation, 1.0f - factor);
		}

		private float CalculateCurrentFactor() {
			if (this.shakeDuration == 0.0f) {
				// A zero duration gives 1, which avoids dividing by zero and makes the shake
				// produce identity.
				return 1.0f;
			}
			return Mathf.Clamp((currentTime - startTime) / shakeDuration, 0, 1);
		}
	}

	/**
	 * Const rotation around the forward axis, switched on or off.
	 */
	[Serializable]
	public class ConstRotationModifier : RotationEffect {
		[Range(0, 359)]
		public float constAngle = 30.0f;

		private Quaternion currentRotation = Quaternion.identity;

        public override RotationEffect.OverrideMode mode {
			get {
				return OverrideMode.ABSOLUTE;
			}
		}

		public void Enable() {
			// Intensity is set together with the rotation, so a disabled effect contributes
			// nothing.
			this.currentRotation = Quaternion.AngleAxis(this.constAngle, Vector3.forward);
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
};
