// Stand-in for DOTween's plugin namespaces, which the game imports without using their types: an empty type keeps each one.
namespace DG.Tweening.Plugins
{
	public class PathPlugin { }
}

namespace DG.Tweening.Plugins.Core
{
	public abstract class ABSTweenPlugin { }
}

namespace DG.Tweening.Plugins.Options
{
	public struct NoOptions { }
}
