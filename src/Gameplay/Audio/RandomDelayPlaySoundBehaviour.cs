/*
 * Plays a sound again and again at random intervals between delayFrom and delayTo, timed from
 * Awake. When a box is set, it first moves itself to a random point inside the box and updates the
 * stereo pan. It then plays either the set clip or a random one.
 */
using Audio;
using UnityEngine;

namespace Gameplay.Audio {
	public class RandomDelayPlaySoundBehaviour : PlaySoundFromAnimationBehaviour {
		public bool randomClip = false;
		public BoxCollider randomPositionFromBox = null;

		public float delayFrom = 1f;
		public float delayTo = 5f;

		private float currentDelay;
		private float lastPlaytime;

		private void Awake() {
			PlanNextPlaytime();
		}

		protected virtual void FixedUpdate() {
			if (Time.time > lastPlaytime + currentDelay) {
				TeleportIfNeeded();

				PlaySetOrRandomClip();

				PlanNextPlaytime();
			}
		}

		void PlanNextPlaytime() {
			lastPlaytime = Time.time;
			RecalculateCurrentDelay();
		}

		protected void RecalculateCurrentDelay() {
			// Float Random.Range includes both bounds, so equal bounds give a fixed delay.
			currentDelay = UnityEngine.Random.Range(delayFrom, delayTo);
		}

		void TeleportIfNeeded() {
			if (randomPositionFromBox != null) {
				transform.position = RandomPositionFromBoxCollider(randomPositionFromBox);

				soundConfig.CalculatePanStereoFromPosition(transform.position);
			}
		}

		/// <summary>
		/// Box center and size are in the box's local space, so the point is sampled locally and
		/// then converted with the box's transform.
		/// </summary>
		Vector3 RandomPositionFromBoxCollider(BoxCollider box) {
			Vector3 randomLocalPosition = box.center + new Vector3(
				UnityEngine.Random.Range(-box.size.x / 2, box.size.x / 2),
				UnityEngine.Random.Range(-box.size.y / 2, box.size.y / 2),
				UnityEngine.Random.Range(-box.size.z / 2, box.size.z / 2)
			);
			
			return box.transform.TransformPoint(randomLocalPosition);
		}

		void PlaySetOrRandomClip() {
			if (randomClip) {
				PlayWithRandomClip();
			} else {
				Play();
			}
		}
	}
}
