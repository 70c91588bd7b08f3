// Stand-in for DOTween's Tweener: moves one value from its start (read when the tween starts) to an end.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public sealed class Tweener : Tween
	{
		readonly Func<Action<float>> setup;
		Action<float> apply;

		// setup reads the start value and answers how to show a share of the change (0 = start, 1 = end, beyond for loops).
		internal Tweener(object target, float duration, Func<Action<float>> setup)
		{
			this.target = target;
			this.duration = duration;
			this.setup = setup;
		}

		internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
		{
			return new Tweener(target, duration, () => {
				T start = getter();
				return share => setter(lerp(start, end, share));
			});
		}

		internal override void Startup() { Show(() => apply = setup()); }

		internal override void Render(float from, float to) { Show(() => apply(Increments() + Eased(to))); }

		// Like DOTween's safe mode: a tween whose target was destroyed, or whose setter throws, is killed without a word.
		void Show(Action action)
		{
			if (target is UnityEngine.Object o && o == null) {
				KillRoot();
				return;
			}
			try {
				action();
			} catch (Exception) {
				KillRoot();
			}
		}
	}
}
