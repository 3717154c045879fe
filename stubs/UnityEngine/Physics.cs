// Stand-in for the Unity engine (UnityEngine is not available here): box colliders, ray casts, layers,
// rigidbodies and the camera's screen rays, written for this project. No physics simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>Slab test in the box's local space; the distance is measured in world space.</summary>
		internal bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float tMin = 0f, tMax = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float half = (axis == 0 ? size.x : axis == 1 ? size.y : size.z) / 2f;
				if (Mathf.Abs(da) < 1e-8f)
				{
					if (Mathf.Abs(oa) > half) return false;
					continue;
				}
				float t1 = (-half - oa) / da, t2 = (half - oa) / da;
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
				if (tMin > tMax) return false;
			}
			// d is the local image of a unit world step, so t is already a world distance.
			if (tMin > maxDistance) return false;
			hit = new RaycastHit { point = ray.origin + ray.direction * tMin, distance = tMin, collider = this };
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (var go in Engine.objects.ToList())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (var box in go.components.OfType<BoxCollider>())
					if (box.enabled && box.Raycast(ray, maxDistance, out var hit) && (!found || hit.distance < hitInfo.distance))
					{
						hitInfo = hit;
						found = true;
					}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
	}

	public struct LayerMask
	{
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>Built-in layers are known; each new name gets the next free user layer.</summary>
		public static int NameToLayer(string layerName)
		{
			if (!layers.Contains(layerName)) layers.Add(layerName);
			return layers.IndexOf(layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			return layerNames.Aggregate(0, (mask, name) => mask | 1 << NameToLayer(name));
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	/// <summary>Velocity and forces are only stored.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The enabled, active camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return Engine.behaviours.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled && c.tag == "MainCamera"); }
		}

		float tanHalf { get { return Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2f) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2f); } }
		float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>A perspective ray from the camera through a pixel of the screen.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			var local = new Vector3((2f * position.x / Screen.width - 1f) * tanHalf * aspect, (2f * position.y / Screen.height - 1f) * tanHalf, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}

		/// <summary>Pixel coordinates, with z the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((local.x / (local.z * tanHalf * aspect) + 1f) / 2f * Screen.width, (local.y / (local.z * tanHalf) + 1f) / 2f * Screen.height, local.z);
		}
	}
}
