// Stand-in for DOTween: the ease types and their curves.
using System;

namespace DG.Tweening {
	public enum Ease {
		Unset, Linear,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic, InOutCubic,
		InBounce, OutBounce, InOutBounce
	}

	static class Easing {
		/// <summary>
		/// Each family after Linear takes three entries: In, Out, InOut. Out mirrors In, and InOut
		/// runs In on the first half and Out on the second.
		/// </summary>
		public static float evaluate(Ease ease, float t) {
			if (ease <= Ease.Linear) return t;
			var index = (int) ease - (int) Ease.InQuad;
			Func<float, float> easeIn = familyIn(index / 3);
			switch (index % 3) {
				case 0: return easeIn(t);
				case 1: return 1 - easeIn(1 - t);
				default: return t < 0.5f ? easeIn(t * 2) / 2 : 1 - easeIn((1 - t) * 2) / 2;
			}
		}

		static Func<float, float> familyIn(int family) {
			switch (family) {
				case 0: return t => t * t;
				case 1: return t => t * t * t;
				default: return t => 1 - bounceOut(1 - t);
			}
		}

		static float bounceOut(float t) {
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
			if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
			return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
		}
	}
}
