/*
 * Builds in code the objects a race needs, either on their own or inside a game from
 * StartScene.build. On their own, the constructor makes the level objects at once and a play
 * screen with a tagged camera, then binds it to a fresh screen controller whose events it records.
 * With a game, it puts the prefabs under the game's Assets child, reuses the game's first world
 * and play screen, and builds the level objects each time a scene loads. init then starts the race
 * and records its states and finish data; playFirstLevel and runUntil drive a built game by clicks
 * and frames.
 */
using System.Collections.Generic;
using Assets.Code;
using Assets.Code.Cars;
using Assets.Code.Endless;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.PlayUI;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WorldLevelId = Assets.Code.Endless.PlayerMissions.WorldLevelId;

namespace Tests {
  /// <summary>
  /// What a level scene and the race's prefabs hold: "Level" with its start and finish, an EndlessLevel
  /// with one part, a car prefab with its sprites and seats, the riders, and a bound play screen.
  /// </summary>
  class RaceScene {
    /// <summary>
    /// Filled only in the stand-alone case, from the screen controller bound at the end of the
    /// constructor.
    /// </summary>
    public readonly List<ScreenEvent> events = new List<ScreenEvent>();
    public readonly List<PlayScreen.PlayState> states = new List<PlayScreen.PlayState>();
    public readonly List<LevelCompletedData> finished = new List<LevelCompletedData>();
    public readonly PlayScreen ps;
    public readonly GameCoinsModel coins = new GameCoinsModel(RxRef.a(0));
    readonly FensaniaPatluAnims anims = new FensaniaPatluAnims();
    public readonly Car carPrefab;
    public readonly WorldBinding world;

    /// <summary>
    /// Reads the play screen's static car instance, not a field of this object, and casts it to
    /// Car.
    /// </summary>
    public Car car => (Car) PlayScreen.carInstance.get;
    /// <summary>
    /// Searches inactive children too, so the UI is still found while the race has hidden it.
    /// </summary>
    public DrasatorPlayUI ui => ps.GetComponentInChildren<DrasatorPlayUI>(true);

    /// <summary>
    /// The parent is set keeping the world position, and the position is then set in world space,
    /// so x and y are world coordinates whatever the parent. For example, at("Seat F", -1, 1001,
    /// sprites) sits at world (-1, 1001).
    /// </summary>
    public static GameObject at(string name, float x, float y = 0, GameObject parent = null) {
      var go = new GameObject(name);
      if (parent) go.transform.SetParent(parent.transform, true);
      go.transform.position = new Vector3(x, y, 0);
      return go;
    }

    /// <summary>
    /// Makes a trigger box w by h centred on the object; the finish uses 2 by 40.
    /// </summary>
    public static GameObject trigger(GameObject go, float w = 1, float h = 1) {
      var c = go.AddComponent<BoxCollider2D>();
      c.isTrigger = true;
      c.size = new Vector2(w, h);
      return go;
    }

    /// <summary>
    /// A race on its own play screen; or, given the game, its first world made raceable: the prefabs under the game's
    /// kept assets, and each level scene built as it loads.
    /// </summary>
    public RaceScene(float finishX = 60, GameStart game = null) {
      // Gravity is off so the car stays on its line; a test that wants a fall turns gravity on
      // itself after init.
      Physics2D.gravity = Vector2.zero;
      var prefabs = game ? game.transform.Find("Assets").gameObject : null;
      // sceneLoaded is static and the handler stays subscribed, so the Unity null check on the
      // game stops it building levels once that game is destroyed.
      if (game) SceneManager.sceneLoaded += (scene, _) => { if (game) buildLevel(finishX); };
      else buildLevel(finishX);

      // The car prefab and its sprites sit at height 1000, with both seats one unit higher and one
      // unit to each side.
      var body = at("Car", 0, 1000, prefabs);
      body.layer = (int) SRLayers.Body;
      body.AddComponent<BoxCollider2D>();
      body.AddComponent<Rigidbody2D>();
      carPrefab = body.AddComponent<Car>();
      var sprites = at("Sprites", 0, 1000, body);
      var cs = carPrefab.carSprites = sprites.AddComponent<CarSprites>();
      cs.customAudio = sprites.AddComponent<CarAudio>();
      cs.customAudio.engine = sprites.AddComponent<AudioSource>();
      cs.carShadow = at("Shadow", 0, 1000, sprites).AddComponent<SpriteRenderer>();
      var seats = sprites.AddComponent<DrasatorCarSpritesBinding>();
      seats.fensaniaPosition = at("Seat F", -1, 1001, sprites).transform;
      seats.patluPosition = at("Seat P", 1, 1001, sprites).transform;

      anims.fensania = rider("Fensania", prefabs);
      anims.patlu = rider("Patlu", prefabs);

      var uiPrefab = at("PlayUI", 0, 0, prefabs).AddComponent<DrasatorPlayUI>();
      uiPrefab.restartButton = at("Restart", 0, 0, uiPrefab.gameObject);
      uiPrefab.homeButton = at("Home", 0, 0, uiPrefab.gameObject);
      uiPrefab.actionButton = at("Action", 0, 0, uiPrefab.gameObject);
      uiPrefab.skipButton = at("Skip", 0, 0, uiPrefab.gameObject);
      uiPrefab.boostButton = at("Boost", 0, 0, uiPrefab.gameObject);
      var puzzle = uiPrefab.puzzlePickUp = at("Puzzle", 0, 0, uiPrefab.gameObject).AddComponent<PuzzlePickUp>();
      puzzle.partView = puzzle.gameObject.AddComponent<MeshFilter>();
      puzzle.partRenderer = puzzle.gameObject.AddComponent<MeshRenderer>();
      // With a game, its first world gets the play UI prefab; on its own, a new WorldBinding gets
      // it.
      world = game ? game.gameData.worlds[0] : at("World", 0).AddComponent<WorldBinding>();
      world.playUIPrefab = uiPrefab;

      ps = game ? game.screens.play : at("PlayScreen", 0).AddComponent<PlayScreen>();
      ps.set("timeDistanceText", at("Time", 0, 0, ps.gameObject).AddComponent<Text>())
        .set("timeDistanceLetter", at("Letter", 0, 0, ps.gameObject).AddComponent<Text>())
        .set("coinPrefab", at("Coin prefab", 0, -500, prefabs));
      // In a game, the car, riders and sound go onto the game's world and the constructor stops
      // here, leaving the camera and binding to the game's own screens.
      if (game) {
        world.carPrefab = carPrefab; world.riders = anims;
        world.drasatorEventClickedSound = ScriptableObject.CreateInstance<SoundInfo>();
        return;
      }
      // The MainCamera tag is what lets Unity's Camera.main find this camera.
      ps.camera = Kit.make<Camera>("Camera");
      ps.camera.tag = "MainCamera";
      var sc = new ScreenController(at("Background", 0));
      sc.eventStream.subscribe(events.Add);
      ps.bind(sc, RxRef.a<WorldModel>(null), new LORVARELAnalytics(), RxRef.a(DrasatorPlayUI.BoostType.NONE), null, _ => { });
    }

    /// <summary>A level scene's objects: "Level" with its start and finish, and an EndlessLevel with one part.</summary>
    static void buildLevel(float finishX) {
      var level = at("Level", 0);
      level.AddComponent<Level>().worldBindingLp = ScriptableObject.CreateInstance<WorldBindingLevelPart>();
      at("Start Position", 0, 0, level);
      trigger(at("Finish", finishX, 0, level), 2, 40);
      var part = at("Part", 0).AddComponent<LevelPart>();
      part.playerStartPos = at("Part start", 0, 0, part.gameObject).transform;
      part.endPos = at("Part end", 100, 0, part.gameObject).transform;
      at("Endless", 0).AddComponent<EndlessLevel>().levels = new[] { part };
    }

    static DrasatorAnimations rider(string name, GameObject parent) {
      var go = at(name, 0, 0, parent);
      // The object is inactive while its components are filled in, so their Awake and OnEnable run
      // only at SetActive(true), with the animation names already set.
      go.SetActive(false);
      var a = go.AddComponent<DrasatorAnimations>();
      a.animation = go.AddComponent<SkeletonAnimation>();
      a.animation.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
      a.skeletonRenderer = go.AddComponent<MeshRenderer>();
      a.carDrive = "drive"; a.jump = "jump"; a.idle = "idle"; a.run = "run"; a.attack1 = "attack1";
      go.SetActive(true);
      return a;
    }

    /// <summary>
    /// Starts the race on the play screen with LevelId 0, WorldLevelId (1, 1) in both places, this
    /// object's coins and no boost callback, then records every state and every finish.
    /// </summary>
    public RaceScene init(Option<MissionDataWithDesc> mission) {
      ps.init(
        carPrefab, F.none<CarSprites>(), world, "test", new LevelId(0), RxRef.a(false), false, anims,
        ScriptableObject.CreateInstance<SoundInfo>(), mission, new WorldLevelId(1, 1), new WorldLevelId(1, 1), coins,
        F.none<System.Act<DrasatorPlayUI.BoostType>>()
      );
      // The state subscription is tied to a tracker that never disposes, so it outlives the race.
      ps.state.subscribe(NeverDisposeDisposableTracker.instance, states.Add);
      ps.finished.subscribe(finished.Add);
      return this;
    }

    public RaceScene init() => init(F.none<MissionDataWithDesc>());

    /// <summary>From the game's start screen, as a pointer would: start, the first world, next, its first level, loaded.</summary>
    public static void playFirstLevel(GameStart game) {
      var s = game.screens;
      Engine.click(s.start.start.gameObject);
      Engine.click(s.worldSelect.GetComponentsInChildren<WorldButton>()[0].gameObject);
      Engine.click(s.carSelect.next.gameObject);
      Engine.click(s.levelSelect.currentScreen.levelSelectPanel.levelButtons[0]);
      Engine.frame();
    }

    /// <summary>Runs at least one frame, then frames until the condition holds or the seconds run out.</summary>
    public static void runUntil(System.Func<bool> done, float seconds = 20) {
      // Unscaled time keeps the limit running while the time scale is 0. With the default 20
      // seconds, the loop stops at the first frame where done holds or once 20 unscaled seconds
      // have passed.
      var end = Time.unscaledTime + seconds;
      do Engine.frame(); while (!done() && Time.unscaledTime < end);
    }
  }
}
