/*
 * Static raycast helpers that cast from Camera.main through a screen point. WeaponRotationTest
 * finds the point on the fake-wall layer that serves as the aim target, or null when the ray
 * misses. Shoot casts against the Animal layer and tells the animal it was hit.
 */
using UnityEngine;
using Gameplay.Animals;

namespace Gameplay.Player
{
    public static class ShootingController
    {
        private const float MAX_DISTANCE = 9999;

        public static bool Shoot(Vector3 playerPosition, Vector2 cameraPoint)
        {
            var animalLayer = LayerMask.GetMask("Animal");
            Ray ray = Camera.main.ScreenPointToRay(cameraPoint);
            // Pulls the ray origin 100 units back along its direction, so animal colliders up to
            // 100 units behind the camera on that line, or around it, can still be hit.
            // MAX_DISTANCE is counted from this new origin.
            ray.origin -= ray.direction * 100f;

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, MAX_DISTANCE, animalLayer))
            {
                // Searches upward from the hit collider, so a collider on a child object of an
                // animal still resolves to that animal's AnimalBehaviour.
                AnimalBehaviour animal = hit.collider.GetComponentInParent<AnimalBehaviour>();
                if (animal != null)
                {
                    animal.GotShot(hit, 1.0f);
                    return true;
                }
            }
            return false;
        }

        public class WeaponTestResult
        {
            public Vector3 fakeHitPoint;
        }

        public static WeaponTestResult WeaponRotationTest(Vector3 playerPosition, Vector2 cameraPoint)
        {
            var fakeWallLayer = LayerMask.GetMask("FakeWall");
            Ray ray = Camera.main.ScreenPointToRay(cameraPoint);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, MAX_DISTANCE, fakeWallLayer))
            {
                var result = new WeaponTestResult();
                result.fakeHitPoint = hit.point;
                return result;
            }

            return null;
        }
    }
}
