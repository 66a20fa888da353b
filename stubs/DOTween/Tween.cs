// Stand-in for DOTween: tweens, tweeners, sequences and their settings.
using System;
using System.Collections.Generic;

namespace DG.Tweening {
	public delegate void TweenCallback();

	/// <summary>
	/// Time model: elapsed counts from creation; the tween waits delay seconds, then
	/// runs duration seconds, then calls onComplete and is killed.
	/// </summary>
	public abstract class Tween {
		internal float delay, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal bool unscaled, started, completed, playing = true, active = true, inSequence;
		internal TweenCallback onComplete;

		public abstract float Duration();

		internal void advance(float delta) {
			if (playing) goTo(elapsed + delta);
		}

		internal void goTo(float time) {
			elapsed = time;
			if (elapsed < delay || completed || !active) return;
			if (!started) { started = true; startup(); }
			var duration = Duration();
			var position = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
			apply(Easing.evaluate(ease, position));
			if (position < 1) return;
			completed = true;
			onComplete?.Invoke();
			if (!inSequence) active = false;
		}

		internal virtual void startup() { }
		internal abstract void apply(float easedPosition);

		public void Kill() => active = false;
	}

	public abstract class Tweener : Tween {
		public abstract Tweener From();
	}

	/// <summary>Moves the value that getter/setter reach from its start to endValue.</summary>
	public class TweenerCore<T> : Tweener {
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly float duration;
		T startValue, endValue;
		bool isFrom;

		public TweenerCore(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) {
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
			DOTween.add(this);
		}

		public override float Duration() => duration;

		/// <summary>Sends the target to the end value at once; it then tweens back to where it was.</summary>
		public override Tweener From() {
			isFrom = true;
			startValue = endValue;
			endValue = getter();
			setter(startValue);
			return this;
		}

		internal override void startup() {
			if (!isFrom) startValue = getter();
		}

		internal override void apply(float easedPosition) => setter(lerp(startValue, endValue, easedPosition));
	}

	/// <summary>Tweens placed on a timeline; its own ease is Linear.</summary>
	public class Sequence : Tween {
		readonly List<(float at, Tween tween)> children = new List<(float, Tween)>();

		public Sequence() {
			ease = Ease.Linear;
			DOTween.add(this);
		}

		public override float Duration() {
			var duration = 0f;
			foreach (var (at, tween) in children) duration = Math.Max(duration, at + tween.delay + tween.Duration());
			return duration;
		}

		public Sequence Append(Tween t) => Insert(Duration(), t);

		public Sequence Insert(float atPosition, Tween t) {
			t.inSequence = true;
			children.Add((atPosition, t));
			return this;
		}

		internal override void apply(float easedPosition) {
			var time = easedPosition * Duration();
			foreach (var (at, tween) in children) tween.goTo(time - at);
		}
	}

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween {
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween {
			t.delay = delay;
			return t;
		}

		/// <summary>True makes the tween run on unscaled time, ignoring Time.timeScale.</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween {
			t.unscaled = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
			t.onComplete = action;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween {
			t.playing = false;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween {
			t.playing = true;
			return t;
		}
	}
}
