// Stand-in for Unity's 3D physics (Physics, Ray, RaycastHit, LayerMask, BoxCollider): there are no 3D shapes, so a raycast hits nothing.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 dir;

		public Vector3 origin;
		public Vector3 direction { get => dir; set => dir = value.normalized; }

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			dir = direction.normalized;
		}

		public Vector3 GetPoint(float distance) => origin + dir * distance;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public class BoxCollider : Component
	{
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			return false;
		}
	}
}
