/*
 * Maps elapsed time and a duration to an easing value through a table of curve functions that the
 * static constructor fills once. Each non-CONST curve runs from 0 to 1 as current goes from 0 to
 * length.
 */
using System.Collections.Generic;
using UnityEngine;

// Class for providing different movement depending on time
/*
T: animation duration when movement should be complete.
*/
public static class Easing
{
	public enum EasingType {
		CONST, //always T seconds mode
		LINEAR,
		EASE_IN,
		EASE_OUT,
		EASE_IN_OUT,
		EASE_IN_EXPO,
		EASE_OUT_EXPO
	};

	//delegate for component functions
	private delegate float EaseFunction(float current, float length);
	private static Dictionary<EasingType, EaseFunction> easeFunctions;

	/// <summary>
	/// Add throws on a duplicate key, so each type may be registered only once.
	/// </summary>
	static Easing() {
		easeFunctions = new Dictionary<EasingType, EaseFunction>();
		easeFunctions.Add(EasingType.CONST,				new EaseFunction(easeConst));
		easeFunctions.Add(EasingType.LINEAR,            new EaseFunction(easeLinear));
		easeFunctions.Add(EasingType.EASE_IN,		    new EaseFunction(easeIn));
		easeFunctions.Add(EasingType.EASE_OUT,		    new EaseFunction(easeOut));
		easeFunctions.Add(EasingType.EASE_IN_OUT,		new EaseFunction(easeInOut));
		easeFunctions.Add(EasingType.EASE_IN_EXPO,		new EaseFunction(easeInExpo));
		easeFunctions.Add(EasingType.EASE_OUT_EXPO,		new EaseFunction(easeOutExpo));
	}

	//dictionary call
	public static float ease(EasingType type, float current, float length) {
		EaseFunction function;
		if(easeFunctions.TryGetValue(type, out function)) {
			return function(current, length);
		} else {
			// An unregistered type falls back to returning length, the same result as CONST.
			return length;
		}
	}
	
	private static float easeConst(float current, float length) {
		return length;
	}
	
	private static float easeLinear(float current, float length) {
		return current / length;
	}
	
	private static float easeIn(float current, float length) {
		float t = current / length;
		return t * t * t;
	}
	
	private static float easeOut(float current, float length) {
		// Shifting into [-1, 0] turns the cubic into a fast start. For example, current 1 and
		// length 2 give t = -0.5 and a result of 0.875.
		float t = (current / length) - 1;
		return t * t * t + 1;
	}
	
	private static float easeInOut(float current, float length) {
		// Doubles the progress so that each half of the duration uses its own cubic. For example,
		// current 3 and length 4 give t = 1.5, then -0.5, then 0.9375.
		float t = 2 * (current / length);
		if(t < 1) {
			return 0.5f * (t * t * t);
		} else {
			t -= 2;
			return 0.5f * (t * t * t + 2);
		}
	}
	
	private static float easeInExpo(float current, float length) {
		float t = current / length;
		// Starts at 2^-10, not 0, and reaches exactly 1 when current equals length.
		return Mathf.Pow(2, 10 * (t - 1));
	}
	
	private static float easeOutExpo(float current, float length) {
		float t = current / length;
		// Ends at 1 - 2^-10, not exactly 1, when current equals length.
		return -Mathf.Pow(2, -10 * t) + 1;
	}
}
