// Stand-in for DOTween: the DOTweenAnimation component, a tween set up in the inspector.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public enum DOTweenAnimationType { None, Move, LocalMove, LocalRotate, Scale, Fade }

	/// <summary>
	/// Builds its tween on Start (paused unless autoPlay) from the settings; Fade works on a
	/// SpriteRenderer or an Image of this object.
	/// </summary>
	public class DOTweenAnimation : MonoBehaviour {
		public DOTweenAnimationType animationType;
		public float duration = 1, delay;
		public Ease easeType = Ease.OutQuad;
		public bool isFrom, autoPlay = true, isIndependentUpdate;
		public Vector3 endValueV3;
		public float endValueFloat;
		public Tween tween;

		public void Start() => CreateTween();

		public void CreateTween() {
			tween = build();
			if (tween == null) return;
			tween.SetDelay(delay).SetEase(easeType).SetUpdate(isIndependentUpdate);
			if (isFrom) ((Tweener) tween).From();
			if (!autoPlay) tween.Pause();
		}

		Tween build() {
			switch (animationType) {
				case DOTweenAnimationType.Move: return transform.DOMove(endValueV3, duration);
				case DOTweenAnimationType.LocalMove: return transform.DOLocalMove(endValueV3, duration);
				case DOTweenAnimationType.LocalRotate: return transform.DOLocalRotate(endValueV3, duration);
				case DOTweenAnimationType.Scale: return transform.DOScale(endValueV3, duration);
				case DOTweenAnimationType.Fade:
					var sprite = GetComponent<SpriteRenderer>();
					return sprite != null ? sprite.DOFade(endValueFloat, duration) : GetComponent<Image>().DOFade(endValueFloat, duration);
				default: return null;
			}
		}
	}
}
