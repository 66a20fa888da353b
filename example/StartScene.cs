// What the game's start scene holds, built in code: the start component with its game data, screens and views.
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Bindings;
using Assets.Code.Cars;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Endless;
using Assets.Code.Init;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

public static class StartScene {
  /// <summary>
  /// The array's order sets each world's number. Element i becomes world i+1, with IAP id
  /// "world"+(i+1) and car id "car"+(i+1).
  /// </summary>
  public static readonly string[] worldNames = { "Meadow", "Desert", "Snow", "Jungle", "Volcano" };

  const string config = @"{""rate-us"": {""delay-time"": 90}, ""native-ads-enabled"": false, ""target-fps"": 60,
    ""greedy-game-offerwall-more-expensive-than-banner"": false,
    ""general-settings"": {""always-refresh-banner"": true, ""show-banner-screens"": [""Play""], ""show-offerwall-screens"": {},
      ""start-screen"": {""more-games-enabled"": false, ""rate-us-enabled"": true}},
    ""init"": {""lorvarel-config-at-nth-level-load"": 1, ""lorvarel-ads-at-nth-level-load"": 1},
    ""analytics"": {""experiment-name"": """", ""required-ab-test-capabilities"": []}}";

  /// <summary>
  /// Builds the scene and returns its start component; the first frame starts the game.
  /// What lives across level loads sits under the start component's object, which the game keeps;
  /// the screens are a root of their own, which the screens part keeps.
  /// Prefabs and assets sit under an inactive object, as they are not in a scene.
  /// </summary>
  public static GameStart build() {
    Application.platform = RuntimePlatform.Android; // as a phone reports it
    // With a null parent the start object becomes a root. Its transform, kept, is the parent of
    // the assets, the canvas, the camera and the other objects that live across level loads.
    var start = add<GameStart>("Game start", null);
    var kept = start.transform;
    var assets = node("Assets", kept).transform;
    // Everything later added under assets is inactive in the hierarchy through this parent, as
    // prefabs would be.
    assets.gameObject.SetActive(false);
    var canvas = node("Canvas", kept).transform;
    // The MainCamera tag is what lets Camera.main find this camera. screens() reads Camera.main
    // for the play screen, so this line must run before start.screens is built.
    node("Main Camera", kept).AddComponent<Camera>().tag = "MainCamera";

    var data = start.gameData;
    data.availableCars = ScriptableObject.CreateInstance<CarsGroup>();
    data.availableCars.carList = new List<CarSprites>();
    // Example: index 1 "Desert" gives a world with prefix "Desert", IAP "world2" priced 99, and
    // car "car2" titled "Desert car". That car is the world's only car and is also added to
    // availableCars.
    data.worlds = worldNames.Select((name, i) => {
      var world = add<WorldBinding>(name, assets);
      world.prefix = name;
      world.iapData = new IAP("world" + (i + 1), IAP.Type.NonConsumable, name, 99);
      var car = add<CarSprites>(name + " car", assets);
      car.uniqueId = "car" + (i + 1);
      car.title = name + " car";
      world.cars = new[] { car };
      data.availableCars.carList.Add(car);
      return world;
    }).ToArray();
    data.gameIAPs.noAds = new IAP("no_ads", IAP.Type.NonConsumable, "No ads", 199);
    data.gameIAPs.fullGame = new IAP("full_game", IAP.Type.NonConsumable, "Full game", 499);
    data.refillFuel = new IAP("refill_fuel", IAP.Type.Standard, "Refill fuel", 99);
    data.startScreenBackground = art();
    // missionFunnel is a private field, so it is filled through set with a single mission: collect
    // 20 coins.
    data.playerMissions
      .set("missionFunnel", new[] { new MissionDataEditor { type = MissionType.CollectCoins, goal = 20, description = "Collect 20 coins" } });

    var currency = data.currencyModule;
    var energy = add<GameEnergyView>("Energy", assets);
    // set returns the same view, so the chained calls fill both private fields before the view is
    // stored on the currency module.
    currency.GameEnergyView = energy.set("amount", text("Amount", energy.transform)).set("buyButton", button("Buy", energy.transform));
    var coins = add<GameCoinsView>("Coins", assets);
    currency.gameCoinsView = coins.set("amount", text("Amount", coins.transform)).set("buyButton", button("Buy", coins.transform));
    // Three amounts give three days: day 1 pays 50 coins, day 2 pays 100 and day 3 pays 200.
    currency.dailyRewards = dailyRewards(assets, 50, 100, 200);
    currency.buyCoinsPacks = new List<VirtualCurrencyIAP> {
      new VirtualCurrencyIAP { iap = new IAP("coins_100", IAP.Type.Standard, "100 coins", 99), amount = 100 },
      new VirtualCurrencyIAP { iap = new IAP("coins_500", IAP.Type.Standard, "500 coins", 399), amount = 500 }
    };
    // Passing the pack count makes the shop build one buy button for each coins pack, here two.
    currency.shopScreen = shop(assets, currency.buyCoinsPacks.Count);

    start.screens = screens(assets);
    start.configJson = config;
    // The buttons panel, the no-ads button and the dialogs parent go under the canvas. The
    // background, terrain and music go straight under kept.
    start.additionalButtonsPanel = add<RectTransform>("Additional buttons", canvas);
    start.background = add<SpriteRenderer>("Background", kept);
    start.noAds = button("No ads", canvas);
    start.menuTerrain = add<Ferr2DT_PathTerrain>("Menu terrain", kept);
    // The menu terrain is built inactive.
    start.menuTerrain.gameObject.SetActive(false);
    start.backgroundAudio = add<AudioSource>("Music", kept);
    start.dialogPrefab = dialog(assets);
    start.dialogsParent = node("Dialogs", canvas).transform;
    start.greedyGameTexture = new Texture2D(4, 4);
    var gg = start.greedyGameValues;
    gg.floatUnitIdStart = "float-start";
    gg.floatUnitIdLevelSelect = "float-level-select";
    gg.floatUnitIdCarSelect = "float-car-select";
    gg.floatUnitIdFinish = "float-finish";
    return start;
  }

  /// <summary>
  /// The menu screens, saved hidden: the game shows them.
  /// </summary>
  static ScreensBinding screens(Transform assets) {
    var s = add<ScreensBinding>("Screens", null);
    var t = s.transform;
    s.background = node("Menu background", t);

    s.start = startScreen(t);
    s.worldSelect = worldSelect(t);

    // Each screen made with screen<T> starts inactive, and the game is left to show it.
    s.carSelect = screen<CarSelectScreenForwarder>("Car select", t);
    var ct = s.carSelect.transform;
    s.carSelect.next = button("Next", ct);
    var boost = add<BoostBinding>("Boost", ct);
    boost.boostName = text("Name", boost.transform);
    boost.lockedText = text("Locked", boost.transform);
    boost.levelNumber = text("Level", boost.transform);
    boost.plusIconActive = button("Plus", boost.transform).transform;
    boost.plusIconInactive = node("Plus off", boost.transform).transform;
    boost.unlockedGO = node("Unlocked", boost.transform);
    // boostRow and worldScreens are private fields. The car select screen gets a single Cars child
    // screen, built under the inactive assets.
    s.carSelect.set("boostRow", boost).set("worldScreens", new[] { add<ForwardedScreen>("Cars", assets) });

    // One child screen serves every world: worlds past the end of the list use the last one.
    s.levelSelect = screen<LevelSelectScreenForwarder>("Level select", t);
    var levels = add<LevelSelectScreen>("Levels", assets);
    levels.levelSelectPanel = add<LevelSelectPanelBase>("Panel", levels.transform);
    // Builds five buttons labelled "Level 1" to "Level 5". The panel stores their GameObjects, not
    // the click components.
    levels.levelSelectPanel.levelButtons = Enumerable.Range(1, 5).Select(i => button("Level " + i, levels.levelSelectPanel.transform).gameObject).ToArray();
    s.levelSelect.set("worldScreens", new[] { levels });

    s.levelFinished = screen<LevelFinishedScreenForwarder>("Level finished", t);
    s.levelFinished.set("worldScreens", new[] { levelFinished(assets) });

    s.play = screen<PlayScreen>("Play", t);
    // Relies on the camera tagged MainCamera in build; without that tag this field would be left
    // empty.
    s.play.camera = Camera.main;
    s.loading = screen<LoadingScreen>("Loading", t);
    s.puzzleSolveScreen = screen<PuzzleSolveScreen>("Puzzle", t);

    s.settings = settings(t);

    s.revive = screen<ReviveScreen>("Revive", t);
    s.revive.reviveByAd = button("Revive by ad", s.revive.transform);
    s.revive.cancel = button("Cancel", s.revive.transform);
    s.missionPopup = screen<MissionPopup>("Mission popup", t);
    s.missionPopup.text = text("Text", s.missionPopup.transform);
    return s;
  }

  internal static LevelFinishedScreenNoCoins levelFinished(Transform assets) {
    var fin = add<LevelFinishedScreenNoCoins>("Finished", assets);
    var ft = fin.transform;
    fin.title = text("Title", ft); fin.timeText = text("Time", ft); fin.coinsText = text("Coins", ft); fin.worldUnlockedText = text("World unlocked", ft);
    fin.buttons = node("Buttons", ft);
    // The next, restart and home buttons share the Buttons node and are stored as their
    // GameObjects.
    fin.nextButton = button("Next", fin.buttons.transform).gameObject;
    fin.restartButton = button("Restart", fin.buttons.transform).gameObject;
    fin.homeButton = button("Home", fin.buttons.transform).gameObject;
    return fin;
  }

  internal static StartScreen startScreen(Transform t) {
    var start = screen<StartScreen>("Start", t);
    var st = start.transform;
    start.start = button("Start", st);
    // start is a public field and is assigned directly. The other references are private and go
    // through set; each call returns the screen, which is why the chain can end in the return.
    return start.set("playButton", node("Play", st)).set("banner", node("Banner", st)).set("vootTv", node("Voot TV", st))
      .set("logo", add<Image>("Logo", st)).set("ggLogo", add<Image>("Sponsor logo", st))
      .set("offerwallButton", button("Offerwall", st));
  }

  internal static WorldSelectScreen worldSelect(Transform t) {
    var ws = screen<WorldSelectScreen>("World select", t);
    var wt = ws.transform;
    // One world button is built under the screen and kept in its private button field. Its index
    // and name texts and its lock and mission objects are children of it.
    var template = add<WorldButton>("World", wt);
    template.worldIcon = node("Icon", template.transform).transform;
    template.set("index", text("Number", template.transform)).set("worldName", text("Name", template.transform))
      .set("locked", node("Lock", template.transform)).set("missionLabel", node("Mission", template.transform));
    return ws.set("grid", node("Grid", wt)).set("button", template).set("scrollRect", add<ScrollRect>("Scroll", wt))
      .set("noAdsObjectsToDisable", new[] { node("No ads offer", wt) });
  }

  internal static SettingsScreen settings(Transform t) {
    var st = screen<SettingsScreen>("Settings", t);
    var set = st.transform;
    st.restorePurchases = button("Restore purchases", set);
    st.close = button("Close", set);
    st.redeemField = add<InputField>("Redeem code", set);
    // redeemCodeLine points at the input field's own object.
    return st.set("redeemCodeLine", st.redeemField.gameObject);
  }

  /// <summary>
  /// The daily reward panel: an entry for each day's coins, the claim button and the double-up sides.
  /// </summary>
  static DailyRewards dailyRewards(Transform assets, params int[] coins) {
    var d = add<DailyRewards>("Daily rewards", assets);
    d.coins = coins.ToList();
    // Builds one day entry for each coin amount, named from "Day 1" upward, so amounts 50, 100,
    // 200 give Day 1 to Day 3. Every entry has active and passive backgrounds, a checkmark and
    // three texts.
    d.days = coins.Select((_, i) => {
      var day = add<DailyRewardBinding>("Day " + (i + 1), d.transform);
      var t = day.transform;
      day.activeBackground = node("Active", t); day.passiveBackground = node("Passive", t); day.checkmark = node("Checkmark", t);
      day.dayTextActive = text("Day", t); day.dayTextPassive = text("Day passive", t); day.dayAmount = text("Amount", t);
      return day;
    }).ToList();
    d.claim = button("Claim", d.transform);
    // The left side is the plain collect and the right side is the double-up. Each is built the
    // same way by side().
    d.left = side("Collect", d.transform);
    d.right = side("Double", d.transform);
    return d;
  }

  static DailyRewardDoubleUpSide side(string name, Transform parent) {
    var s = add<DailyRewardDoubleUpSide>(name, parent);
    var t = s.transform;
    // Each side gets a single coin pile in its list.
    return s.set("button", button("Button", t)).set("coinPiles", new List<GameObject> { node("Coins", t) })
      .set("x2", text("x2", t)).set("amount", text("Amount", t)).set("collect", node("Collect", t)).set("watchVideo", node("Watch video", t));
  }

  static ShopScreen shop(Transform assets, int packs) {
    var shop = add<ShopScreen>("Shop", assets);
    var t = shop.transform;
    shop.coinsTab = node("Coins tab", t);
    shop.buyEnergyTab.root = node("Energy tab", t);
    shop.buyEnergyTab.fuel = text("Fuel", shop.buyEnergyTab.root.transform);
    shop.buyEnergyTab.buyButton = buyButton("Refill", shop.buyEnergyTab.root.transform);
    shop.buyEnergyTab.watchVideo = button("Watch video", shop.buyEnergyTab.root.transform);
    // Range(1, packs) makes packs 2 give "Pack 1" and "Pack 2" under the coins tab, and packs 0
    // give an empty list.
    shop.buyCoinsButtons = Enumerable.Range(1, packs).Select(i => buyButton("Pack " + i, shop.coinsTab.transform)).ToList();
    return shop.set("close", button("Close", t)).set("noAdsObjectsToDisable", new[] { node("No ads offer", t) });
  }

  static ShopScreen.BuyButton buyButton(string name, Transform parent) {
    var b = button(name, parent);
    // The price and amount texts are children of the button, not of the shop.
    return new ShopScreen.BuyButton { button = b, price = text("Price", b.transform), amount = text("Amount", b.transform) };
  }

  internal static DialogBinding dialog(Transform assets) {
    // The RectTransform is added before DialogBinding, so the dialog object already has one when
    // the binding is attached.
    var d = add<RectTransform>("Dialog", assets).gameObject.AddComponent<DialogBinding>();
    var t = d.transform;
    var input = add<InputField>("Input", t);
    input.placeholder = text("Placeholder", input.transform);
    // The field names are passed as strings and must match exactly, including the leading
    // underscore of _overlay.
    return d.set("text", text("Text", t)).set("_overlay", node("Overlay", t)).set("input", input)
      .set("closeButton", button("Close", t).gameObject).set("button1", button("Button 1", t).gameObject)
      .set("button2", button("Button 2", t).gameObject);
  }

  static GameObject node(string name, Transform parent) {
    var go = new GameObject(name);
    // The Unity object's bool check skips parenting for a null parent, which leaves the object a
    // root. Passing false to SetParent keeps the local position, rotation and scale as they are.
    if (parent) go.transform.SetParent(parent, false);
    return go;
  }

  static T add<T>(string name, Transform parent) where T : Component => node(name, parent).AddComponent<T>();

  static T screen<T>(string name, Transform parent) where T : Component {
    var s = add<T>(name, parent);
    // Deactivated right after creation, so every screen starts hidden.
    s.gameObject.SetActive(false);
    return s;
  }

  static Text text(string name, Transform parent) => add<Text>(name, parent);

  /// <summary>
  /// A clickable object with its label.
  /// </summary>
  static UIClickForwarder button(string name, Transform parent) {
    var b = add<UIClickForwarder>(name, parent);
    // Each button gets a child Label text set to the button's own name.
    text("Label", b.transform).text = name;
    return b;
  }

  /// <summary>
  /// A blank placeholder for art.
  /// </summary>
  static Sprite art() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(.5f, .5f));

  /// <summary>
  /// Sets a serialized field that is private to its class, as the scene file would.
  /// </summary>
  internal static T set<T>(this T obj, string field, object value) {
    // Matches the field name exactly and case-sensitively. If no field has that name, First
    // throws, and if the value does not fit the field's type, SetValue throws. Either way the
    // scene build stops.
    obj.GetType().getAllFields().First(f => f.Name == field).SetValue(obj, value);
    return obj;
  }
}
