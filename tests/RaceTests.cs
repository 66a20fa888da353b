/*
 * Plays races and screens in an engine run by Engine and Kit, using RaceScene for the level, car
 * and play screen, either alone or inside a game from StartScene.build. The tests drive the car
 * with goHeld and check its states, coins, stars, missions and mission popup, a fall with revive,
 * puzzle parts and camera events. They also cover native-ad textures, the level-select forwarder
 * with the finished screen, and the boost popup. Each test starts with Engine.reset or Kit.newRun
 * and ends with Kit.noExceptions.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Advanced;
using Assets.Code.Bindings;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Utils;
using Assets.Code.Modules.Puzzle;
using Assets.modules.code_events.Events;
using Assets.MiniScripts.CodeEvents;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine.UI;
using B = Assets.Code.Screens.PlayUI.DrasatorPlayUI.BoostType;
using Assets.Code.Endless;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Xunit;
using WorldLevelId = Assets.Code.Endless.PlayerMissions.WorldLevelId;
using S = Assets.Code.Screens.PlayScreen.PlayState;

namespace Tests {
  public class RaceTests {
    [Fact]
    public void Race_drive_to_finish_counts_coins_star_mission_and_wins() {
      Engine.reset();
      var r = new RaceScene(60);
      // The finish is at x 60, with a coin at x 20 and a star at x 30 on the way; the mission asks
      // for one coin.
      var coin = RaceScene.trigger(RaceScene.at("Coin", 20)); coin.tag = "coin";
      RaceScene.trigger(RaceScene.at("Star", 30)).AddComponent<AchievementStar>();
      var mission = new MissionDataWithDesc(
        new Assets.Code.Endless.MissionData(MissionType.CollectCoins, 1, F.none<WorldLevelId>(), new WorldLevelId(1, 1), F.none<WorldLevelId>()), "coin");
      r.init(mission.some());
      Assert.True(PlayScreen.instance.isSome);
      // The car spawns at x 0, checked to one decimal place.
      Assert.Equal(0, r.car.body.position.x, 1);

      r.ui.goHeld = true;
      // Holding go drives right until the state reaches WON; runUntil gives up after its default
      // 20 seconds.
      RaceScene.runUntil(() => r.ps.state.value == S.WON);
      Assert.Equal(new[] { S.PLAYING, S.FINISHED, S.WON }, r.states);
      Assert.True(r.car.body.position.x > 55);
      Assert.Equal(1, r.ps.achievementStars.value);
      var data = Assert.Single(r.finished);
      Assert.True(data.won);
      // The one coin shows both in the finish data and in the race's coin model.
      Assert.Equal(1, data.coins);
      Assert.Equal(1, r.coins.coins);
      // The mission popup modes arrive in order: shown, completed, then summarised.
      Assert.Equal(new[] { ScreenEventMission.PopupMode.ShowMission, ScreenEventMission.PopupMode.Complete, ScreenEventMission.PopupMode.Summary },
        r.events.OfType<ScreenEventMission>().Select(e => e.mode));
      Assert.True(r.ps.missionCompleted);

      // Leaving for another screen tears the race down.
      r.ps.disable(Kit.make<StartScreen>());
      Engine.frame();
      // Disabling for another screen clears the static play-screen instance and removes the play
      // UI, which is looked for among inactive children too.
      Assert.True(PlayScreen.instance.isNone);
      Assert.Null(r.ps.GetComponentInChildren<Assets.Code.Screens.PlayUI.PlayUI>(true));
      Kit.noExceptions();
    }
  
    [Fact]
    public void Race_fall_loses_offers_revive_overlay_pauses_and_continueGame_resumes() {
      Engine.reset();
      // A car without custom audio.
      var r = new RaceScene();
      // With no custom audio the car must still race and fall, which noExceptions checks at the
      // end.
      r.carPrefab.carSprites.customAudio = null;
      r.init();
      // Gravity is turned on only after init, so the car is placed first and then drops below -20.
      Physics2D.gravity = new Vector2(0, -9.81f);
      RaceScene.runUntil(() => r.ps.state.value != S.PLAYING, 5);
      Assert.Equal(S.LOST, r.ps.state.value);
      Assert.True(r.car.body.position.y < -20);
      // The first revive offer carries a revive count of 0.
      Assert.Equal(0, Assert.Single(r.events.OfType<ScreenEventOpenReviveScreen>()).reviveCount);
      Assert.False(r.ui.gameObject.activeSelf);

      // The revive screen opens over the race: time stops until the race is shown again.
      Assert.True(r.ps.disable(Kit.make<ReviveScreen>()));
      // disable returns true for the revive screen and stops time; re-activating the play screen
      // restores a time scale of 1.
      Assert.Equal(0, Time.timeScale);
      r.ps.gameObject.SetActive(true);
      Assert.Equal(1, Time.timeScale);

      // Gravity goes off again before continueGame, so the revived car, put back at height 0, does
      // not fall a second time.
      Physics2D.gravity = Vector2.zero;
      r.ps.continueGame();
      Assert.Equal(S.PLAYING, r.ps.state.value);
      Assert.Equal(0, r.car.body.position.y, 1);
      Assert.True(r.ui.gameObject.activeSelf);
      r.ui.goHeld = true;
      Engine.runFor(1);
      Assert.Equal(S.PLAYING, r.ps.state.value);
      Assert.True(r.car.body.position.x > 1);
      // One second of driving from the revive point does not reach the finish at the default x 60,
      // so no finish data is recorded.
      Assert.Empty(r.finished);
      Kit.noExceptions();
    }

    [Fact]
    public void Race_from_the_start_counts_puzzle_parts_per_world_moves_the_camera_offset_and_advances_missions() {
      Kit.newRun();
      var game = StartScene.build();
      var missions = game.gameData.playerMissions;
      // Resetting the funnel count makes the first funnel mission, Finish, the current one; the
      // second, Win, is tied to world level (1, 1).
      DrasatorPrefs.instance.missionFunnelMissonsCompleted.value = 0;
      missions.set("missionFunnel", new[] { new MissionDataEditor { type = MissionType.CompleteHighestLevel, description = "Finish" },
        new MissionDataEditor { type = MissionType.DontUsePowerup, description = "Win", hasMissionLevel = true, missionLevel = new WorldLevelId(1, 1) } });
      var r = new RaceScene(30, game);
      Engine.frames(10);
      RaceScene.playFirstLevel(game);
      // The shown description is the editor text followed by the world name and level: Finish plus
      // Meadow Level 1.
      Assert.Equal("Finish Meadow Level 1", r.ps.get<Option<MissionDataWithDesc>>("currentMission").get.description);
      // Placed after the level has loaded, so it lies at x 10 of the built level.
      RaceScene.trigger(RaceScene.at("Puzzle part", 10)).AddComponent<PuzzleBox>();

      Engine.runFor(2);
      var y = r.ps.camera.transform.position.y;
      // An offset of 10 upward over 0.1 seconds, given a full second to finish, moves the camera
      // from y to y + 10.
      Kit.make<MoveCameraOffsetOverTime>().set("_offset", new Vector3(0, 10, 0)).set("_duration", 0.1f).onEvent();
      Engine.runFor(1);
      Assert.Equal(y + 10, r.ps.camera.transform.position.y, 1);

      r.ui.goHeld = true;
      RaceScene.runUntil(() => game.screens.levelFinished.gameObject.activeSelf);
      Assert.Equal(1, game.gameData.worlds[0].puzzlePartsCollected.value);
      // The part counts for the first world and is saved under a key built from the world name.
      Assert.Equal(1, PlayerPrefs.GetInt("puzzle|Meadow"));

      // The completed mission makes way for the next one in the next race, which is not ended yet.
      Engine.runFor(1.1f);
      // After the 1.1 seconds have run, restarting starts the next race with the second funnel
      // mission, since the first was completed.
      Engine.click(game.screens.levelFinished.currentScreen.restartButton);
      Engine.frame();
      Assert.Equal("Win Meadow Level 1", r.ps.get<Option<MissionDataWithDesc>>("currentMission").get.description);
      Engine.runFor(1.1f);
      Assert.False(r.ps.missionCompleted);
      Kit.noExceptions();
    }

    [Fact]
    public void Race_from_the_start_shows_the_mission_popup_then_completed_and_hides_it_when_left() {
      Kit.newRun();
      var game = StartScene.build();
      // A funnel count of 0 makes the single coin mission current.
      DrasatorPrefs.instance.missionFunnelMissonsCompleted.value = 0;
      game.gameData.playerMissions.set("missionFunnel",
        new[] { new MissionDataEditor { type = MissionType.CollectCoins, goal = 1, description = "Collect a coin" } });
      var r = new RaceScene(60, game);
      Engine.frames(10);
      RaceScene.playFirstLevel(game);
      RaceScene.trigger(RaceScene.at("Coin", 20)).tag = "coin";
      var popup = game.screens.missionPopup;
      Assert.False(popup.gameObject.activeSelf);
      Engine.runFor(1.1f);
      // The popup is hidden at first and shows the mission text once 1.1 seconds have run.
      Assert.True(popup.gameObject.activeSelf);
      Assert.Equal("Collect a coin", popup.text.text);

      r.ui.goHeld = true;
      RaceScene.runUntil(() => r.ps.missionCompleted);
      // On completion the popup text gains the suffix ": completed"; pressing home then hides the
      // popup.
      Assert.Equal("Collect a coin: completed", popup.text.text);
      Engine.click(r.ui.homeButton);
      Assert.False(popup.gameObject.activeSelf);
      Kit.noExceptions();
    }

    [Fact]
    public void CameraChaseEvent_and_reset_steer_the_race_camera() {
      Engine.reset();
      var r = new RaceScene().init();
      Engine.runFor(0.5f);
      var cam = r.ps.camera.transform;
      // With no chase the camera stays near the car's start, under x 10 after half a second.
      Assert.True(cam.position.x < 10);
      var target = RaceScene.at("Target", 100, 50);
      var chase = Kit.make<CameraChaseEvent>().set("transformToChase", target.transform).set("duration", 0.1f);
      chase.onEvent();
      Engine.runFor(1);
      // After a 0.1 second chase and a full second of run time, the camera sits at the target's x
      // and y within 0.5, with its z at -40.
      Kit.near(new Vector3(100, 50, -40), cam.position, 0.5f);
      Kit.make<CameraResetChaseEvent>().set("duration", 0.5f).onEvent();
      Engine.runFor(0.25f);
      // The reset runs over 0.5 seconds: a quarter second in, x is between 20 and 90, and after
      // another half second it is back under 10.
      Assert.InRange(cam.position.x, 20, 90);
      Engine.runFor(0.5f);
      Assert.True(cam.position.x < 10);
      Kit.noExceptions();
    }

    [Fact]
    public void GreedyGameNativeAd_replaces_texture_when_play_screen_is_initialised() {
      Kit.newRun();
      var r = new RaceScene();
      var ad = new Texture2D(4, 4);
      // Only the finish flag gets a texture, set before the sprites exist and before init.
      GreedyGameFinishFlag.textures = ImmutableList.Create(ad);
      var flag = adSprite<GreedyGameFinishFlag>();
      var coin = adSprite<GreedyGameCoin>();
      var billboard = adSprite<GreedyGameBillboard>();
      // All three sprites start with the shared own sprite, kept here to show that the coin is
      // left unchanged.
      var own = flag.sprite;
      r.init();
      Assert.Same(ad, flag.sprite.texture);
      // Without a texture the coin keeps its look and the billboard (DisableGameObject) is hidden.
      Assert.Same(own, coin.sprite);
      Assert.True(coin.gameObject.activeSelf);
      Assert.False(billboard.gameObject.activeSelf);
      Kit.noExceptions();
    }

    /// <summary>A native ad on a sprite of its own.</summary>
    internal static SpriteRenderer adSprite<A>() where A : GreedyGameNativeAd {
      var sr = Kit.make<SpriteRenderer>(typeof(A).Name);
      sr.sprite = own;
      // The object is inactive while the ad component is added and given its sprite, so
      // spriteToReplace is set before Unity runs the component's Awake and OnEnable.
      sr.gameObject.SetActive(false);
      sr.gameObject.AddComponent<A>().set("spriteToReplace", sr);
      sr.gameObject.SetActive(true);
      return sr;
    }

    /// <summary>
    /// Shared by every ad sprite, so a test can check with Assert.Same that an ad left a sprite as
    /// it was.
    /// </summary>
    static readonly Sprite own = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.one / 2);

    /// <summary>
    /// Counts the ticks forwarded to a screen element; BackLevelSelect claims back presses, so the
    /// two world screens answer back differently.
    /// </summary>
    class Ticker : MonoBehaviour, IScreenElementTick { public int ticks; public void tick() => ticks++; }
    class BackLevelSelect : LevelSelectScreen { public override bool handleBack() => true; }

    /// <summary>
    /// Builds an inactive template screen with two level buttons and a Ticker child; the forwarder
    /// clones it, which is why its copy is named with (Clone).
    /// </summary>
    static T levelSelect<T>(string name) where T : LevelSelectScreen {
      var go = new GameObject(name);
      go.SetActive(false);
      var screen = go.AddComponent<T>();
      screen.levelSelectPanel = go.AddComponent<LevelSelectPanelBase>();
      screen.levelSelectPanel.levelButtons = new[] { RaceScene.at("L1", 0, 0, go), RaceScene.at("L2", 0, 0, go) };
      RaceScene.at("Ticker", 0, 0, go).AddComponent<Ticker>();
      return screen;
    }

    [Fact]
    public void Level_screens_forward_per_world_start_levels_and_show_finished_buttons() {
      Engine.reset();
      var sc = new ScreenController(new GameObject("Background"));
      var events = new List<ScreenEvent>();
      sc.eventStream.subscribe(events.Add);
      // Makes world models with no IAP provider and a binding named W plus the number. World 2
      // gets the BackLevelSelect template, as its handleBack below shows.
      WorldModel world(uint nr) =>
        new WorldModel(F.none<com.beltelor.LORVARELGame.tlpiab.IAPStateProvider>(), Kit.make<WorldBinding>("W" + nr), ImmutableArray<CarsSkinModel>.Empty, null, nr);
      var selected = RxRef.a(world(1));
      var fwd = Kit.make<LevelSelectScreenForwarder>().set("worldScreens", new LevelSelectScreen[] {
        levelSelect<LevelSelectScreen>("World 1 levels"), levelSelect<BackLevelSelect>("World 2 levels") });
      var created = new List<ForwardedScreen>();
      var started = new List<LevelId>();
      fwd.levelStart.subscribe(started.Add);
      // bind creates the screen for the selected world at once and reports it to created.
      fwd.bind(sc, selected, null, RxRef.a(B.NONE), null, created.Add);
      var first = fwd.currentScreen;
      Assert.Equal("World 1 levels(Clone)", first.name);
      Assert.Same(fwd.transform, first.transform.parent);
      fwd.enable(null);
      Assert.True(first.gameObject.activeSelf);
      Engine.click(first.levelSelectPanel.levelButtons[1]); // locked: no level of world 1 completed yet
      Engine.click(first.levelSelectPanel.levelButtons[0]);
      Assert.Equal(new[] { 0 }, started.Select(l => l.value));
      // The plain level-select screen does not claim back presses.
      Assert.False(fwd.handleBack());

      selected.value = world(2);
      // After a frame, the world-1 clone is destroyed, so it tests false, and a clone of the
      // world-2 template has taken its place.
      Engine.frame();
      Assert.False(first);
      var second = fwd.currentScreen;
      Assert.Equal(new ForwardedScreen[] { first, second }, created);
      second.enable();
      Engine.click(second.levelSelectPanel.levelButtons[0]);
      Assert.Equal(new[] { 0, 0 }, started.Select(l => l.value));
      Assert.True(fwd.handleBack());
      // Ticks are forwarded to the current screen's children: one call gives one tick.
      fwd.tick();
      Assert.Equal(1, second.GetComponentInChildren<Ticker>(true).ticks);
      fwd.disable();
      Assert.False(second.gameObject.activeSelf);

      // The finished screen shows its buttons after the star animations on a win, at once on a loss.
      var fin = StartScene.levelFinished(null);
      fin.init(selected.value, sc.eventStream, null, RxRef.a(B.NONE), null);
      // A result with 7 coins and a time of 12.5, which the screen shows as 12s.
      LevelCompletedData data(bool won) => new LevelCompletedData(won, 7, 0, 1, 0, 0, 0, 12.5f, 60, F.none<LevelCompletedAdvancedData>(),
        0, F.none<FinishPlace>(), EndlessLevel.GameMode.Normal);
      var exits = new List<(bool, bool)>();
      fin.refresh(new LevelId(0), data(true), F.none<AdvancedLevelResult>(), F.none<Tpl<GameCoinsModel, Assets.Code.Currency.GameCoinsView>>(), F.none<uint>(),
        (next, restart) => exits.Add((next, restart)));
      Assert.Equal("7", fin.coinsText.text);
      Assert.Equal("12s", fin.timeText.text);
      Assert.False(fin.buttons.activeSelf);
      // On a win the buttons appear only after the star animations: still hidden at 0.5 seconds,
      // shown by 1.1.
      Engine.runFor(0.5f);
      Assert.False(fin.buttons.activeSelf);
      Engine.runFor(0.6f);
      Assert.True(fin.buttons.activeSelf);
      Engine.click(fin.homeButton);
      // Home sends a car-select event and reports the exit as neither next nor restart.
      Assert.IsType<ScreenEventCarSelectClicked>(events.Last());
      Assert.Equal((false, false), exits.Single());
      fin.refresh(new LevelId(0), data(false), F.none<AdvancedLevelResult>(), F.none<Tpl<GameCoinsModel, Assets.Code.Currency.GameCoinsView>>(), F.none<uint>(), (n, rs) => { });
      Assert.True(fin.buttons.activeSelf);
      Assert.False(fin.nextButton.activeSelf);
      Kit.noExceptions();
    }

    class Popup {
      public readonly BoostPopup popup;
      public readonly Dictionary<B, DrasatorBoostModel> models = new Dictionary<B, DrasatorBoostModel>();
      public readonly Transform grid, tutorials;
      /// <summary>
      /// Each tuple gives a boost type, whether it is unlocked and whether its tutorial was seen.
      /// Every entry gets a model, an icon with on and off gradients and a tutorial card, listed in
      /// the order given.
      /// </summary>
      public Popup(params (B type, bool unlocked, bool seen)[] boosts) {
        var go = new GameObject("Popup");
        // Fields are set while the object is inactive, and it is activated at the end, after all
        // of them are in place.
        go.SetActive(false);
        popup = go.AddComponent<BoostPopup>();
        grid = RaceScene.at("Grid", 0, 0, go).transform;
        tutorials = RaceScene.at("Tutorials", 0, 0, go).transform;
        var hand = RaceScene.at("Hand", 0).AddComponent<SinusoidMove>();
        var list = new List<BoostPopup.BoostPopupData>();
        foreach (var (type, unlocked, seen) in boosts) {
          var model = models[type] = new DrasatorBoostModel(type, RxRef.a(unlocked));
          model.tutorialShown.value = seen;
          var icon = RaceScene.at(type + " icon", 0).AddComponent<BoostIconBinding>();
          icon.boostType = type;
          icon.boostEnabledGradient = RaceScene.at("On", 0, 0, icon.gameObject).transform;
          icon.boostDisabledGradient = RaceScene.at("Off", 0, 0, icon.gameObject).transform;
          var tutorial = RaceScene.at(type + " tutorial", 0).AddComponent<LoadingScreenBinding>();
          tutorial.title = tutorial.gameObject.AddComponent<Text>();
          list.Add(new BoostPopup.BoostPopupData { icon = icon, tutorial = tutorial });
        }
        popup.set("boostGrid", grid).set("boostList", list).set("tutorialParent", tutorials).set("animatedHandPrefab", hand)
          .set("raycastBlock", RaceScene.at("Block", 0, 0, go).AddComponent<Image>());
        go.SetActive(true);
      }
      /// <summary>
      /// Each call starts a new future that the popup completes with the chosen boost's model; the
      /// chosen icon is moved to (300, 0, 0).
      /// </summary>
      public Future<DrasatorBoostModel> init() =>
        Future<DrasatorBoostModel>.async(p => new BoostPopup.Init(popup, models, p, new Vector3(300, 0, 0)));
    }

    [Fact]
    public void BoostPopup_single_several_and_no_boosts() {
      Engine.reset();
      // One unlocked boost with its tutorial unseen: the tutorial, then the promise.
      var one = new Popup((B.BOOST, true, false), (B.ROCKET, false, false));
      var f = one.init();
      // With one unlocked boost, the tutorial opens at once with no grid choice, and the future
      // waits for the tap.
      Assert.True(one.tutorials.gameObject.activeSelf);
      Assert.Equal("New power up unlocked!", one.tutorials.GetComponentInChildren<LoadingScreenBinding>().title.text);
      Assert.False(f.value.isSome);
      Engine.click(one.tutorials.gameObject);
      Assert.Equal(B.BOOST, f.value.get.type);
      Assert.True(one.models[B.BOOST].tutorialShown.value);
      // Shown again on the same popup: its card alone, closed by the tap with no earlier one's.
      one.models[B.BOOST].tutorialShown.value = false;
      f = one.init();
      Engine.frame();
      // Only one tutorial card is present, so the card from the first init was removed.
      Assert.Single(one.tutorials.GetComponentsInChildren<LoadingScreenBinding>());
      Engine.click(one.tutorials.gameObject);
      Assert.Equal(B.BOOST, f.value.get.type);

      // Several: icons in the grid, only the unseen one lit with the hand and clickable.
      var several = new Popup((B.BOOST, true, true), (B.ROCKET, true, false), (B.JUMP, false, false));
      f = several.init();
      var icons = several.grid.GetComponentsInChildren<BoostIconBinding>();
      // Only unlocked boosts get icons, in the order given; the locked JUMP gets none.
      Assert.Equal(new[] { B.BOOST, B.ROCKET }, icons.Select(i => i.boostType));
      var (boost, rocket) = (icons[0], icons[1]);
      Assert.False(boost.boostEnabledGradient.gameObject.activeSelf);
      Assert.True(rocket.boostEnabledGradient.gameObject.activeSelf);
      Assert.NotNull(rocket.GetComponentInChildren<SinusoidMove>());
      // Tapping the already seen boost opens nothing.
      Engine.click(boost.gameObject);
      Assert.False(several.tutorials.gameObject.activeSelf);
      Engine.click(rocket.gameObject);
      Engine.frame();
      Assert.Null(rocket.GetComponentInChildren<SinusoidMove>());
      Assert.True(several.tutorials.gameObject.activeSelf);
      Engine.click(several.tutorials.gameObject);
      // Tapping the tutorial hides the other icon. The future then completes between 0.5 and 1.1
      // seconds later, with the chosen icon moved to x 300.
      Assert.False(boost.gameObject.activeSelf);
      Engine.runFor(0.5f);
      Assert.False(f.value.isSome);
      Engine.runFor(0.6f);
      Assert.Equal(B.ROCKET, f.value.get.type);
      Assert.Equal(300, rocket.transform.position.x, 1);
      // Initialised again: the earlier icons are gone.
      several.init();
      Engine.frame();
      // Two icons, not four, even counting inactive ones, so the icons from the earlier init are
      // gone.
      Assert.Equal(2, several.grid.GetComponentsInChildren<BoostIconBinding>(true).Length);

      // None unlocked: the promise stays pending.
      var none = new Popup((B.BOOST, false, false), (B.NONE, true, true));
      // Even the unlocked NONE entry gets no icon, so the grid stays empty and the future never
      // completes.
      f = none.init();
      Engine.runFor(1);
      Assert.False(f.value.isSome);
      Assert.Empty(none.grid.GetComponentsInChildren<BoostIconBinding>());

      // A race with none unlocked (a new player's first) leaves the popup hidden.
      none.popup.gameObject.SetActive(false);
      // The popup is hidden first and then given to the play UI prefab; initialising the race with
      // no boost unlocked must leave it hidden.
      var r = new RaceScene();
      ((Assets.Code.Screens.PlayUI.DrasatorPlayUI) r.world.playUIPrefab).boostPopup = none.popup;
      r.ps.initDrasator(none.models);
      r.init();
      Assert.False(none.popup.gameObject.activeSelf);
      Kit.noExceptions();
    }
  }
}
