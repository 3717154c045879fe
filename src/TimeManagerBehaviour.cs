using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each frame sets Time.timeScale from the highest-priority running multiplier (1 when none), or
/// to 0 while the gameplay is paused. Durations are in real seconds.
/// </summary>
public class TimeManagerBehaviour : MonoBehaviourSingleton<TimeManagerBehaviour> {
	[Serializable]
	public class TimeScaleMultiplierInfo {
		public float timeScale = 0.25f;
		public float easeInDuration = 0.25f;
		public float holdDuration = 1;
		public float easeOutDuration = 0.5f;
		public int priority;

		// Real time at which AddTimeScaleMultiplier started it.
		private float startTime;

		private float elapsed {
			get { return Time.realtimeSinceStartup - startTime; }
		}

		public TimeScaleMultiplierInfo ShallowCopyWithBaseParameters() {
			return new TimeScaleMultiplierInfo {
				timeScale = timeScale,
				easeInDuration = easeInDuration,
				holdDuration = holdDuration,
				easeOutDuration = easeOutDuration,
				priority = priority
			};
		}

		/// <summary>
		/// Skips the rest of the ease-in and the hold; the ease-out goes on from the current scale.
		/// </summary>
		public void RewindToEaseOut() {
			if(elapsed < easeInDuration + holdDuration) {
				float easedIn = elapsed < easeInDuration ? elapsed / easeInDuration : 1;
				startTime = Time.realtimeSinceStartup - easeInDuration - holdDuration - easeOutDuration * (1 - easedIn);
			}
		}

		internal void Begin() {
			startTime = Time.realtimeSinceStartup;
		}

		internal bool HasEnded() {
			return elapsed >= easeInDuration + holdDuration + easeOutDuration;
		}

		internal float GetCurrentTimeScale() {
			if(elapsed < easeInDuration) {
				return Mathf.Lerp(1, timeScale, elapsed / easeInDuration);
			} else if(elapsed < easeInDuration + holdDuration) {
				return timeScale;
			} else {
				return Mathf.Lerp(timeScale, 1, (elapsed - easeInDuration - holdDuration) / easeOutDuration);
			}
		}
	}

	private List<TimeScaleMultiplierInfo> multipliers = new List<TimeScaleMultiplierInfo>();

	private bool isPaused;

	/// <summary>
	/// Set by the gameplay screen; takes effect at once.
	/// </summary>
	public bool paused {
		get { return isPaused; }
		set {
			isPaused = value;
			UpdateTimeScale();
		}
	}

	public void AddTimeScaleMultiplier(TimeScaleMultiplierInfo info) {
		info.Begin();
		multipliers.Add(info);
	}

	private void Update() {
		UpdateTimeScale();
	}

	private void UpdateTimeScale() {
		multipliers.RemoveAll(info => info.HasEnded());

		// On equal priority the latest one wins.
		TimeScaleMultiplierInfo top = null;
		foreach(var info in multipliers) {
			if(top == null || info.priority >= top.priority) {
				top = info;
			}
		}

		Time.timeScale = isPaused ? 0 : (top != null ? top.GetCurrentTimeScale() : 1);
	}
}
