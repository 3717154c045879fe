using System;
using UnityEngine;

namespace Audio {
	/// <summary>
	/// A sound to play: its clip (or clips to pick at random) and volume, with the distance fade and
	/// stereo pan last calculated for it.
	/// </summary>
	[Serializable]
	public class SoundConfig {
		public AudioClip clip;
		public AudioClip[] randomClips;

		[Range(0, 1)]
		public float volume = 1;

		public float volumeMultiplier { get; private set; } = 1;
		public float panStereo { get; private set; }

		/// <summary>
		/// Full volume at the camera, fading linearly to nothing at maxDistance.
		/// </summary>
		public void CalculateVolumeFromDistanceLinear(Vector3 position, float maxDistance) {
			float distance = Vector3.Distance(Camera.main.transform.position, position);
			volumeMultiplier = Mathf.Clamp01(1 - distance / maxDistance);
		}

		/// <summary>
		/// -1 fully left of the camera, 1 fully right.
		/// </summary>
		public void CalculatePanStereoFromPosition(Vector3 position) {
			panStereo = Camera.main.transform.InverseTransformPoint(position).normalized.x;
		}
	}
}
