// Stand-in for Unity's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D) and Collision2D: shapes only, tested by Physics2D.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		// A trigger gets OnTriggerEnter2D where a solid collider gets OnCollisionEnter2D (see the player's hit line).
		public bool isTrigger;

		internal virtual Vector2 LocalSize => Vector2.zero;

		// The axis-aligned box in world space (position, offset and scale; rotation ignored).
		internal void Box(out Vector2 min, out Vector2 max)
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			Vector2 size = LocalSize;
			float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
			float hx = Mathf.Abs(size.x * s.x) / 2f, hy = Mathf.Abs(size.y * s.y) / 2f;
			min = new Vector2(cx - hx, cy - hy);
			max = new Vector2(cx + hx, cy + hy);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override Vector2 LocalSize => size;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		/// <summary>
		/// Tested as its bounding square; Unity's Physics2D tests the circle itself.
		/// </summary>
		internal override Vector2 LocalSize => new Vector2(radius * 2f, radius * 2f);
	}

	// What OnCollisionEnter2D receives; tests and the player build it from the other object.
	public class Collision2D
	{
		public GameObject gameObject { get; }

		public Collision2D(GameObject other) { gameObject = other; }
	}
}
