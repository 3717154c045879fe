/*
 * Picks a random world-space point inside a box collider.
 */
using UnityEngine;

public static class ColliderExtensions
{
	// basically inverted Unity.Bounds.Contains
	public static Vector3 GetRandomPositionInside(this BoxCollider box)
	{
		var point = box.center +
		    new Vector3(
		    Random.Range(-box.size.x / 2f, box.size.x / 2f),
		    Random.Range(-box.size.y / 2f, box.size.y / 2f),
		    Random.Range(-box.size.z / 2f, box.size.z / 2f));
		
		// The center and offsets are in the collider's local space, so TransformPoint applies its
		// position, rotation and scale.
		return box.transform.TransformPoint(point);
	}
}
