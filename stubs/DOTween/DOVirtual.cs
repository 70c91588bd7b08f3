// Stand-in for DOTween's DOVirtual: a call made after a delay (a Sequence holding only that interval).
namespace DG.Tweening
{
	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Sequence s = DOTween.Sequence().AppendInterval(delay);
			s.onStepComplete = callback;
			s.ignoreTimeScale = ignoreTimeScale;
			return s;
		}
	}
}
