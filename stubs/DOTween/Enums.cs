// Stand-in for DOTween's enums and callback delegates: the values the game uses.
namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Fewer values than DOTween's Ease, numbered differently.
	/// </summary>
	public enum Ease { Linear, InBack, OutBack, InOutBack, OutBounce, OutCubic, OutElastic, OutQuad, InOutQuad, OutSine, InOutSine }

	public enum LoopType { Restart, Yoyo, Incremental }

	public enum PathType { Linear, CatmullRom }

	public enum PathMode { Full3D, TopDown2D }

	public enum RotateMode { Fast, FastBeyond360 }
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T value);
}
