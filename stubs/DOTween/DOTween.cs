// Stand-in for DOTween: the tween manager, driven by a hidden component's Update each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public static class DOTween {
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent driver;

		public static Sequence Sequence() => new Sequence();

		/// <summary>
		/// Starts managing a new tween. The driver is made on first use and kept across scene loads;
		/// when it was destroyed (the whole engine wiped), the tweens it drove go with it.
		/// </summary>
		internal static void add(Tween t) {
			if (driver == null) {
				tweens.Clear();
				driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
				Object.DontDestroyOnLoad(driver.gameObject);
			}
			tweens.Add(t);
		}

		/// <summary>Tweens inside a sequence are advanced by the sequence, so they leave the list.</summary>
		internal static void update(float delta, float unscaledDelta) {
			foreach (var t in tweens.ToArray())
				if (t.active && !t.inSequence) t.advance(t.unscaled ? unscaledDelta : delta);
			tweens.RemoveAll(t => !t.active || t.inSequence);
		}
	}

	public class DOTweenComponent : MonoBehaviour {
		public void Update() => DOTween.update(Time.deltaTime, Time.unscaledDeltaTime);
	}
}
