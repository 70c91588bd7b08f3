// Stand-in for Unity's UnityEngine.Sprite and Texture2D: sizes only, no pixels.
namespace UnityEngine
{
	/// <summary>
	/// Sprite.Create keeps only the rect, ignoring the texture and the pivot.
	/// </summary>
	public class Sprite : Object
	{
		public Rect rect { get; private set; } = new Rect(0f, 0f, 100f, 100f);
		public Rect textureRect => rect;
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { rect = rect };
		}
	}

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
	}
}
