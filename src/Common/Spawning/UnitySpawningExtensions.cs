using System.Collections.Generic;
using UnityEngine;

namespace Common.Spawning {
	/**
	 * Pooling of prefab instances: Despawn deactivates an instance and keeps it for the next Spawn
	 * of the same prefab.
	 */
	public static class UnitySpawningExtensions {
		// Spawned instances not despawned yet, with the prefab each came from.
		private static Dictionary<GameObject, GameObject> spawnedPrefabs = new Dictionary<GameObject, GameObject>();
		// Despawned instances of each prefab, ready for reuse.
		private static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();

		public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) {
			Stack<GameObject> pool;
			if(!pools.TryGetValue(prefab, out pool)) {
				pool = new Stack<GameObject>();
				pools.Add(prefab, pool);
			}

			// Pooled instances destroyed since (with their scene, say) compare equal to null.
			GameObject instance = null;
			while(instance == null && pool.Count > 0) {
				instance = pool.Pop();
			}

			if(instance == null) {
				instance = Object.Instantiate(prefab, position, rotation);
			}

			spawnedPrefabs[instance] = prefab;

			// Placed before activation, so OnEnable sees the new position.
			instance.transform.position = position;
			instance.transform.rotation = rotation;
			instance.SetActive(true);

			return instance;
		}

		/**
		 * Only a spawned instance goes back to its pool, so despawning twice pools it once; other
		 * objects are just deactivated.
		 */
		public static void Despawn(this GameObject obj) {
			obj.SetActive(false);

			GameObject prefab;
			if(spawnedPrefabs.TryGetValue(obj, out prefab)) {
				spawnedPrefabs.Remove(obj);
				pools[prefab].Push(obj);
			}
		}
	}
}
