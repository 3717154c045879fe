/*
 * Singleton wrapper around the AudioSource on this object, with play and three preset volumes for
 * UI, pause and gameplay. Init must run before the other methods, since it fetches the source.
 */
using UnityEngine;

namespace Gameplay.Audio {
	public class MusicManagerBehaviour : MonoBehaviourSingleton<MusicManagerBehaviour> {
		private AudioSource musicSource;

		[Range(0, 1)]
		public float volumeUI = 0.5f;
		[Range(0, 1)]
		public float volumePause = 0.1f;
		[Range(0, 1)]
		public float volumeGameplay = 1f;

		public override void Init() {
			musicSource = GetComponent<AudioSource>();
		}

		public void Play() {
			musicSource.Play();
		}

		public void VolumeUI() {
			musicSource.volume = volumeUI;
		}

		public void VolumePause() {
			musicSource.volume = volumePause;
		}

		public void VolumeGameplay() {
			musicSource.volume = volumeGameplay;
		}
	}
}
