/*
 * Keeps a static registry of every Animator that carries this component, so all of them can be
 * frozen and resumed together. PauseAll disables each enabled one and remembers it, and UnpauseAll
 * re-enables only those it remembered. Animators that were already disabled therefore stay off,
 * and a second PauseAll adds no duplicates. Animators join in Awake and leave in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay
{
    [RequireComponent(typeof(Animator))]
    public class PausableAnimatorBehaviour : MonoBehaviour
    {
        private Animator animator;
        private static List<Animator> pausables = new List<Animator>();
        private static List<Animator> paused = new List<Animator>();

        public static void PauseAll()
        {
            foreach (var animator in pausables)
            {
                if (animator.enabled)
                {
                    animator.enabled = false;
                    paused.Add(animator);
                }
            }
        }

        public static void UnpauseAll()
        {
            foreach (var animator in paused)
            {
                animator.enabled = true;
            }
            paused.Clear();
        }

        void Awake()
        {
            animator = GetComponent<Animator>();
            pausables.Add(animator);
        }

        void OnDestroy()
        {
            pausables.Remove(animator);
            paused.Remove(animator);
        }
    }
}
