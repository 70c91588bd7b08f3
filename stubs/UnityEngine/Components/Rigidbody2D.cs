// Stand-in for Unity's Rigidbody2D and SpringJoint2D: each frame a non-kinematic body moves by its velocity, falls with
// gravity and is pulled toward the connected body of its enabled spring; no collision solving.
namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		// The pull of a spring per unit of stretch: Unity's default spring frequency of 1 Hz, (2 pi f) squared.
		const float SpringPull = 4f * Mathf.PI * Mathf.PI;

		public Vector2 velocity;
		public float gravityScale = 1f;
		public bool isKinematic;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
		}

		internal void Simulate(float dt)
		{
			if (isKinematic) return;
			SpringJoint2D spring = GetComponent<SpringJoint2D>();
			if (spring != null && spring.enabled && spring.connectedBody != null)
				velocity += ((Vector2)spring.connectedBody.transform.position - (Vector2)transform.position) * SpringPull * dt;
			velocity += Physics2D.gravity * gravityScale * dt;
			transform.position += (Vector3)(velocity * dt);
		}
	}

	public class SpringJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}
}
