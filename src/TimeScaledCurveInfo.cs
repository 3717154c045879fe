using System;
using UnityEngine;

/// <summary>
/// A spawning-rate curve over normalised time and how long one pass over it lasts.
/// </summary>
[Serializable]
public class TimeScaledCurveInfo {
	public AnimationCurve curve;
	public float nextDuration;
}
