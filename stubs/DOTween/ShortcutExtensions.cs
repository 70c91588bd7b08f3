// Stand-in for DOTween's shortcut extensions: the DOxxx calls the game makes, each a Tweener whose target is the receiver.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// snapping is ignored in this stub, as in the other moves, DOAnchorPos and DOSizeDelta. In
		/// DOTween, true rounds every value to whole numbers.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) { return Tweener.Make(t, () => t.position, v => t.position = v, end, duration, V3); }
		public static Tweener DOMoveX(this Transform t, float end, float duration, bool snapping = false) { return Tweener.Make(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), end, duration, F); }
		public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false) { return Tweener.Make(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), end, duration, F); }
		public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) { return Tweener.Make(t, () => t.localPosition, v => t.localPosition = v, end, duration, V3); }
		public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false) { return Tweener.Make(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end, duration, F); }
		public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) { return Tweener.Make(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, duration, F); }
		public static Tweener DOScale(this Transform t, Vector3 end, float duration) { return Tweener.Make(t, () => t.localScale, v => t.localScale = v, end, duration, V3); }
		public static Tweener DOScale(this Transform t, float end, float duration) { return t.DOScale(new Vector3(end, end, end), duration); }
		public static Tweener DOScaleY(this Transform t, float end, float duration) { return Tweener.Make(t, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), end, duration, F); }
		/// <summary>
		/// Any mode other than Fast is treated as an absolute end angle here. In DOTween,
		/// WorldAxisAdd and LocalAxisAdd instead add the given rotation to the current one.
		/// </summary>
		public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(t, () => t.rotation, q => t.rotation = q, end, duration, mode); }
		public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(t, () => LocalRotation(t), q => SetLocalRotation(t, q), end, duration, mode); }
		public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) { return Punch(t, () => t.localPosition, v => t.localPosition = v, punch, duration, vibrato, elasticity); }
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) { return Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity); }
		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) { return Punch(t, () => Euler(LocalRotation(t)), v => SetLocalRotation(t, Quaternion.Euler(v)), punch, duration, vibrato, elasticity); }
		/// <summary>
		/// pathType and pathMode are ignored here, so the route is whatever Path builds from the
		/// points. In DOTween, CatmullRom gives a curved path.
		/// </summary>
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D) { return FollowPath(t, () => t.position, v => t.position = v, path, duration); }
		/// <summary>
		/// resolution, pathType and pathMode are ignored here. DOTween uses them to shape the path.
		/// </summary>
		public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) { return FollowPath(t, () => t.localPosition, v => t.localPosition = v, path, duration); }

		// Moves by 'by' adding only its own steps, so other tweens on the position still count.
		public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float duration)
		{
			Vector3 done = Vector3.zero;
			return Tweener.Make(t, () => Vector3.zero, v => { t.position += v - done; done = v; }, by, duration, V3);
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false) { return Tweener.Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, V2); }
		public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration, bool snapping = false) { return Tweener.Make(t, () => t.sizeDelta, v => t.sizeDelta = v, end, duration, V2); }
		public static Tweener DOFade(this Graphic g, float end, float duration) { return Fade(g, () => g.color, c => g.color = c, end, duration); }
		public static Tweener DOColor(this Graphic g, Color end, float duration) { return Tweener.Make(g, () => g.color, c => g.color = c, end, duration, C); }
		public static Tweener DOFade(this SpriteRenderer r, float end, float duration) { return Fade(r, () => r.color, c => r.color = c, end, duration); }
		public static Tweener DOColor(this SpriteRenderer r, Color end, float duration) { return Tweener.Make(r, () => r.color, c => r.color = c, end, duration, C); }
		public static Tweener DOFade(this CanvasGroup g, float end, float duration) { return Tweener.Make(g, () => g.alpha, a => g.alpha = a, end, duration, F); }
		public static Tweener DOOffset(this Material m, Vector2 end, float duration) { return Tweener.Make(m, () => m.mainTextureOffset, v => m.mainTextureOffset = v, end, duration, V2); }
		public static Tweener DOPitch(this AudioSource s, float end, float duration) { return Tweener.Make(s, () => s.pitch, p => s.pitch = p, end, duration, F); }
		public static Tweener DOTimeScale(this Tween t, float end, float duration) { return Tweener.Make(t, () => t.timeScale, x => t.timeScale = x, end, duration, F); }

		public static int DOKill(this Component c) { return DOTween.Kill(c); }

		static Tweener Fade(object target, DOGetter<Color> getter, DOSetter<Color> setter, float end, float duration)
		{
			return Tweener.Make(target, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, end, duration, F);
		}

		// Fast turns the short way round on each axis; FastBeyond360 goes from the start angles to the end ones as given.
		static Tweener Rotate(Transform t, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 end, float duration, RotateMode mode)
		{
			return new Tweener(t, duration, () => {
				Vector3 start = Euler(getter()), change = end - start;
				if (mode == RotateMode.Fast) change = new Vector3(Wrap(change.x), Wrap(change.y), Wrap(change.z));
				return x => setter(Quaternion.Euler(start + change * x));
			});
		}

		// Swings out to the punch and back, 'vibrato' half-swings fading to the start; elasticity scales the swings back.
		static Tweener Punch(Transform t, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return new Tweener(t, duration, () => {
				Vector3 start = getter();
				return x => {
					float k = (float)Math.Sin(Math.Min(x, 1f) * Math.PI * Math.Max(1, vibrato)) * (1f - Math.Min(x, 1f));
					setter(start + punch * (k < 0 ? k * elasticity : k));
				};
			});
		}

		static Tweener FollowPath(Transform t, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] points, float duration)
		{
			return new Tweener(t, duration, () => {
				Path path = new Path(getter(), points);
				return x => setter(path.Point(x));
			});
		}

		static Quaternion LocalRotation(Transform t) { return t.parent == null ? t.rotation : t.parent.rotation.Inverse() * t.rotation; }
		static void SetLocalRotation(Transform t, Quaternion q) { t.rotation = t.parent == null ? q : t.parent.rotation * q; }

		// Euler angles in degrees (0..360) of a rotation made as Unity does: Z, then X, then Y.
		static Vector3 Euler(Quaternion q)
		{
			double sx = Math.Max(-1.0, Math.Min(1.0, 2.0 * (q.w * q.x - q.y * q.z)));
			if (Math.Abs(sx) > 0.99999) return new Vector3(Deg(Math.Asin(sx)), Deg(2.0 * Math.Atan2(q.y, q.w)), 0f);
			double y = Math.Atan2(2.0 * (q.w * q.y + q.x * q.z), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
			double z = Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
			return new Vector3(Deg(Math.Asin(sx)), Deg(y), Deg(z));
		}

		static float Deg(double rad) { return (float)((rad * 180.0 / Math.PI + 360.0) % 360.0); }
		static float Wrap(float deg) { deg %= 360f; return deg > 180f ? deg - 360f : deg < -180f ? deg + 360f : deg; }

		static float F(float a, float b, float x) { return a + (b - a) * x; }
		static Vector2 V2(Vector2 a, Vector2 b, float x) { return a + (b - a) * x; }
		static Vector3 V3(Vector3 a, Vector3 b, float x) { return a + (b - a) * x; }
		static Color C(Color a, Color b, float x) { return new Color(F(a.r, b.r, x), F(a.g, b.g, x), F(a.b, b.b, x), F(a.a, b.a, x)); }
	}
}
