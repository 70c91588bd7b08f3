// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box (centre and size).
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 max { get { return center + extents; } }
	}
}
