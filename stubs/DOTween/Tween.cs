// Stand-in for DOTween's Tween, the base of Tweener and Sequence: loops, ease and callbacks on a clock the frame loop advances.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		// Callback levels muted while a tween jumps: 1 = a Sequence's own callbacks, 2 = all.
		internal static int mute;
		// Times this close to a mark count as having reached it (steps of 1/30 s add up to a little less).
		internal const float Eps = 1e-4f;

		public object id;
		public float timeScale = 1f;

		internal object target;
		internal Sequence parent;
		internal float duration, overshoot = DOTween.defaultEaseOvershootOrAmplitude;
		internal int loops = 1, completedLoops, loop;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool ignoreTimeScale, active = true, playing = true, complete, startupDone, playedOnce, rewound = true;
		internal TweenCallback onStart, onStepComplete, onComplete;
		float elapsed;
		int version;

		protected Tween() { DOTween.tweens.Add(this); }

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		internal virtual void Startup() { }

		// Shows the tween at the position 'to' of its current loop, coming from 'from' (-1: from before the loop's start).
		internal abstract void Render(float from, float to);

		// The whole changes that loops have added so far (Incremental loops, also of the Sequences around it).
		internal float Increments()
		{
			float n = loopType == LoopType.Incremental ? loop : 0;
			return parent == null ? n : n + parent.Increments() * (loopType == LoopType.Incremental ? loops : 1);
		}

		internal float Eased(float pos) { return duration > 0 ? EaseCurve(ease, pos / duration, overshoot) : 1f; }

		internal void Update(float dt)
		{
			float from = rewound ? -1f : elapsed;
			rewound = false;
			elapsed += dt;
			Goto(from, elapsed, false);
		}

		// Moves from one time to another (loops included); from < 0 starts over. A jump skips to the last loop.
		// The loop count rises before the callbacks at a loop's end run, as in DOTween.
		internal void Goto(float from, float to, bool jump)
		{
			bool fresh = from + Eps < 0;
			if (fresh) {
				completedLoops = loop = 0;
				complete = playedOnce = false;
			}
			if (to + Eps < 0 || complete) return;
			int v = version;
			if (!startupDone) {
				startupDone = true;
				Startup();
			}
			if (!playedOnce) {
				playedOnce = true;
				Fire(onStart);
				if (v != version || !active) return;
			}
			int n = loops < 0 && duration <= 0 ? 1 : loops;
			if (jump && n > 1 && loop < n - 1) {
				completedLoops = loop = n - 1;
				fresh = true;
			}
			while (true) {
				float start = loop * duration;
				float lf = fresh ? -1f : from - start;
				if (to + Eps < start + duration) {
					RenderLoop(lf, Math.Max(0f, to - start));
					return;
				}
				completedLoops++;
				RenderLoop(lf, duration);
				loop++;
				if (v != version || !active) return;
				bool last = n >= 0 && completedLoops >= n;
				if (last) {
					complete = true;
					playing = false;
				}
				Fire(onStepComplete);
				if (v != version || !active) return;
				if (last) {
					Fire(onComplete);
					if (parent == null && complete && v == version) Kill();
					return;
				}
				fresh = true;
			}
		}

		void RenderLoop(float from, float to)
		{
			if (loopType == LoopType.Yoyo && loop % 2 == 1) {
				from = from < 0 ? duration + 1f : duration - from;
				to = duration - to;
			}
			Render(from, to);
		}

		internal void Kill()
		{
			active = playing = false;
			DOTween.tweens.Remove(this);
		}

		internal void KillRoot()
		{
			Tween t = this;
			while (t.parent != null) t = t.parent;
			t.Kill();
		}

		internal void Complete(bool withCallbacks)
		{
			if (!active || complete || loops < 0) return;
			int m = mute;
			mute = Math.Max(m, withCallbacks ? 0 : 1);
			float from = rewound ? -1f : elapsed;
			rewound = false;
			Goto(from, float.PositiveInfinity, true);
			mute = m;
		}

		internal void Restart()
		{
			if (!active) return;
			version++;
			playing = true;
			int m = mute;
			mute = 2;
			Goto(-1f, 0f, false);
			mute = m;
			playedOnce = false;
			rewound = true;
			elapsed = 0f;
		}

		internal static void Fire(TweenCallback callback, int level = 2)
		{
			if (callback == null || mute >= level) return;
			try {
				callback();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		static float EaseCurve(Ease e, float p, float s)
		{
			const float pi = (float)Math.PI;
			float q = 1f - p;
			switch (e) {
				case Ease.InBack: return p * p * ((s + 1f) * p - s);
				case Ease.OutBack: return 1f - q * q * ((s + 1f) * q - s);
				case Ease.InOutBack:
					s *= 1.525f;
					return p < 0.5f ? 2f * p * p * ((s + 1f) * 2f * p - s) : 1f - 2f * q * q * ((s + 1f) * 2f * q - s);
				case Ease.OutBounce:
					if (p < 1f / 2.75f) return 7.5625f * p * p;
					if (p < 2f / 2.75f) return 7.5625f * (p -= 1.5f / 2.75f) * p + 0.75f;
					if (p < 2.5f / 2.75f) return 7.5625f * (p -= 2.25f / 2.75f) * p + 0.9375f;
					return 7.5625f * (p -= 2.625f / 2.75f) * p + 0.984375f;
				case Ease.OutCubic: return 1f - q * q * q;
				case Ease.OutElastic:
					if (p <= 0f || p >= 1f) return p;
					// The period is fixed at 0.3, while DOTween's SetEase can also take a period.
					float a = Math.Max(s, 1f), period = 0.3f, shift = period / (2f * pi) * (float)Math.Asin(1f / a);
					return a * (float)Math.Pow(2, -10 * p) * (float)Math.Sin((p - shift) * 2f * pi / period) + 1f;
				case Ease.OutQuad: return 1f - q * q;
				case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * q * q;
				case Ease.OutSine: return (float)Math.Sin(p * pi / 2f);
				case Ease.InOutSine: return (1f - (float)Math.Cos(p * pi)) / 2f;
				// Eases not listed fall back to linear here; DOTween gives each its own curve.
				default: return p;
			}
		}
	}
}
