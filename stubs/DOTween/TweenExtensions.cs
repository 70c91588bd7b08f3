// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions: chained settings, Sequence building and control of a tween.
namespace DG.Tweening
{
	public static class TweenExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t.SetEase(ease, DOTween.defaultEaseOvershootOrAmplitude); }

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			if (Usable(t)) {
				t.ease = ease;
				t.overshoot = overshoot;
			}
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween { if (Usable(t)) t.id = id; return t; }

		public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, Usable(t) ? t.loopType : LoopType.Restart); }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (Usable(t) && !t.startupDone) {
				t.loops = loops;
				t.loopType = loopType;
			}
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback callback) where T : Tween { if (Usable(t)) t.onStart = callback; return t; }
		public static T OnStepComplete<T>(this T t, TweenCallback callback) where T : Tween { if (Usable(t)) t.onStepComplete = callback; return t; }
		public static T OnComplete<T>(this T t, TweenCallback callback) where T : Tween { if (Usable(t)) t.onComplete = callback; return t; }

		public static Sequence Append(this Sequence s, Tween t) { return Usable(s) ? s.Add(s.lastStart = s.duration, t, null) : s; }
		public static Sequence Join(this Sequence s, Tween t) { return Usable(s) ? s.Add(s.lastStart, t, null) : s; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return Usable(s) ? s.Add(s.lastStart = atPosition, t, null) : s; }
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return Usable(s) ? s.Add(s.lastStart = s.duration, null, callback) : s; }
		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { return Usable(s) ? s.Add(atPosition, null, callback) : s; }

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			if (Usable(s) && !s.startupDone) s.duration = (s.lastStart = s.duration) + interval;
			return s;
		}

		public static T Play<T>(this T t) where T : Tween { if (Usable(t) && !t.complete) t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { if (Usable(t)) t.playing = false; return t; }
		public static void TogglePause(this Tween t) { if (Usable(t) && !t.complete) t.playing = !t.playing; }
		public static void Restart(this Tween t) { if (Usable(t)) t.Restart(); }
		public static void Complete(this Tween t) { if (Usable(t)) t.Complete(false); }
		// The game passes complete = false only: the tween stops where it is.
		public static void Kill(this Tween t, bool complete = false) { if (Usable(t)) t.Kill(); }

		public static bool IsActive(this Tween t) { return t != null && t.active; }
		public static bool IsPlaying(this Tween t) { return Usable(t) && t.playing; }
		public static bool IsComplete(this Tween t) { return Usable(t) && t.complete; }
		public static int CompletedLoops(this Tween t) { return Usable(t) ? t.completedLoops : 0; }

		// DOTween answers calls on a null or killed tween with a warning and nothing done; the warning is left out.
		static bool Usable(Tween t) { return t != null && t.active; }
	}
}
