/*
 * Sets up the game once from the start scene and then hands control to the main controller. Start
 * keeps the object across level loads and runs init as a coroutine. Init reports each stage before
 * doing it, then builds the config, billing, dialogs, native ad textures, a future for ads being
 * switched off, the models, the missions and the ad source, and passes them all to
 * MainControllerDrasator.init. Each yield of null lets a frame pass between the heavier steps.
 * Pausing or quitting pushes the app-abandoned moment.
 */
using System.Collections;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.Services;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The start scene's component: builds the services (analytics, billing, ads and GreedyGame
  /// stand-ins), the dialogs and the models from its fields, then runs the game's init.
  /// </summary>
  public class GameStart : MonoBehaviour {
    public GameType.DataForGameTypeDrasator gameData = new GameType.DataForGameTypeDrasator();
    public ScreensBinding screens;
    public RateUs rateUs;
    public RectTransform additionalButtonsPanel;
    public SpriteRenderer background;
    public UIClickForwarder noAds;
    public bool isLevelTestMode;
    public OfferwallButtonPositions offerwall = new OfferwallButtonPositions();
    public Ferr2DT_PathTerrain menuTerrain;
    public AudioSource backgroundAudio;
    public ItemUnlockScreen[] unlockScreens = new ItemUnlockScreen[0];
    public DialogBinding dialogPrefab;
    public Transform dialogsParent;
    public GreedyGameValues greedyGameValues = new GreedyGameValues();
    /// <summary>
    /// What the fake GreedyGame agent serves for every configured unit.
    /// </summary>
    public Texture2D greedyGameTexture;
    /// <summary>
    /// The key that goes with the store that the billing options are built for.
    /// </summary>
    public string googlePlayPublicKey = "";
    /// <summary>
    /// Starts the game with the TD ads service (which has the offerwall) instead of the delayed ads.
    /// </summary>
    public bool beltarixAds;
    /// <summary>
    /// The remote config document (GameConfigCommon).
    /// </summary>
    [TextArea] public string configJson = "";

    public readonly StageReporting<InitStageName> stageReporting = new StageReporting<InitStageName>();
    public readonly LORVARELAnalytics analytics = new LORVARELAnalytics();
    /// <summary>
    /// None where the platform has no billing.
    /// </summary>
    public Option<BillingStandIn> billing { get; private set; }
    public LORVARELAds ads { get; private set; }
    public BeltarixApiStandIn beltarix { get; private set; }
    public ModelsInitPart models { get; private set; }

    void Start() {
      // Lives across level loads, with the objects placed under it.
      DontDestroyOnLoad(gameObject);
      StartCoroutine(init());
    }

    /// <summary>
    /// Only pausing reports; resuming pushes nothing.
    /// </summary>
    void OnApplicationPause(bool paused) { if (paused) DrasatorAnalytics.appAbandoned(); }
    void OnApplicationQuit() { DrasatorAnalytics.appAbandoned(); }

    IEnumerator init() {
      stageReporting.report(InitStageName.StartFetchConfigs);
      var lorvarelConfig = new DelayedInitSubsystem<LORVARELConfig>();
      stageReporting.report(InitStageName.WaitingForConfigs);
      // The subsystem is completed at once from configJson, so anything that waits on it resumes
      // straight away.
      lorvarelConfig.complete(new LORVARELConfig(configJson));
      yield return null;

      stageReporting.report(InitStageName.ParsingGameConfig);
      var parsed = Config.parse(configJson, GameConfigCommon.parser);
      // A parse error is only logged, and then the frame rate keeps its current value.
      foreach (var error in parsed.leftValue) Log.d.error($"Game config: {error}");
      foreach (var c in parsed.rightValue) Application.targetFrameRate = c.targetFPS;

      stageReporting.report(InitStageName.InitLORVARELGame);
      // None when iabOptions has nothing for this platform; every later use goes through map or
      // foreach, so without billing nothing subscribes.
      billing = PurchasesInitPart.iabOptions(new IAP.Store(IAP.StoreKind.GooglePlay, googlePlayPublicKey))
        .map(data => new BillingStandIn(data));

      stageReporting.report(InitStageName.MiscInit);
      var dialogFactory = new DialogFactory(dialogPrefab, dialogsParent);
      var v = greedyGameValues;
      // Every unit id from the float, main logo and native lists gets the same texture. Distinct
      // is needed because ToDictionary throws on a duplicate key, such as an id listed as both a
      // coin and a billboard unit.
      var textures = v.floatUnitIDs
        .Concat(v.mainLogoUnitId.map(id => id.value))
        .Concat(v.billboardNativeUnitIds.Concat(v.coinNativeUnitIds).Concat(v.finishFlagNativeUnitIds).Select(id => id.value))
        .Distinct().ToDictionary(id => id, _ => greedyGameTexture);
      var greedyGame = new GreedyGameLORVARELManager(
        new GreedyGameInstance(new FakeGreedyGameAgent(Future.successful(textures))), greedyGameValues
      );
      // Completes the first time the no-ads item reads as purchased and never completes without
      // billing. tryComplete lets later pushes of the same state pass without error.
      Promise<Unit> noAdsDisabledP;
      var noAdsDisabled = Future<Unit>.async(out noAdsDisabledP);
      foreach (var b in billing) b.getState(gameData.gameIAPs.noAds).isPurchased.subscribe(gameObject, p => {
        if (p.isSome) noAdsDisabledP.tryComplete(F.unit);
      });

      stageReporting.report(InitStageName.ModelsInit);
      models = new ModelsInitPart(gameData, billing.map(b => (IAPStateProvider) b), analytics, new Timing());
      yield return null;

      stageReporting.report(InitStageName.BatchInit);
      // The world titles go in the same order as the worlds.
      gameData.playerMissions.init(gameData.worlds.Select(w => w.iapData.defaultLanguageListing.title).ToArray());

      stageReporting.report(InitStageName.LORVARELAdsInit);
      var adsSubsystem = new DelayedInitSubsystem<LORVARELAds>();
      // With beltarixAds the ads property stays null and adsSubsystem is never completed or passed
      // on; the controller gets the API on the right side of the Either instead.
      if (beltarixAds) beltarix = new BeltarixApiStandIn();
      else {
        ads = new LORVARELAds();
        adsSubsystem.complete(ads);
      }

      // Yielding the controller's enumerator runs it as a nested coroutine, so init finishes only
      // when the controller's init does.
      yield return MainControllerDrasator.init(
        stageReporting, gameData, screens, billing.map(b => (ITLPIAB) b), F.opt(rateUs),
        additionalButtonsPanel, background, noAds, isLevelTestMode, offerwall, menuTerrain, backgroundAudio,
        unlockScreens.ToImmutableArray(), unlockScreens.Cast<IHasBuyWholeGameButton>().ToImmutableArray(),
        RxRef.a(false), models, analytics, dialogFactory, noAdsDisabled, greedyGame.mainLogoF, greedyGame.some(),
        beltarixAds
          ? F.right<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>>(F.some<IBeltarixApi>(beltarix))
          : F.left<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>>(adsSubsystem), lorvarelConfig
      );
    }
  }
}
