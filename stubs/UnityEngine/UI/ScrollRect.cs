// Stand-in for Unity's UnityEngine.UI.ScrollRect: holds its content and position only.
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		RectTransform contentRect;

		public float verticalNormalizedPosition;

		// The scene's content object: a blank child until one is set.
		public RectTransform content {
			get {
				if (contentRect == null) {
					contentRect = (RectTransform)new GameObject("Content").transform;
					contentRect.SetParent(transform, false);
				}
				return contentRect;
			}
			set => contentRect = value;
		}
	}
}
