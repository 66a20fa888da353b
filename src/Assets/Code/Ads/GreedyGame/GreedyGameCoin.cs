/*
 * Coin native ad backed by its own static texture list; the empty onNoTexture override means a
 * missing texture triggers nothing.
 */
using System;
using System.Collections.Immutable;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame
{
    public class GreedyGameCoin : GreedyGameNativeAd
    {
        [NonSerialized]
        public static ImmutableList<Texture2D> textures = ImmutableList<Texture2D>.Empty;

        public override System.Collections.Generic.IList<Texture2D> textureSource => textures;

        protected override void onNoTexture() {
        }
    }
}
