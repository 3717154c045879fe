/*
 * A path of chained cubic Bezier segments, one between each pair of consecutive points, evaluated
 * by segment parameter or by travelled distance. On Start it copies point positions and tangents
 * into each segment's curve. It then approximates each segment's length from INTERNAL_PARTS chord
 * samples. GetPositionByDistance walks those stored lengths to find the segment and step, then
 * interpolates inside the step. Results are returned in world space through this transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay.Animals.Spawners.PathCalculators {
	public class BezierPathCalculator : MonoBehaviour, IPathCalculator {
		/// <summary>
		/// The default is two points one unit apart along local x, giving one segment to evaluate.
		/// </summary>
		[HideInInspector]
		public List<PathPoint> pathPoints = new List<PathPoint>(new PathPoint[] {
			new PathPoint() {
				position = Vector3.zero,
				tangentPosition = Vector3.right
			},
			new PathPoint() {
				position = Vector3.right,
				tangentPosition = 2 * Vector3.right
			}
		});

		public float distance { get { return distanceSum; } }
		private float distanceSum;

		public const int INTERNAL_PARTS = 10;
		public const float INTERNAL_PARTS_FLOAT = 10;
		public const float INTERNAL_PARTS_INVERTED = 0.1f;

		private void Start() {
			PrecalculatePathPointsDistances();
		}

		/// <summary>
		/// Curves are rebuilt first so the length samples reflect the current point positions and
		/// tangents.
		/// </summary>
		private void PrecalculatePathPointsDistances() {
			RecalculateCurves();

			float totalDistance = 0;

			for (int i = 0; i < pathPoints.Count - 1; i++) {
				PathPoint point = pathPoints[i];
				// Cached arrays are replaced when missing or sized for a different step count.
				if (point.curveToNextPointInternalDistances == null || point.curveToNextPointInternalDistances.Length != INTERNAL_PARTS) {
					point.curveToNextPointInternalDistances = new float[INTERNAL_PARTS];
				}

				for (int j = 0; j < INTERNAL_PARTS; j++) {
					// Chord between t = j/10 and j/10 + 0.1; for example, j = 3 samples t = 0.3
					// and t = 0.4. The chords sum to slightly less than the true arc length.
					point.curveToNextPointInternalDistances[j] = (point.curveToNextPoint.GetPointAtTime(j / INTERNAL_PARTS_FLOAT + INTERNAL_PARTS_INVERTED) - point.curveToNextPoint.GetPointAtTime(j / INTERNAL_PARTS_FLOAT)).magnitude;
					float distance = point.curveToNextPointInternalDistances[j];
					point.curveToNextPointDistance += distance;
					totalDistance += distance;
				}
			}

			distanceSum = totalDistance;
		}

		public void RecalculateCurves() {
			for (int i = 0; i < pathPoints.Count - 1; i++) {
				PathPoint currentPoint = pathPoints[i];
				PathPoint nextPoint = pathPoints[i + 1];

				currentPoint.curveToNextPoint.startPosition = currentPoint.position;
				currentPoint.curveToNextPoint.startTangent = currentPoint.tangentPosition;
				currentPoint.curveToNextPoint.endPosition = nextPoint.position;
				currentPoint.curveToNextPoint.endTangent = -nextPoint.tangentPosition;
			}
		}

		/// <summary>
		/// The integer part of t picks the segment and the fraction is the time within it. With 3
		/// points, t = 1.25 is a quarter of the way along the second segment; values outside 0 to
		/// Count-1 clamp to the ends.
		/// </summary>
		public Vector3 GetPositionByT(float t) {
			Vector3 localPosition = Vector3.zero;

			// The last segment at time 1 is the path's final point.
			if (t >= pathPoints.Count - 1) {
				localPosition = pathPoints[pathPoints.Count - 2].curveToNextPoint.GetPointAtTime(1);
			} else if (t <= 0f) {
				localPosition = pathPoints[0].curveToNextPoint.GetPointAtTime(0);
			} else {
				int index = Mathf.FloorToInt(t);
				localPosition = pathPoints[index].curveToNextPoint.GetPointAtTime(t - index);
			}

			return transform.TransformPoint(localPosition);
		}

		public Vector3 GetPositionByDistance(float distance) {
			Vector3 localPosition = Vector3.zero;

			if (distance <= 0f) {
				localPosition = pathPoints[0].curveToNextPoint.GetPointAtTime(0);
			} else {
				int i;
				// Subtracts whole segment lengths until distance is no longer positive. The loop
				// leaves i one past the segment that contains the target.
				for (i = 0; distance > 0f && i < pathPoints.Count - 1; i++) {
					distance -= pathPoints[i].curveToNextPointDistance;
				}

				if (distance > 0f) {
					// Past the total length this returns the last point.
					return transform.TransformPoint(pathPoints[pathPoints.Count - 2].curveToNextPoint.GetPointAtTime(1));
				}

				// Steps back to the containing segment and restores the remaining distance inside
				// it.
				i--;
				distance += pathPoints[i].curveToNextPointDistance;

				int j = 0;

				// The same walk over that segment's sampled steps finds the step that holds the
				// remainder.
				for (; distance > 0f; j++) {
					distance -= pathPoints[i].curveToNextPointInternalDistances[j];
				}

				j--;
				distance += pathPoints[i].curveToNextPointInternalDistances[j];

				// Linear interpolation inside the step. Example: 0.3 left in a step of length 0.6
				// at j = 4 gives 0.5/10 + 4/10 = 0.45 as the segment time.
				float tToGo = distance / pathPoints[i].curveToNextPointInternalDistances[j] / INTERNAL_PARTS_FLOAT;

				tToGo += j / INTERNAL_PARTS_FLOAT;

				localPosition = pathPoints[i].curveToNextPoint.GetPointAtTime(tToGo);
			}

			return transform.TransformPoint(localPosition);
		}

		/// <summary>
		/// Position and tangentPosition are the editable inputs. The hidden fields are derived
		/// caches filled by RecalculateCurves and PrecalculatePathPointsDistances.
		/// </summary>
		[Serializable]
		public class PathPoint {
			public Vector3 position;
			public Vector3 tangentPosition;
			[HideInInspector]
			public float curveToNextPointDistance;
			[HideInInspector]
			public BezierCurve curveToNextPoint = new BezierCurve();
			[HideInInspector]
			public float[] curveToNextPointInternalDistances = new float[BezierPathCalculator.INTERNAL_PARTS];
		}
	}
}
