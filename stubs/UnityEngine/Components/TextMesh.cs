// Stand-in for Unity's UnityEngine.TextMesh: holds its text only.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}
}
