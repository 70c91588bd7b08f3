// Stand-in for Unity's renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer): they hold their values only.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material sharedMaterial;

		public bool enabled = true;
		public int sortingOrder;
		public Material material { get => sharedMaterial ??= new Material(); set => sharedMaterial = value; }

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// True while enabled on an active object and its bounds overlap the main camera's view.
		public bool isVisible {
			get {
				Camera cam = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
				Bounds b = bounds;
				Vector3 c = cam.transform.position;
				float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
				return Mathf.Abs(b.center.x - c.x) <= w + b.size.x / 2f && Mathf.Abs(b.center.y - c.y) <= h + b.size.y / 2f;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		Vector2? drawSize;

		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size { get => drawSize ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero); set => drawSize = value; }

		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	// Its points are not kept: nothing draws or reads them.
	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
	}
}
