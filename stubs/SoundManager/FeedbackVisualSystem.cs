// Stand-in for EazyTools' FeedbackVisualSystem: the game only imports the namespace.
namespace EazyTools.FeedbackVisualSystem
{
	public class FeedbackVisual : UnityEngine.MonoBehaviour
	{
	}
}
