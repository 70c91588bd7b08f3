// Stand-in for Unity's Rigidbody2D and SpringJoint2D: values only, no simulation (a force only changes the held velocity).
namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public bool isKinematic;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
		}
	}

	public class SpringJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}
}
