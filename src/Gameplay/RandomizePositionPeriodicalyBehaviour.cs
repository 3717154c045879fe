/*
 * Teleports the object to a random point inside a box collider's volume at random intervals: once
 * in Awake, then whenever the scheduled time passes.
 */
using UnityEngine;

namespace Gameplay
{
    public class RandomizePositionPeriodicalyBehaviour : MonoBehaviour
    {
        public BoxCollider randomPositionBox;

        public float delayFrom = 1;
        public float delayTo = 5;

        private float nextTeleportTime;

        private void Awake()
        {
            Teleport();
        }

        private void FixedUpdate()
        {
            if (Time.time > nextTeleportTime)
            {
                Teleport();
            }
        }

        private void Teleport()
        {
            // The next time is scheduled even when there is no box, so a missing box simply leaves
            // the object where it is.
            nextTeleportTime = Time.time + Random.Range(delayFrom, delayTo);
            if (randomPositionBox != null)
            {
                transform.position = RandomPositionFromBoxCollider(randomPositionBox);
            }
        }

        private Vector3 RandomPositionFromBoxCollider(BoxCollider box)
        {
            // Picks a point in the box's local space around its center, then TransformPoint
            // applies the collider object's position, rotation and scale. For example, a size of
            // (2,0,4) gives x in -1..1, y equal to 0 and z in -2..2 before the transform.
            Vector3 localVector = box.center + new Vector3(
                Random.Range(-box.size.x / 2, box.size.x / 2),
                Random.Range(-box.size.y / 2, box.size.y / 2),
                Random.Range(-box.size.z / 2, box.size.z / 2));
            return box.transform.TransformPoint(localVector);
        }
    }
}
