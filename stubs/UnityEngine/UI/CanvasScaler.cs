// Stand-in for Unity's UnityEngine.UI.CanvasScaler: holds its reference resolution only.
namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
	}
}
