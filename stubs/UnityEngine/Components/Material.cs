// Stand-in for Unity's UnityEngine.Material: holds its texture offset; shader values set by the game are not kept, as nothing reads them.
namespace UnityEngine
{
	public class Material : Object
	{
		public Vector2 mainTextureOffset;

		public void SetFloat(string name, float value) { }
	}
}
