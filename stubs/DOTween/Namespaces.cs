// Stand-in for DOTween's plugin namespaces, which the game imports without using their types: an empty type keeps DG.Tweening.Plugins.Options
// (DG.Tweening.Plugins and DG.Tweening.Plugins.Core are kept by Path's namespace).
namespace DG.Tweening.Plugins.Options
{
	public struct NoOptions { }
}
