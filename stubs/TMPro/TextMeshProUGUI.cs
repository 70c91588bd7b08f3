// Stand-in for TextMeshPro's TMPro.TextMeshProUGUI: the game only imports the namespace.
namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.MonoBehaviour
	{
	}
}
