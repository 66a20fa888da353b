// Stand-in for DOTween: the DOTweenAnimation component, a tween set up in the inspector (the scripts only hold references to it).
using UnityEngine;

namespace DG.Tweening {
	public class DOTweenAnimation : MonoBehaviour {
	}
}
