/*
 * Start-up stage names, from fetching configs through ads, screens and purchases to GC.
 */
namespace Assets.Code.Init {
  public enum InitStageName {
    StartFetchConfigs, WaitingForConfigs, ParsingGameConfig, 
    InitLORVARELGame, MiscInit, ModelsInit, BatchInit, 
    LORVARELAdsInit, MainInitAds, MainInitScreens, MainInitPurchases, MainInitRest,
    GC,
  }
}
