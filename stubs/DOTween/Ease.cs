// Stand-in for DOTween: the ease types and their curves.
using System;

namespace DG.Tweening {
	public enum Ease {
		Unset, Linear,
		InSine, OutSine, InOutSine,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart,
		InQuint, OutQuint, InOutQuint,
		InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic,
		InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce
	}

	static class Easing {
		/// <summary>
		/// Each family after Linear takes three entries: In, Out, InOut. Out mirrors In, and InOut
		/// runs In on the first half and Out on the second.
		/// </summary>
		public static float evaluate(Ease ease, float t) {
			if (ease <= Ease.Linear) return t;
			var family = (int) ease - (int) Ease.InSine;
			Func<float, float> easeIn = familyIn(family / 3);
			switch (family % 3) {
				case 0: return easeIn(t);
				case 1: return 1 - easeIn(1 - t);
				default: return t < 0.5f ? easeIn(t * 2) / 2 : 1 - easeIn((1 - t) * 2) / 2;
			}
		}

		static Func<float, float> familyIn(int family) {
			switch (family) {
				case 0: return t => 1 - (float) Math.Cos(t * Math.PI / 2);
				case 1: return t => t * t;
				case 2: return t => t * t * t;
				case 3: return t => t * t * t * t;
				case 4: return t => t * t * t * t * t;
				case 5: return t => t == 0 ? 0 : (float) Math.Pow(2, 10 * (t - 1));
				case 6: return t => 1 - (float) Math.Sqrt(1 - t * t);
				case 7: return t => t == 0 || t == 1 ? t : -(float) (Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
				case 8: return t => t * t * (2.70158f * t - 1.70158f);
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
