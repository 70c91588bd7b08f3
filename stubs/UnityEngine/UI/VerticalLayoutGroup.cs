// Stand-in for Unity's UnityEngine.UI.VerticalLayoutGroup: stacks its active children by their heights, from the top of its
// rect down, or with reverseArrangement from the bottom up; laid out at the end of each frame, as the canvas rebuilds.
namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : MonoBehaviour
	{
		public bool reverseArrangement;

		void LateUpdate()
		{
			Rect area = ((RectTransform)transform).rect;
			float edge = reverseArrangement ? area.y : area.y + area.height, sign = reverseArrangement ? 1f : -1f;
			foreach (Transform child in transform) {
				if (!child.gameObject.activeSelf) continue;
				float height = ((RectTransform)child).sizeDelta.y;
				child.localPosition = new Vector3(child.localPosition.x, edge + sign * height / 2f, child.localPosition.z);
				edge += sign * height;
			}
		}
	}
}
