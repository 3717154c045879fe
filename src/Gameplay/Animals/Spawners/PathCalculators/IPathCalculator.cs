using UnityEngine;

namespace Gameplay.Animals.Spawners.PathCalculators {
	/// <summary>
	/// A path walked by distance from its start; distance is its whole length.
	/// </summary>
	public interface IPathCalculator {
		float distance { get; }

		Vector3 GetPositionByDistance(float distance);
	}
}
