/*
 * Stands in for the GreedyGame agent by serving textures from a future dictionary keyed by unit
 * id. The constructor zips the listener promise, which init completes, with the textures future,
 * so onAvailable fires only once both exist, whichever arrives first.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using GreedyGame.Runtime;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /**
   * Fake greedy game agent which is used in unity editor to not break ad flow with ads.
   **/
  public class FakeGreedyGameAgent : IGreedyGameAgent {
    /** Provides dictionary which contains [TEST_UNIT_IDs => Textures] **/
    Future<Dictionary<string, Texture2D>> texturesF;

    /// <summary>
    /// Completed by init; its future feeds the zip set up in the constructor.
    /// </summary>
    readonly Promise<IAgentListener> listenerP;

    public FakeGreedyGameAgent(Future<Dictionary<string,Texture2D>> texturesF) {
      if (shouldLog) log($"constructor({texturesF})");
      this.texturesF = texturesF;
      var listenerF = Future<IAgentListener>.async(out listenerP);
      // debug
      texturesF.onComplete(textures => {
        if (shouldLog) log($"textures complete: {textures.asDebugString()}");
      });

      // wait for listener & textures before trigerring
      listenerF.zip(texturesF).onComplete(tuple => {
        if (shouldLog) log("listener & textures complete");
        // _1 is the listener passed to init; the textures in _2 are not used here.
        tuple._1.onAvailable();
      });
    }

    public void init(IAgentListener listener) {
      if (shouldLog) log($"{nameof(init)}({listener})");
      listenerP.complete(listener);
    }

    /// <summary>
    /// Defers the callback until the textures are loaded; an id missing from the dictionary makes
    /// the indexer throw inside that callback.
    /// </summary>
    void getUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) {
      texturesF.onComplete(textures => {
        listener(unit_id, textures[unit_id]);
      });
    }

    public void getFloatUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) =>
      getUnitTexture(unit_id, listener);

    public void getNativeUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) =>
      getUnitTexture(unit_id, listener);

    /// <summary>
    /// Only logs; no window is shown.
    /// </summary>
    public void showEngagementWindow(string unit_id) => log($"{nameof(showEngagementWindow)}({unit_id})");

    static bool shouldLog => Log.d.isDebug();
    static void log(object o) => Log.d.debug($"{nameof(FakeGreedyGameAgent)}: {o}");
  }
}
