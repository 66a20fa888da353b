// Stand-in for DOTween: the ease types and their curves.
namespace DG.Tweening {
	/// <summary>
	/// DOTween's real enum has many more eases, such as InSine and InOutBack.
	/// </summary>
	public enum Ease { Linear, OutQuad, OutCubic, OutBounce }

	static class Easing {
		public static float evaluate(Ease ease, float t) {
			switch (ease) {
				case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
				case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
				case Ease.OutBounce: return bounceOut(t);
				default: return t;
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
