// Stand-in for DOTween: the shortcut extensions that tween transforms, sprites and images.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	/// <summary>
	/// Unlike DOTween's shortcuts, these take no snapping flag or RotateMode argument and do not
	/// set the tween's target.
	/// </summary>
	public static class ShortcutExtensions {
		static readonly Func<float, float, float, float> lerp = Mathf.LerpUnclamped;
		static readonly Func<Vector3, Vector3, float, Vector3> lerpV3 = Vector3.LerpUnclamped;

		/// <summary>Each Euler angle turns the short way round.</summary>
		static Vector3 lerpAngles(Vector3 a, Vector3 b, float t) =>
			a + new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z)) * t;

		static Color withAlpha(Color c, float a) {
			c.a = a;
			return c;
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
			new TweenerCore<Vector3>(() => target.position, v => target.position = v, endValue, duration, lerpV3);

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
			new TweenerCore<float>(
				() => target.localPosition.y,
				y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z),
				endValue, duration, lerp
			);

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
			new TweenerCore<Vector3>(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, lerpAngles);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
			new TweenerCore<Vector3>(() => target.localScale, v => target.localScale = v, endValue, duration, lerpV3);

		public static Tweener DOScale(this Transform target, float endValue, float duration) =>
			target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
			new TweenerCore<float>(() => target.color.a, a => target.color = withAlpha(target.color, a), endValue, duration, lerp);

		public static Tweener DOFade(this Image target, float endValue, float duration) =>
			new TweenerCore<float>(() => target.color.a, a => target.color = withAlpha(target.color, a), endValue, duration, lerp);
	}
}
