using System;
using UnityEngine;

namespace Gameplay.Animals.Spawners.PathCalculators {
	/// <summary>
	/// Cubic Bezier curve; the tangents are offsets of the inner control points from their ends.
	/// </summary>
	[Serializable]
	public class BezierCurve {
		public Vector3 startPosition;
		public Vector3 startTangent;
		public Vector3 endPosition;
		public Vector3 endTangent;

		public Vector3 GetPointAtTime(float t) {
			float u = 1 - t;

			return u * u * u * startPosition
				+ 3 * u * u * t * (startPosition + startTangent)
				+ 3 * u * t * t * (endPosition + endTangent)
				+ t * t * t * endPosition;
		}
	}
}
