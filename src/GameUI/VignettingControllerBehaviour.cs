/*
 * Keeps every vignette image at one shared colour, so colour and opacity can be changed
 * separately. Awake sets the opacity to 0.6.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
	public class VignettingControllerBehaviour : MonoBehaviourSingleton<VignettingControllerBehaviour>
	{
		public const float OPACITY_NORMAL = 0.6f;

		public Image[] vignetteImages;

		private void Awake()
		{
			SetOpacity(OPACITY_NORMAL);
		}

		public void SetColor(Color color)
		{
			// Alpha is taken from the first image, so the array needs at least one entry.
			// SetOpacity likewise keeps the first image's RGB.
			var newVignetteColor = new Color(color.r, color.g, color.b, vignetteImages[0].color.a);

			foreach(var vignetteImage in vignetteImages)
			{
				vignetteImage.color = newVignetteColor;
			}
		}

		public void SetOpacity(float value)
		{
			var newVignetteColor = new Color(vignetteImages[0].color.r, vignetteImages[0].color.g, vignetteImages[0].color.b, value);
			
			foreach(var vignetteImage in vignetteImages)
			{
				vignetteImage.color = newVignetteColor;
			}
		}
	}
}
