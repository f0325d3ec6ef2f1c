// Stand-in for the Unity engine's 2D physics: point and circle queries over circle colliders, no simulation.
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public class Collider2D : Component { }

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return Object.FindObjectsOfType<CircleCollider2D>()
				.Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && (point - (Vector2)c.transform.position).magnitude <= radius + c.radius)
				.ToArray();
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
		}

		// The game casts only with Vector2.zero: the collider under the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
		{
			return new RaycastHit2D { collider = OverlapCircle(origin, 0f, layerMask) };
		}
	}
}
