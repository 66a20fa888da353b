/*
 * Billboard native ad that reads its textures from a static list shared by every billboard. When
 * no texture is available, the per-instance noFillMode decides whether to use the base no-texture
 * handling or keep the default texture.
 */
using System;
using System.Collections.Immutable;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame
{
    public class GreedyGameBillboard : GreedyGameNativeAd
    {
        public enum NoFillMode
        {
            DisableGameObject,
            LeaveDefaultTexture
        }

        /// <summary>
        /// The manager fills this list by appending fetched textures, replacing the immutable list
        /// each time.
        /// </summary>
        [NonSerialized]
        public static ImmutableList<Texture2D> textures = ImmutableList<Texture2D>.Empty;

        public override System.Collections.Generic.IList<Texture2D> textureSource => textures;
        [SerializeField]
        private NoFillMode noFillMode;

        protected override void onNoTexture() {
            if (noFillMode == NoFillMode.DisableGameObject) base.onNoTexture();
            else if (shouldLog) log("No texture, leaving default for game object");
        }
    }
}
