/*
 * References the double-coins click forwarder and its DOTween animation.
 */
using com.beltelor.LORVARELLib.Components;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Bindings {
  public class DoubleAdsBinding : MonoBehaviour {
    public UIClickForwarder doubleCoins;
    public DOTweenAnimation doubleAdAnimation;
  }
}
