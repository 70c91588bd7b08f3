// Stand-in for DOTween's static DOTween class: the live tweens, updated by the frame loop, and the calls on all of them.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		const float DefaultOvershoot = 1.70158f;

		public static float defaultEaseOvershootOrAmplitude = DefaultOvershoot;

		// The tweens not inside a Sequence, in the order they were made.
		internal static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			Engine.tweenUpdate = Update;
			Engine.onReset += () => {
				Clear();
				defaultEaseOvershootOrAmplitude = DefaultOvershoot;
			};
		}

		static void Update(float unscaledStep)
		{
			foreach (Tween t in tweens.ToArray())
				if (t.active && t.playing) t.Update((t.ignoreTimeScale ? unscaledStep : unscaledStep * Time.timeScale) * t.timeScale);
		}

		public static Sequence Sequence() { return new Sequence(); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Tweener.Make(null, getter, setter, endValue, duration, (a, b, x) => a + (b - a) * x);
		}

		/// <summary>
		/// Unlike DOTween, Kill here has no optional complete flag, and Complete's withCallbacks
		/// has no false default.
		/// </summary>
		public static int Kill(object targetOrId) { return Each(targetOrId, t => t.Kill()); }
		public static int KillAll() { return Each(null, t => t.Kill(), true); }
		public static int Complete(object targetOrId, bool withCallbacks) { return Each(targetOrId, t => t.Complete(withCallbacks)); }
		public static int CompleteAll() { return Each(null, t => t.Complete(false), true); }
		public static int Play(object targetOrId) { return Each(targetOrId, t => t.Play()); }
		public static int Pause(object targetOrId) { return Each(targetOrId, t => t.Pause()); }
		public static bool IsTweening(object targetOrId) { return Each(targetOrId, t => { }) > 0; }

		public static void Clear()
		{
			foreach (Tween t in tweens) t.active = t.playing = false;
			tweens.Clear();
		}

		// Runs the action on each live tween with that target or id (a null one matches none), or on all of them.
		static int Each(object targetOrId, Action<Tween> action, bool all = false)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray()) {
				if (!t.active || !all && (targetOrId == null || !ReferenceEquals(targetOrId, t.target) && !Equals(targetOrId, t.id))) continue;
				action(t);
				n++;
			}
			return n;
		}
	}
}
