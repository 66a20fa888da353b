using System.Collections;
using Assets.Code.Models;
using Assets.Code.Screens;
using com.beltelor.LORVARELGame.Init;
using System;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The shared end of the game's start: ads, then screens on the first world, then purchases, one
  /// frame each, then the menu background, ground and music. Each stage is reported as it is reached.
  /// </summary>
  public abstract class MainController<Ads, Screens, Purchases>
    where Ads : AdsInitPart where Screens : ScreensInitPart where Purchases : PurchasesInitPart {
    protected static IEnumerator init(
      StageReporting<InitStageName> stageReporting, GameType.DataForGameType gameData, ScreensBinding screens,
      SpriteRenderer background, Ferr2DT_PathTerrain menuTerrain, AudioSource backgroundAudio,
      ModelsInitPart models, Fn<Ads> createAds, Fn<IRxRef<WorldModel>, Ads, Screens> createScreens,
      Fn<Screens, Purchases> createPurchases, Sprite startScreenBackground
    ) {
      stageReporting.report(InitStageName.MainInitAds);
      var ads = createAds();
      ads.init();
      yield return null;

      stageReporting.report(InitStageName.MainInitScreens);
      var selectedWorld = RxRef.a(models.wModels[0]);
      // Shows the start screen.
      var screensPart = createScreens(selectedWorld, ads);
      screensPart.init();
      yield return null;

      stageReporting.report(InitStageName.MainInitPurchases);
      createPurchases(screensPart).init();
      yield return null;

      stageReporting.report(InitStageName.MainInitRest);
      background.sprite = startScreenBackground;
      menuTerrain.gameObject.SetActive(true);
      backgroundAudio.Play();
      stageReporting.report(InitStageName.GC);
      GC.Collect();
    }
  }
}
