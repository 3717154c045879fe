/*
 * Singleton that spawns named particle prefabs at a parent's position and rotation, plays them,
 * and tracks them until they finish. Prefabs are found by name in particlesPrefabs on first use
 * and cached in a dictionary. FixedUpdate removes finished systems and moves live ones with a
 * follow transform. ClearAll despawns every tracked system at once.
 */
using System.Collections.Generic;
using Common.Spawning;
using UnityEngine;

namespace Gameplay {
	public class ParticlesSpawnerBehaviour : MonoBehaviourSingleton<ParticlesSpawnerBehaviour> {
		public List<GameObject> particlesPrefabs = new List<GameObject>();

		private Dictionary<string, GameObject> particlesNameToPrefab = new Dictionary<string, GameObject>();

		private List<SpawnedParticlesInfo> spawnedParticlesInfos = new List<SpawnedParticlesInfo>();

		public void SpawnParticles(string particlesName, Transform parent) {
			GameObject prefab;

			// Names that aren't found are never cached, so each request for them scans the list
			// again and logs the error.
			if (!particlesNameToPrefab.TryGetValue(particlesName, out prefab)) {
				foreach (GameObject iPrefab in particlesPrefabs) {
					if (iPrefab.name == particlesName) {
						prefab = iPrefab;
						particlesNameToPrefab.Add(particlesName, prefab);
						break;
					}
				}
			}

			if (prefab == null) {
				Debug.LogError("There's no particles prefab named: " + particlesName + "!");
				return;
			}

			// Position and rotation are copied once, and the system isn't parented, so it stays
			// put when the parent moves.
			ParticleSystem spawnedParticles = UnitySpawningExtensions.Spawn(prefab, parent.transform.position, parent.transform.rotation).GetComponent<ParticleSystem>();
			spawnedParticles.Play();

			spawnedParticlesInfos.Add(new SpawnedParticlesInfo() {
				startTime = Time.time,
				system = spawnedParticles
			});
		}
		
		public void ClearAll() {
			foreach (SpawnedParticlesInfo info in spawnedParticlesInfos) {
				info.system.gameObject.Despawn();
			}

			spawnedParticlesInfos.Clear();
		}

		private void FixedUpdate() {
			int i = 0;

			// Manual indexing lets RemoveAt run mid-loop; i advances only when the entry is kept,
			// so none is skipped.
			while (i < spawnedParticlesInfos.Count) {
				SpawnedParticlesInfo info = spawnedParticlesInfos[i];

				// Both checks are needed: an empty system whose duration hasn't passed may not
				// have emitted yet.
				if (info.system.particleCount == 0 && Time.time > info.startTime + info.system.duration) {
					Destroy(info.system.gameObject);
					spawnedParticlesInfos.RemoveAt(i);
				} else {
					// Within followTransformDuration of the start, the system is snapped to the
					// follow transform each physics step.
					if (info.followTransform != null && Time.time < info.startTime + info.followTransformDuration) {
						info.system.transform.position = info.followTransform.position;
					}
					i++;
				}
			}
		}

		struct SpawnedParticlesInfo {
			public ParticleSystem system;
			public Transform followTransform;
			public float startTime;
			public float followTransformDuration;
		}
	}
}
