// Stand-in for the outside library's two-colour vertical gradient on a UI graphic.
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.gradient {
  public class GradientSimple : MonoBehaviour {
    public Color topColor = Color.white, bottomColor = Color.black;
  }
}
