// Stand-in for Unity's Canvas, CanvasGroup and RectTransformUtility: they hold their values; nothing is laid out or drawn.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public Camera worldCamera { get; set; }

		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
	}

	public static class RectTransformUtility
	{
		// The screen point (through cam, or as is for an overlay canvas) in the rect's local space.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}
