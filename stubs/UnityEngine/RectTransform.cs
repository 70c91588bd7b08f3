// Stand-in for Unity's UnityEngine.RectTransform: every stand-in GameObject carries one; anchoredPosition is the local x/y, the rect is centred.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
	}
}
