// Stand-in for Unity's UnityEngine.Camera: an orthographic camera that maps screen points to the world; renders nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The live camera tagged MainCamera, else the first live camera; a scene without one gets one, as every Unity scene has.
		public static Camera main {
			get {
				Camera[] all = Object.FindObjectsOfType<Camera>();
				foreach (var c in all) if (c.CompareTag("MainCamera")) return c;
				if (all.Length > 0) return all[0];
				var go = new GameObject("Main Camera") { tag = "MainCamera" };
				return go.AddComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float unit = 2f * orthographicSize / Screen.height;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
	}
}
