/*
 * Tracks the bodies of killed animals in two lists, falling and landed, capped together at
 * maxDeadAnimals. Each physics step, once a falling body's start time has passed, a downward ray
 * from high above finds the terrain under it. If the terrain surface is above the body, it counts
 * as landed and its animator stops half a second later. If no terrain is found and the body is
 * below the player, it is dropped from tracking.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Spawning;
using Gameplay.Player;
using UnityEngine;

namespace Gameplay.Animals
{
	public class DeadAnimalsControllerBehaviour : MonoBehaviourSingleton<DeadAnimalsControllerBehaviour>
	{
		public struct DeadAnimalInfo
		{
			public Animator animator;
			public Rigidbody body;
			public float startFallingAtTime;
		};

		private const int HEIGHT_ABOVE_TERRAIN = 999;

		private int terrainLayerMask;
		private Vector3 aboveTerrainVector;

		private List<DeadAnimalInfo> fallingAnimals = new List<DeadAnimalInfo>();
		private List<GameObject> deadAnimals = new List<GameObject>();

		public void RegisterDeadAnimal(DeadAnimalInfo info)
		{
			fallingAnimals.Add(info);

			// The oldest landed bodies are despawned first, then the oldest falling ones. For
			// example, with a cap of 3, two landed plus two falling evicts the first landed body.
			while(fallingAnimals.Count + deadAnimals.Count > GlobalConfigurationBehaviour.get.maxDeadAnimals)
			{
				if(deadAnimals.Count > 0)
				{
					if(deadAnimals[0] != null)
					{
						deadAnimals[0].Despawn();
					}
					
					deadAnimals.RemoveAt(0);
				}
				else if(fallingAnimals.Count > 0)
				{
					if(fallingAnimals[0].animator != null && fallingAnimals[0].animator.gameObject != null)
					{
						fallingAnimals[0].animator.gameObject.Despawn();
					}
					
					fallingAnimals.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Despawns every tracked corpse and forgets them, so their pooled objects can be reused.
		/// </summary>
		public void DespawnAll()
		{
			foreach(var fAnimal in fallingAnimals)
			{
				fAnimal.animator.gameObject.Despawn();
			}
			
			foreach(var dAnimal in deadAnimals)
			{
				dAnimal.Despawn();
			}

			fallingAnimals.Clear();
			deadAnimals.Clear();
		}

		private void Awake()
		{
			terrainLayerMask = LayerMask.GetMask("Terrain");

			aboveTerrainVector = Vector3.up * HEIGHT_ABOVE_TERRAIN;
		}

		private void FixedUpdate()
		{
			// The index advances only when nothing is removed, because RemoveAt shifts the next
			// entry into slot i.
			for(int i = 0; i < fallingAnimals.Count;)
			{
				var info = fallingAnimals[i];

				if(Time.time < info.startFallingAtTime)
				{
					i++;
					
					continue;
				}

				var animalPos = info.animator.transform.position;

				var posAboveTerrain = aboveTerrainVector + animalPos;

				RaycastHit terrainHit;
				// Starting 999 above and casting 1998 reaches terrain as far as 999 below the
				// body.
				bool didHitTerrain = Physics.Raycast(posAboveTerrain, Vector3.down, out terrainHit, HEIGHT_ABOVE_TERRAIN * 2, terrainLayerMask);

				if(didHitTerrain == true && terrainHit.point.y > animalPos.y)
				{
					StartCoroutine(StopAnimatorAfter(info.animator, 0.5f));

					deadAnimals.Add(info.animator.gameObject);
					fallingAnimals.RemoveAt(i);
				}
				else if(didHitTerrain == false && PlayerBehaviour.get.transform.position.y > animalPos.y)
				{
					fallingAnimals.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}

		private IEnumerator StopAnimatorAfter(Animator animator, float duration)
		{
			yield return new WaitForSeconds(duration);

			if(animator != null)
			{
				animator.enabled = false;
			}
		}
	}
}
