using System.Linq;
using Assets.Code.Currency;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests {
  public class FuelTests {
    /// <summary>The game's start on the example's scene, its first world raceable, on level 1 with the car falling.</summary>
    static GameStart raceFalling() {
      var game = StartScene.build();
      new RaceScene(30, game);
      Engine.frames(10);
      RaceScene.playFirstLevel(game);
      Physics2D.gravity = new Vector2(0, -9.81f);
      return game;
    }

    static void dies(GameStart game) => RaceScene.runUntil(() => game.screens.revive.gameObject.activeSelf, 5);

    [Fact]
    public void Fuel_from_the_start_a_death_costs_10_and_the_refill_is_bought() {
      Kit.newRun();
      var game = raceFalling();
      var counter = game.additionalButtonsPanel.GetComponentInChildren<GameEnergyView>(true);
      dies(game);
      Assert.Equal("90/100", counter.get<Text>("amount").text);

      // Given up: the counter's buy button opens the energy tab; the refill, paid, fills the tank.
      Engine.click(game.screens.revive.cancel.gameObject);
      Engine.click(counter.get<UIClickForwarder>("buyButton").gameObject);
      var tab = game.screens.allScreens.OfType<ShopScreen>().Single().buyEnergyTab;
      Assert.Equal("90", tab.fuel.text);
      game.billing.get.markPaid(game.gameData.refillFuel);
      Engine.click(tab.buyButton.button.gameObject);
      Assert.Equal("100/100", counter.get<Text>("amount").text);
      Assert.Equal("10", game.analytics.flurry.sent.Single(e => e.name == "Buy_Energy_IAP").parameters["iap_value"]);
      Assert.Equal("PurchaseComplete", game.analytics.beltarix.sent.Last(e => e.name == "Store_IAP").parameters["IAP_action"]);
      Kit.noExceptions();
    }

    [Fact]
    public void Fuel_rules_death_cost_floor_refill_over_time_kept_in_prefs_and_infinite_fuel() {
      Engine.reset();
      var settings = new AdvancedSettings(fuelDecreaseOnDeath: 10, fuelRestoreTime: 180.seconds(), fuelCanRunOut: true);
      var infinite = RxRef.a(false);
      var fuel = new AdvancedGameModel(settings, infinite);
      // Full for a minute: the refill counts from the death.
      fuel.refillFrom.value = fuel.refillFrom.value.AddSeconds(-60);
      fuel.died();
      Assert.Equal(90, fuel.currentFuel.value);
      fuel.refillFrom.value = fuel.refillFrom.value.AddSeconds(-9);
      Engine.runFor(1);
      Assert.Equal(95, fuel.currentFuel.value);

      // The game reopened nine seconds later: the time closed counts, up to a full tank and no further.
      fuel.refillFrom.value = fuel.refillFrom.value.AddSeconds(-9);
      var reopened = new AdvancedGameModel(settings, infinite);
      Engine.runFor(1);
      Assert.Equal(100, reopened.currentFuel.value);
      reopened.refillFrom.value = reopened.refillFrom.value.AddSeconds(-60);
      reopened.refill();
      Assert.Equal(100, reopened.currentFuel.value);

      // Ten deaths leave 0, and no death goes below it; with infinite fuel a death costs nothing.
      for (var i = 0; i < 11; i++) reopened.died();
      Assert.Equal(0, reopened.storedFuel.value);
      reopened.fill();
      infinite.value = true;
      reopened.died();
      Assert.Equal(100, reopened.storedFuel.value);
    }

    [Fact]
    public void Fuel_run_out_reports_first_once_a_level_start_opens_the_energy_tab_unpaid_fails_video_fills() {
      Kit.newRun();
      PlayerPrefs.SetInt("fuel", 10);
      var game = raceFalling();
      var s = game.screens;
      dies(game);
      Engine.click(s.revive.reviveByAd.gameObject);
      dies(game);
      var outs = game.analytics.flurry.sent.Where(e => e.name.EndsWith("out_of_energy")).ToList();
      Assert.Equal(new[] { "out_of_energy", "first_out_of_energy", "out_of_energy" }, outs.Select(e => e.name));
      Assert.Equal(("Meadow", "1"), (outs[0].parameters["current_world"], outs[0].parameters["current_level"]));

      // The race ended out of fuel; a level start with no fuel loads nothing: the shop opens on its energy tab.
      Engine.click(s.revive.cancel.gameObject);
      Engine.frame();
      Assert.Equal("Yes", game.analytics.beltarix.sent.Last(e => e.name == "Race_End").parameters["Out_Of_Energy"]);
      var loads = 0;
      SceneManager.sceneLoaded += (_, __) => loads++;
      Engine.click(s.levelFinished.currentScreen.restartButton);
      Engine.frame();
      var shop = s.allScreens.OfType<ShopScreen>().Single();
      Assert.Equal(0, loads);
      Assert.True(shop.gameObject.activeSelf && shop.buyEnergyTab.root.activeSelf);

      // Unpaid: the purchase fails and the fuel stays at 0.
      Engine.click(shop.buyEnergyTab.buyButton.button.gameObject);
      var dialog = game.dialogsParent.GetComponentInChildren<DialogBinding>();
      Assert.StartsWith("Purchase failed", dialog.get<Text>("text").text);
      var store = game.analytics.beltarix.sent.Last(e => e.name == "Store_IAP").parameters;
      Assert.Equal(("Energy", "PurchaseFailed"), (store["IAP_type"], store["IAP_action"]));
      Engine.click(dialog.get<GameObject>("button1"));
      Assert.Equal("0", shop.buyEnergyTab.fuel.text);

      // The video refill shows while a rewarded video is available; its click fills the tank.
      Assert.False(shop.buyEnergyTab.watchVideo.gameObject.activeSelf);
      game.ads.rewardedAvailable.value = true;
      Engine.click(shop.buyEnergyTab.watchVideo.gameObject);
      Assert.Equal("100", shop.buyEnergyTab.fuel.text);
      Assert.Contains("Buy_Energy_Ads", game.analytics.flurry.names);
      Kit.noExceptions();
    }
  }
}
