/*
 * Sets the outline colour and width shader properties on this object's renderer material.
 */
using UnityEngine;

namespace Gameplay.Animals
{
public class OutlineMaterialControllerBehaviour : MonoBehaviour
{
	public void SetOutline(Color color, float width)
	{
		var renderer = GetComponent<Renderer>();

		renderer.material.SetColor("_OutlineColor", color);
		renderer.material.SetFloat("_Outline", width);
	}
}
}
