using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Cars;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Endless;
using Assets.Code.Screens.Coins;
using com.beltelor.LORVARELGame.Purchases;
using UnityEngine;

namespace Assets.Code.GameType {
  /// <summary>
  /// What every kind of game starts from: its worlds, its cars, its store items and the start
  /// screen background.
  /// </summary>
  [Serializable]
  public class DataForGameType {
    public WorldBinding[] worlds = new WorldBinding[0];
    public CarsGroup availableCars;
    public GameIAPs gameIAPs = new GameIAPs();
    public Sprite startScreenBackground;
  }

  /// <summary>
  /// Adds the coins and fuel views, the shop, daily rewards, coin packs and missions.
  /// </summary>
  [Serializable]
  public class DataForGameTypeDrasator : DataForGameType {
    [Serializable]
    public class CurrencyModule {
      public GameEnergyView GameEnergyView;
      public GameCoinsView gameCoinsView;
      public ShopScreen shopScreen;
      public DailyRewards dailyRewards;
      public List<VirtualCurrencyIAP> buyCoinsPacks = new List<VirtualCurrencyIAP>();
      public ImmutableList<VirtualCurrencyIAP> buyCoins => buyCoinsPacks.ToImmutableList();
    }

    public IAP refillFuel;
    public CurrencyModule currencyModule = new CurrencyModule();
    public PlayerMissions playerMissions = new PlayerMissions();
  }
}
