/*
 * Each time the object is enabled, it sets stereo pan and linear-falloff volume from its position,
 * then plays its sound.
 */
using Audio;
using UnityEngine;

namespace Gameplay.Audio {
	public class PlaySoundOnEnableBehaviour : PlaySoundFromAnimationBehaviour {
		private void OnEnable() {
			soundConfig.CalculatePanStereoFromPosition(transform.position);
			soundConfig.CalculateVolumeFromDistanceLinear(transform.position, GlobalConfigurationBehaviour.get.animalDieSoundLinearMaxDistance);

			Play();
		}
	}
}
