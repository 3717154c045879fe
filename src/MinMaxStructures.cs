using System;
using UnityEngine;

/**
 * Structure to represent minimum and maximum values of any kind.
 * <li>
 * Alternative is Vector2, but we can only have Vector2 (float, float) and Vector2i (int, int).
 */
public struct MinMax {
	public float Min, Max;
	
	public float Random() {
		// The float overload includes both Min and Max.
		return UnityEngine.Random.Range(Min, Max);
	}
	
	// Extends Min/Max so that specified value is included withing the range.
	public void Include(float value) {
		// The else-if assumes Min <= Max. A default MinMax is [0,0], so the range always covers 0;
		// IncludeOptional starts from the first value instead.
		if(value < Min) {
			Min = value;
		} else if(value > Max) {
			Max = value;
		}
	}

	public float Length() {
		return Max - Min;
	}	
	
	// Calculates segment index for given point inside range.
	public int segment(int segmentCount, float value)
	{
		// Min=0, Max=10, 4 segments: 6 gives 2.4, so segment 2. 10 gives 4, clamped to 3.
		return Mathf.Clamp((int)((value-Min)/((Max-Min)/segmentCount)), 0, segmentCount-1);
	}
	
	// How far current point is from the nearest segment border. Always in [0; (Max-Min)/segmentCount/2].
	public float segmentBorderDistance(int segmentCount, float value)
	{
		float dSize = (Max - Min) / segmentCount;	// length of single segment
		int current = (int)((value - Min) / dSize);	// current segment (no movement)
		float cValue = value - Min - (current * dSize);	// how much point advanced in current segment

		// calc distance in whatever direction it is closer
		if ( cValue > dSize / 2.0f )				// true means current point is closer to next point
			cValue = dSize - cValue;				// distance to the next border
	
		return cValue;
	}
	public void segmentAndNeighbor(int segmentCount, float value, out int current, out int? neighbor)
	{
		float dSize = (Max - Min) / segmentCount;			// length of single segment
		// Below Min, (int) truncates toward zero, so -0.4 gives segment 0 with no neighbor.
		float position = (value - Min) / dSize;				// current 'position' inside range with precision of '1 segment in range'
		current = (int)position;							// current segment (where value resides in)
		position -= current;								// reset 'position' for [0; 1] range inside of the segment
		
		current = Mathf.Clamp(current, 0, segmentCount-1);	// because Max values will fall out of range (Max: pos=1, curr+=1)
		
		// With 6 in [0,10] over 4 segments: position 2.4, fraction 0.4, so the neighbor is 1.
		if(position < 0.5f) {								// nearby lies the previous segment
			if(current > 0) {								// not the first one: take previous
				neighbor = current-1;
			} else {										// first one: nothing to add
				neighbor = null;
			}
		} else {											// nearby lies the next segment
			if(current < segmentCount-1) {					// not the last one: take next
				neighbor = current+1;
			} else {										// last one: nothing to add
				neighbor = null;
			}
		}
	}

	public override string ToString () {
		return string.Format ("MinMax[{0},{1}]", Min, Max);
	}

    public float Average { get { return (Min + Max) / 2.0f; } }

	/// <summary>
	/// null means no values yet, so the first value becomes both bounds.
	/// </summary>
	public static void IncludeOptional(ref MinMax? range, float value) {
		if(range.HasValue) {
			MinMax _range = range.Value;
			_range.Include(value);
			range = _range;
		} else {
			range = new MinMax { Min = value, Max = value };
		}
	}

	// Returns linearly interpolated value between range [Min; Max] according to parameter t.
	public float Lerp(float t) {
		return Mathf.Lerp(Min, Max, t);
	}
	
	public bool contains(float t) {
		return Min <= t && t <= Max;
	}
	
	/// <summary>
	/// Returns the signed value. Min=-3, Max=2 gives 2 here and -3 below. On equal magnitudes
	/// absMin returns Max and absMax returns Min.
	/// </summary>
	public float absMin { get { return Mathf.Abs(Min) < Mathf.Abs(Max) ? Min : Max; } }
	public float absMax { get { return Mathf.Abs(Min) >= Mathf.Abs(Max) ? Min : Max; } }

};

/**
 * floats can't be used, especially in tutorial requirements, as exact float values are not achievable.
 */
public struct MinMaxUInt {
	public uint Min, Max;
	
	public uint Random() {
		// The int overload excludes its maximum, hence +1 to include Max. Both bounds must fit in
		// int, and Max must be below int.MaxValue.
		return (uint)UnityEngine.Random.Range((int)Min, (int)Max+1);
	}

	public override string ToString () {
		return string.Format ("MinMaxUInt[{0},{1}]", Min, Max);
	}
	
	public bool contains(uint t) {
		return Min <= t && t <= Max;
	}
}

public struct MinMaxOptional {
	public const float REQUIREMENT_EPSILON = 0.0001f;
	
	// at least one of them has to have value (not null), otherwise its invalid.
    public float? Min, Max;

	// also returns true if value misses the threshold by no more than REQUIREMENT_EPSILON - easier to comply that way
	public bool containsRequirement(float val) {
		// A null bound is unbounded. With Min=5, 4.99995 still passes, while 4.999 fails.
		if(Min.HasValue && Min.Value > val && Mathf.Abs(Min.Value-val) > REQUIREMENT_EPSILON) {
			return false;
		}

		if(Max.HasValue && Max.Value < val && Mathf.Abs(Max.Value-val) > REQUIREMENT_EPSILON) {
			return false;
		}
		
		return true;
	}
	
	/**
	 * Return a value which can be used in UI text for display.
	 */
	public float getFirst() {
		if(this.Min.HasValue && this.Max.HasValue) {
			Debug.LogWarning("MinMaxOptional has both Min and Max non-null, this is invalid for weapon requirement.");
		} else if(!this.Min.HasValue && !this.Max.HasValue) {
			Debug.LogWarning("MinMaxOptional has both Min and Max null, this is impossible for weapon requirement that failed.");
		}
		
		// Min wins when both are set; 0 when neither is.
		if(this.Min.HasValue) {
			return this.Min.Value;
		} else if(this.Max.HasValue) {
			return this.Max.Value;
		} else {
			return 0;
		}
	}
	
	public override string ToString () {
		return string.Format ("MinMaxOptional[{0},{1}]", Min, Max);
	}

	public MinMaxUIntOptional round() {
		MinMaxUIntOptional result = default(MinMaxUIntOptional);
		// RoundToInt rounds .5 to even (2.5 gives 2, 3.5 gives 4). Values must be non-negative for
		// the uint cast.
		result.Min = this.Min.HasValue ? (uint?) Mathf.RoundToInt(this.Min.Value) : null;
		result.Max = this.Max.HasValue ? (uint?) Mathf.RoundToInt(this.Max.Value) : null;
		return result;
	}
};

public struct MinMaxUIntOptional {
	public uint? Min, Max;

	public override string ToString () {
		return string.Format ("MinMaxUIntOptional[{0},{1}]", Min, Max);
	}
}
