/*
 * Eases this transform's rotation toward a target set by StartRotation over rotationDuration
 * seconds. It works in local or world space, depending on localRotationCoordinates.
 */
using UnityEngine;

namespace Gameplay
{
    public class SimpleSlerpRotationBehaviour : MonoBehaviour
    {
        private Quaternion rotation
        {
            set
            {
                if (localRotationCoordinates)
                {
                    transform.localRotation = value;
                }else
                {
                    transform.rotation = value;
                }
            }
            get
            {
                if(localRotationCoordinates)
                {
                    return transform.localRotation;
                }else
                {
                    return transform.rotation;
                }
            }
        }

        public bool localRotationCoordinates = true;
        public float rotationDuration = 1;
        private Quaternion targetRotation, lastTargetRotation;
        private float rotationStartTime;

        private void Awake()
        {
            // Starting with both targets equal to the current rotation keeps FixedUpdate idle
            // until the first StartRotation.
            targetRotation = lastTargetRotation = rotation;
        }

        private void FixedUpdate()
        {
            // Stops updating once the rotation equals the target under Quaternion's inequality.
            // Progress is elapsed time divided by duration: with a duration of 1, the eased value
            // of 0.25 is used 0.25 s after the start.
            if (rotation != targetRotation)
            {
                float t = Easing.ease(Easing.EasingType.EASE_OUT, (Time.time - rotationStartTime) / rotationDuration, 1.0f);
                rotation = Quaternion.Slerp(lastTargetRotation, targetRotation, t);
            }
        }

        public void StartRotation(Quaternion target)
        {
            // Starts from the current rotation, so a call made during a rotation continues from
            // wherever the transform is instead of jumping.
            lastTargetRotation = rotation;
            targetRotation = target;
            rotationStartTime = Time.time;
        }
    }
}
