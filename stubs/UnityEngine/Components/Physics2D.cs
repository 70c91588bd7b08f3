// Stand-in for Unity's Physics2D and RaycastHit2D: rays and points are tested against the boxes of enabled, live Collider2Ds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; }
		internal float distance { get; }

		internal RaycastHit2D(Collider2D collider, float distance)
		{
			this.collider = collider;
			this.distance = distance;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		// Every collider the ray meets within distance, nearest first; a zero direction tests the origin point.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
		{
			float len = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
			Vector2 d = len > 0f ? new Vector2(direction.x / len, direction.y / len) : Vector2.zero;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Object.FindObjectsOfType<Collider2D>()) {
				if (!c.enabled) continue;
				c.Box(out Vector2 min, out Vector2 max);
				float near = 0f, far = float.PositiveInfinity;
				if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far) && near <= distance)
					hits.Add(new RaycastHit2D(c, near));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (d == 0f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			near = Math.Max(near, Math.Min(a, b));
			far = Math.Min(far, Math.Max(a, b));
			return near <= far;
		}
	}
}
