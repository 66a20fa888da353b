using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Ads.GreedyGame {
  /**
   * Replaces texture of sprite in background to one of the ads.
   * Hack on top of hacks cause GG5 does not provide good api for textures.
   * <b>Not thread safe</b>
   **/
  public abstract class GreedyGameNativeAd : MonoBehaviour, IMB_Awake {
    // ReSharper disable once NotNullMemberIsNotInitialized
    [SerializeField] SpriteRenderer spriteToReplace;

    public abstract IList<Texture2D> textureSource { get; }

    public void Awake() {
      // The texture is picked only once the play screen reports it is initialized, not during
      // Awake itself.
      Screens.PlayScreen.onPlayScreenInitialized(ps => {
        var texture = textureSource.random();
        // When no texture is picked, the sprite keeps its own texture and onNoTexture runs.
        if (texture.isSome) {
          var t = texture.get;
          spriteToReplace.replaceSpriteTexture(t);
          if (shouldLog)
            Log.d.verbose($"Replaced texture with {t}");
        }
        else onNoTexture();
      });
    }

    /// <summary>
    /// Subclasses may override this. By default the whole game object is hidden.
    /// </summary>
    protected virtual void onNoTexture() {
      gameObject.SetActive(false);
      if (shouldLog)
        log("No texture, disabling game object.");
    }

    /// <summary>
    /// Checked before logging so the message strings are not built when verbose logging is off.
    /// </summary>
    protected bool shouldLog => Log.d.isVerbose();
    protected void log(object o) => Log.d.verbose($"[{nameof(GreedyGameNativeAd)}|{name}] {o}");
  }
}
