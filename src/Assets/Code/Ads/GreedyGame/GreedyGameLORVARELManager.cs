/*
 * Connects the GreedyGame SDK to the game. The manager waits for the listener's availability
 * signal before requesting anything. Once it arrives, it fetches four float units, each completing
 * its own promise with a FloatUnit. It also fetches three native unit id lists into the static
 * texture lists of the billboard, coin and finish-flag ads, and resolves the main logo from its
 * unit id. Each fetch wraps the SDK callback in a future that completes on the main thread.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Functional;
using GreedyGame.Runtime;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// Typed wrapper that keeps native unit ids apart from float unit ids; ToString gives, for
  /// example, GreedyGameNativeUnitId[abc].
  /// </summary>
  public struct GreedyGameNativeUnitId {
    public readonly string value;

    public GreedyGameNativeUnitId(string value) {
      this.value = value;
    }

    public override string ToString() { return string.Format("{0}[{1}]", "GreedyGameNativeUnitId", value); }

    
    public static GreedyGameNativeUnitId a(string value) { return new GreedyGameNativeUnitId(value); }
  }
  public struct GreedyGameFloatUnitId {
    public readonly string value;

    public GreedyGameFloatUnitId(string value) {
      this.value = value;
    }

    public override string ToString() { return string.Format("{0}[{1}]", "GreedyGameFloatUnitId", value); }

    
    public static GreedyGameFloatUnitId a(string value) { return new GreedyGameFloatUnitId(value); }
  }
  /// <summary>
  /// Forwards each IGreedyGameAgent call unchanged to the SDK agent, so other code can depend on
  /// the interface instead.
  /// </summary>
  public class RealGreedyGameAgent : IGreedyGameAgent {
    private readonly GreedyGameAgent agent;

    public RealGreedyGameAgent(GreedyGameAgent agent) {
      this.agent = agent;
    }

    public void init(IAgentListener listener) { agent.init(listener); }
    public void getFloatUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) { agent.getFloatUnitTexture(unit_id, listener); }
    public void getNativeUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) { agent.getNativeUnitTexture(unit_id, listener); }
    public void showEngagementWindow(string unit_id) { agent.showEngagementWindow(unit_id); }
  }
  
  public class GreedyGameLORVARELManager {
    /// <summary>
    /// A fetched float unit's texture, plus what is needed to react to a tap: clicked opens the SDK
    /// engagement window for this unit id.
    /// </summary>
    public struct FloatUnit {
      public readonly Texture2D texture;
      public readonly GreedyGameFloatUnitId id;
      private readonly IGreedyGameAgent agent;

      public FloatUnit(Texture2D texture, GreedyGameFloatUnitId id, IGreedyGameAgent agent) {
        this.texture = texture;
        this.id = id;
        this.agent = agent;
      }

      public void clicked() { agent.showEngagementWindow(id.value); }
    }
    
    /// <summary>
    /// Resolved from values.mainLogoUnitId, but only after availability, via the float-unit getter.
    /// </summary>
    public readonly Future<Texture2D> mainLogoF;

    /// <summary>
    /// Get/set views over the ad classes' static texture lists, so fetchTextures can append to any
    /// of them without knowing the class.
    /// </summary>
    private readonly Ref<System.Collections.Immutable.ImmutableList<Texture2D>> billboardRef;
    private readonly Ref<System.Collections.Immutable.ImmutableList<Texture2D>> coinRef;
    private readonly Ref<System.Collections.Immutable.ImmutableList<Texture2D>> finishFlagRef;

    /// <summary>
    /// Matches the signature of both SDK texture getters, so fetchTexture serves float and native
    /// units alike.
    /// </summary>
    private delegate void Fetch(string unitId, GreedyGameAgent.AdunitListener listener);

    public GreedyGameLORVARELManager(GreedyGameInstance gg, GreedyGameValues values) {
      // Future that completes once the listener reports availability; the fetches in onComplete
      // and the main logo are both chained on it.
      var availableF = gg.listener.available
        .collect(available => available.opt(F.unit));

      billboardRef = Ref.a(() => GreedyGameBillboard.textures, v => GreedyGameBillboard.textures = v);
      coinRef = Ref.a(() => GreedyGameCoin.textures, v => GreedyGameCoin.textures = v);
      finishFlagRef = Ref.a(() => GreedyGameFinishFlag.textures, v => GreedyGameFinishFlag.textures = v);

      // If we don't wait until available is emitted, GG is not going to initalize properly.
      availableF.onComplete(_ => {
        fetchAndSetFloatUnit(
          values.floatUnitIdStart, global::Code.Ads.GreedyGame.GreedyGameFloatUnitStart.fetched, gg.agent
        );
        fetchAndSetFloatUnit(
          values.floatUnitIdLevelSelect, global::Code.Ads.GreedyGame.GreedyGameFloatUnitLevelSelect.fetched, gg.agent
        );
        fetchAndSetFloatUnit(
          values.floatUnitIdCarSelect, global::Code.Ads.GreedyGame.GreedyGameFloatUnitCarSelect.fetched, gg.agent
        );
        fetchAndSetFloatUnit(
          values.floatUnitIdFinish, global::Code.Ads.GreedyGame.GreedyGameFloatUnitLevelFinish.fetched, gg.agent
        );
        fetchTextures(gg.agent.getNativeUnitTexture, values.billboardNativeUnitIds, billboardRef);
        fetchTextures(gg.agent.getNativeUnitTexture, values.coinNativeUnitIds, coinRef);
        fetchTextures(gg.agent.getNativeUnitTexture, values.finishFlagNativeUnitIds, finishFlagRef);
      });

      // zip waits for both the unit id and availability, keeps only the id, then starts the
      // float-unit fetch for it.
      mainLogoF = values.mainLogoUnitId
        .toFuture()
        .zip(availableF, Fn.keep1stArg)
        .flatMap(id => fetchTexture(id.value, gg.agent.getFloatUnitTexture));
    }

    /// <summary>
    /// Completes the given promise once, with the texture, the id wrapped as a
    /// GreedyGameFloatUnitId and the agent, so the FloatUnit can later open the engagement window.
    /// </summary>
    private void fetchAndSetFloatUnit(
      string id, Promise<FloatUnit> promise, IGreedyGameAgent agent
    ) {
      fetchTexture(id, agent.getFloatUnitTexture)
        .onComplete(tex => promise.complete(new FloatUnit(tex, GreedyGameFloatUnitId.a(id), agent)));
    }

    /// <summary>
    /// True as soon as at least one billboard or coin texture has arrived; finish-flag textures are
    /// not counted.
    /// </summary>
    public bool nativeAdsAvailable { 
      get { return billboardRef.value.nonEmpty() || coinRef.value.nonEmpty(); }
    }

    /// <summary>
    /// The texture check uses Unity's implicit bool, so a null or destroyed texture leaves the
    /// future incomplete while still logging "done". A real texture completes the promise on the
    /// main thread.
    /// </summary>
    static Future<Texture2D> fetchTexture(string unitId, Fetch fetch) {
      return Future.a<Texture2D>(promise => {
        if (Log.d.isDebug()) Log.d.debug($"GreedyGame fetch for unit '{unitId}' starting.");
        fetch(unitId, (_, texture) => {
          // yep, we need to do this...
          if (texture) ASync.OnMainThread(() => promise.complete(texture), true);
          if (Log.d.isDebug()) Log.d.debug($"GreedyGame fetch for unit '{unitId}' done, texture='{texture}'.");
        });
      });
    }

    /// <summary>
    /// Starts one fetch per id, all at once; textures are appended in arrival order, so list order
    /// need not match ids order. A fetch that never completes adds nothing.
    /// </summary>
    static void fetchTextures(
      Fetch fetch, System.Collections.Immutable.ImmutableArray<GreedyGameNativeUnitId> ids,
      Ref<System.Collections.Immutable.ImmutableList<Texture2D>> target
    ) {
      foreach (var id in ids) {
        fetchTexture(id.value, fetch)
          .onComplete(texture => {
            // Read-modify-write through the Ref swaps in a new immutable list with the texture
            // added.
            target.value = target.value.Add(texture);
            if (Log.d.isDebug()) Log.d.debug($"GreedyGame fetch for {id} done, {target.value.Count} textures loaded.");
          });
      }
    }
  }
}
