/*
 * Sets the main texture to a new random offset, equal on both axes, on every physics step.
 */
using UnityEngine;

namespace Gameplay
{
    public class RandomMaterialOffsetBehaviour : MonoBehaviour
    {
        private Material material;

        private void Awake()
        {
            // Renderer.material returns this renderer's own copy, so other objects that share the
            // material are not affected.
            material = GetComponent<Renderer>().material;
        }

        private void FixedUpdate()
        {
            material.SetTextureOffset("_MainTex", Vector2.one * (Random.value * 999));
        }
    }
}
