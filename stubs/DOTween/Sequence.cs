// Stand-in for DOTween's Sequence: tweens and callbacks placed on one timeline that plays, loops and eases as a whole.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		class Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
		}

		List<Item> items = new List<Item>();
		internal float lastStart;

		internal Sequence() { ease = Ease.Linear; }

		internal Sequence Add(float at, Tween tween, TweenCallback callback)
		{
			// An element added after the Sequence has started, one already inside another
			// Sequence, a killed tween, or a call with neither a tween nor a callback is dropped
			// silently here, where DOTween logs an error.
			if (startupDone || tween == null && callback == null || tween != null && (tween.parent != null || !tween.active)) return this;
			if (tween != null) {
				DOTween.tweens.Remove(tween);
				tween.parent = this;
				if (tween.loops < 0) tween.loops = 1;
			}
			items.Add(new Item { at = at, tween = tween, callback = callback });
			duration = Math.Max(duration, at + (tween == null ? 0f : tween.FullDuration));
			return this;
		}

		internal override void Startup() { items = items.OrderBy(i => i.at).ToList(); }

		internal override void Render(float from, float to)
		{
			from = from < 0 || from > duration ? from : Warp(from);
			to = Warp(to);
			bool back = to < from;
			foreach (Item i in back ? Enumerable.Reverse(items) : items) {
				if (i.callback != null) {
					if (back ? i.at < from && i.at >= to : i.at > from + Eps && i.at <= to + Eps) Fire(i.callback, 1);
				} else if (back) {
					int m = mute;
					mute = 2;
					i.tween.Goto(-1f, Math.Max(0f, Math.Min(to - i.at, i.tween.FullDuration)), false);
					mute = m;
				} else if (to + Eps >= i.at && from - i.at + Eps < i.tween.FullDuration) {
					i.tween.Goto(from - i.at, Math.Min(to - i.at, i.tween.FullDuration), false);
				}
				if (!active) return;
			}
		}

		float Warp(float pos) { return Math.Max(0f, Math.Min(duration, duration * Eased(pos))); }
	}
}
