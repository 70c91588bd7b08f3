// Stand-in for Unity's UnityEngine.UI Graphic, Image and Text: they hold their values only; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		Material ownMaterial;

		public Color color = Color.white;
		public Material material { get => ownMaterial ??= new Material(); set => ownMaterial = value; }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Text : Graphic
	{
		public string text = "";
		public bool supportRichText = true;
	}
}
