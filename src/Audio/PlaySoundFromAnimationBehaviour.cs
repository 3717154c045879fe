using UnityEngine;

namespace Audio {
	/// <summary>
	/// Plays its sound config through the sounds manager; the methods can be called from animation
	/// events.
	/// </summary>
	public class PlaySoundFromAnimationBehaviour : MonoBehaviour {
		public SoundConfig soundConfig = new SoundConfig();

		public void Play() {
			PlayWithClip(soundConfig.clip);
		}

		public void PlayWithRandomClip() {
			if(soundConfig.randomClips == null || soundConfig.randomClips.Length == 0) {
				Play();
			} else {
				PlayWithClip(soundConfig.randomClips[Random.Range(0, soundConfig.randomClips.Length)]);
			}
		}

		public void PlayWithClip(AudioClip clip) {
			SoundsManagerBehaviour.get.PlaySound(soundConfig, clip);
		}
	}
}
