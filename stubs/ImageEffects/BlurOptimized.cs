// Stand-in for Unity's Standard Assets UnityStandardAssets.ImageEffects.BlurOptimized: the game only imports the namespace; draws nothing.
namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : UnityEngine.MonoBehaviour
	{
	}
}
