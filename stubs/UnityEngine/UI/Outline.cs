// Stand-in for Unity's UnityEngine.UI.Outline: holds its colour only.
namespace UnityEngine.UI
{
	public class Outline : MonoBehaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}
}
