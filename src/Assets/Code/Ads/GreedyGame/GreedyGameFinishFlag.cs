/*
 * Finish-flag native ad exposing its class-wide static texture list, keeping the base class's
 * no-texture handling unchanged.
 */
using System;
using System.Collections.Immutable;

namespace Assets.Code.Ads.GreedyGame {
  public class GreedyGameFinishFlag : GreedyGameNativeAd {
    [NonSerialized]
    public static ImmutableList<UnityEngine.Texture2D> textures = ImmutableList<UnityEngine.Texture2D>.Empty;

    public override System.Collections.Generic.IList<UnityEngine.Texture2D> textureSource { get { return textures; } }
  }
}
