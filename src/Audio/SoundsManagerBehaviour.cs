using UnityEngine;

namespace Audio {
	/// <summary>
	/// Plays sounds on the AudioSources of its own object.
	/// </summary>
	public class SoundsManagerBehaviour : MonoBehaviourSingleton<SoundsManagerBehaviour> {
		/// <summary>
		/// Plays on the first source that is free, or on the first one when all are busy.
		/// </summary>
		public void PlaySound(SoundConfig config, AudioClip clip = null) {
			AudioSource[] sources = GetComponents<AudioSource>();
			AudioSource source = sources[0];

			foreach(AudioSource iSource in sources) {
				if(!iSource.isPlaying) {
					source = iSource;
					break;
				}
			}

			source.clip = clip != null ? clip : config.clip;
			source.volume = config.volume * config.volumeMultiplier;
			source.panStereo = config.panStereo;
			source.Play();
		}
	}
}
