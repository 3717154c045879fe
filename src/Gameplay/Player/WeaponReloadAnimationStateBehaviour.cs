/*
 * Runs on entry to an animator state: each entry adds one round to the WeaponBehaviour above the
 * animator and lowers the Reload counter by one, so a reload refills the ammo one step at a time.
 */
using UnityEngine;

namespace Gameplay.Player
{
    public class WeaponReloadAnimationStateBehaviour : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            WeaponBehaviour behaviour = animator.GetComponentInParent<WeaponBehaviour>();
            if (behaviour == null)
            {
                Debug.LogWarning("Where's the WeaponBehaviour in parents of WeaponReloadAnimationStateBehaviour?");
                return;
            }

            behaviour.IncrementAmmo();
            animator.SetInteger("Reload", animator.GetInteger("Reload") - 1);
        }
    }
}
