/*
 * Exercises spawn, physics, camera-visibility, Spine and UI helper components by building small
 * scenes, firing their events by hand and checking the resulting transforms, velocities, colours
 * and logs. Each test starts with Engine.reset so no objects or logs carry over. Physics results
 * are read after Engine.frame where forces only apply during a simulated step. Component types are
 * often added by their full name through Kit.add, and their nested record types are written with
 * the "+" separator that reflection uses for nested classes.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Advanced;
using Assets.Code.Bindings;
using Assets.Code.Daily;
using Assets.Code.Screens.PlayUI;
using Assets.Code.UI;
using Assets.Code.Utils;
using Assets.MiniScripts.CodeEvents;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.EventsGameObject;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.gradient;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Spawn = Assets.modules.code_events.Events.Spawn;
using static Tests.Kit;

namespace Tests {
  public class SpawnPhysicsUiTests {
    /// <summary>
    /// Creates a marker transform at (x, y) through RaceScene.at; used wherever an event needs a
    /// position or a parent.
    /// </summary>
    static Transform at(float x, float y) => RaceScene.at("At", x, y).transform;
    /// <summary>
    /// Gravity is zeroed so the only velocity changes the tests see come from the event under test.
    /// </summary>
    static Rigidbody2D body(string name, Vector2 v) { var b = Kit.make<Rigidbody2D>(name); b.velocity = v; b.gravityScale = 0; return b; }
    /// <summary>
    /// Child names are sorted so assertions don't depend on the order in which clones were
    /// parented.
    /// </summary>
    static string[] names(Transform t) => t.Cast<Transform>().Select(c => c.name).OrderBy(n => n).ToArray();

    [Fact]
    public void Spawning_places_counts_scales_and_parents() {
      Engine.reset();
      var p = new GameObject("P"); var q = new GameObject("Q");
      // Although countToSpawnFrom (3) is above countToSpawnTo (1), the test expects exactly 3
      // clones.
      var s = Kit.make<Spawn>("S").set("toSpawn", p).set("countToSpawnFrom", 3u).set("countToSpawnTo", 1u)
        .set("scaleSpawnedObject", true).set("scaleTo", 2f).set("inheritRotation", true).set("inObject", true)
        .set("inArea", new UnityOptionVector3(F.some(new Vector3(1, 1, 0)))).set("position", at(5, 0));
      // The spawner's own rotation is what inheritRotation should copy onto each clone.
      s.transform.rotation = Quaternion.Euler(0, 0, 30);
      Engine.validate(s);
      // inArea (1,1,0) around position (5,0) bounds each clone to x in [4,6] and y in [-1,1], so
      // the area vector acts as a half-extent.
      s.onEvent();
      Assert.Equal(3, s.transform.childCount);
      foreach (Transform c in s.transform) {
        Assert.InRange(c.position.x, 4f, 6f); Assert.InRange(c.position.y, -1f, 1f);
        Assert.True(c.localScale == Vector3.one * 2 && c.rotation.Equals(s.transform.rotation));
      }

      var rs = Kit.add<CodeEvent>(new GameObject("RS"), EV + "RandomSpawn")
        .set("toSpawn", new[] { p, q }).set("counToSpawnFrom", 2).set("counToSpawnTo", 3).set("inObject", true);
      rs.onEvent();
      // One prefab is chosen for the whole event, so all 2 clones share a single name.
      Assert.Single(names(rs.transform).Distinct()); Assert.Equal(2, rs.transform.childCount);

      const string info = EV + "RandomSpawnOnlyOnce+SpawnInfo";
      // Two spawn infos draw from a pool of two prefabs, and the expected result has one P clone
      // and one Q clone, so no pool entry is used twice.
      var once = Kit.add<CodeEvent>(new GameObject("Once"), EV + "RandomSpawnOnlyOnce").set("objectPool", new[] { p, q })
        .set("spawnTimes", arr(info, rec(info, "inObject", true, "scaleObject", true, "scale", 3f, "position", at(1, 1)),
          rec(info, "inObject", true, "scaleObject", true, "scale", 3f, "position", at(1, 1))));
      once.onEvent();
      Assert.Equal(new[] { "P(Clone)", "Q(Clone)" }, names(once.transform));
      Assert.All(once.transform.Cast<Transform>(), c => Assert.True(c.position == new Vector3(1, 1, 0) && c.localScale == Vector3.one * 3));

      const string so = EV + "RandomSpawnSpecific+SpecifiedObject";
      var spec = Kit.add<CodeEvent>(new GameObject("Spec"), EV + "RandomSpawnSpecific").set("objects", arr(so,
        rec(so, "toSpawn", new[] { q }, "counToSpawnFrom", 2, "counToSpawnTo", 2, "inObject", true, "position", at(0, 4))));
      spec.onEvent();
      Assert.Equal(new[] { "Q(Clone)", "Q(Clone)" }, names(spec.transform));
      // GetChild(1) checks that the second copy is placed at the listed position (0,4), not only
      // the first.
      Assert.True(spec.transform.GetChild(1).position == new Vector3(0, 4, 0));

      // The launch point is rotated 90 degrees, so a force along its local x axis points straight
      // up.
      var launch = at(0, 3); launch.rotation = Quaternion.Euler(0, 0, 90);
      var launched = body("B", Vector2.zero);
      Kit.add<CodeEvent>(new GameObject("SB"), EV + "SpawnBodyWithForce").set("go", launched).set("position", launch)
        .set("forceMode", ForceMode2D.Impulse).set("forceFrom", 4f).set("forceTo", 4f).set("inheritRotation", true).onEvent();
      var clone = GameObject.Find("B(Clone)").GetComponent<Rigidbody2D>();
      // An impulse of 4 on a body of Unity's default mass 1 gives velocity (0,4); the clone also
      // starts at the launch point with its rotation.
      Assert.True(clone.velocity == new Vector2(0, 4) && clone.position == new Vector2(0, 3) && clone.transform.rotation.Equals(launch.rotation));

      var hit = Kit.make<BoxCollider2D>("Hit"); hit.size = new Vector2(2, 2); hit.transform.position = new Vector3(10, 0, 0);
      var gs = Kit.add<CodeEventGameObject>(new GameObject("GS"), "Assets.modules.code_events.EventsGameObject.Spawn")
        .set("toSpawn", p).set("inCollidingObject", true).set("parentCollidingObject", true);
      gs.transform.position = new Vector3(0, -7, 0);
      // With a collider, the clone is placed inside its 2x2 box around (10,0) and parented to the
      // hit object.
      gs.onEvent(hit.gameObject);
      // q has no collider, so the clone falls back to the spawner's position (0,-7,0) while still
      // being parented to q.
      gs.onEvent(q);
      var inHit = hit.transform.GetChild(0).position;
      Assert.True(hit.transform.childCount == 1 && inHit.x >= 9 && inHit.x <= 11 && inHit.y >= -1 && inHit.y <= 1);
      Assert.True(q.transform.GetChild(0).position == gs.transform.position);
    }

    [Fact]
    public void Physics_events_set_types_velocities_and_forces() {
      Engine.reset();
      var a = body("A", Vector2.zero); var b = body("B", Vector2.zero); var c = body("C", Vector2.zero);
      Kit.make<CodeEventBodyType>().set("body", a).set("type", RigidbodyType2D.Kinematic).onEvent();
      Kit.make<CodeEventBodyTypeMultiple>().set("bodies", new[] { b, c }).set("type", RigidbodyType2D.Static).onEvent();
      // The single-body event and the multi-body event both set bodyType directly, with no physics
      // step needed.
      Assert.Equal(new[] { RigidbodyType2D.Kinematic, RigidbodyType2D.Static, RigidbodyType2D.Static }, new[] { a.bodyType, b.bodyType, c.bodyType });

      var m = body("M", new Vector2(3, 4));
      Kit.make<MomentumForceToRigidbody2D>().set("targetBody", m).set("force", 10f).set("mode", ForceMode2D.Impulse).onEvent();
      // The starting velocity (3,4) is expected to become (6,8), so the momentum push runs along
      // the body's current direction of motion.
      Assert.True(m.velocity == new Vector2(6, 8));

      var from = body("From", new Vector2(0, 2)); var to = body("To", new Vector2(1, 0));
      Kit.add<CodeEvent>(new GameObject("I"), EV + "InheritVelocityFromOtherRigidbody2D").set("bodyToInheritFrom", from).set("bodyToInheritFor", to).onEvent();
      // The target's (1,0) and the source's (0,2) are expected to combine into (1,2).
      Assert.True(to.velocity == new Vector2(1, 2));

      var push = Kit.make<ForceToCollidingRigidbody2D>().set("randomForceToApply", new FRange(10, 10)).set("forceMode", ForceMode2D.Impulse);
      var g = body("G", new Vector2(5, 5)); g.transform.position = new Vector3(3, 4, 0);
      push.onEvent(g.gameObject);
      // From (5,5) the body ends at (6,8): a force of 10 along the unit direction (0.6,0.8) toward
      // its position (3,4), not added to its old velocity.
      Assert.True(g.velocity == new Vector2(6, 8));
      // A set forceDirection of (0,3) replaces the positional direction; scaled to the force of 10
      // it gives (0,10).
      push.set("forceDirection", new UnityOptionVector2(F.some(new Vector2(0, 3)))).onEvent(g.gameObject);
      // An object without a Rigidbody2D must be ignored; the following assertion shows g is left
      // as the previous push set it.
      push.onEvent(new GameObject("No body"));
      Assert.True(g.velocity == new Vector2(0, 10));

      var r1 = body("R1", Vector2.zero); var r2 = body("R2", Vector2.zero);
      Kit.add<CodeEvent>(new GameObject("RM"), EV + "RandomForceMultiple").set("forceToApply", new[] { r1, r2 })
        .set("from", Vector2.zero).set("to", new Vector2(100, 100)).onEvent();
      // RandomForce-style events push with the default force mode, so velocities only change once
      // a physics step runs.
      Engine.frame(0.02f);
      // Two bodies ending with different velocities shows each body gets its own random force
      // within the range.
      Assert.True(r1.velocity != Vector2.zero && r2.velocity != Vector2.zero && r1.velocity != r2.velocity);
      Kit.noExceptions();
    }

    [Fact]
    public void RandomForce_uses_assigned_body_else_its_own_else_logs_error_with_path() {
      Engine.reset();
      var wheel = new GameObject("Wheel"); wheel.transform.parent = new GameObject("Car").transform;
      var assigned = body("Assigned", Vector2.zero);
      // The event sits on a body-less object, so only the assigned body can receive the force.
      Kit.add<CodeEvent>(wheel, EV + "RandomForce").set("forceToApply", assigned).set("from", Vector2.one).set("to", Vector2.one).onEvent();
      var own = body("Own", Vector2.zero);
      // With no assigned body the event falls back to the Rigidbody2D on its own object.
      Kit.add<CodeEvent>(own.gameObject, EV + "RandomForce").set("from", new Vector2(50, 100)).set("to", new Vector2(50, 100)).onEvent();
      // Neither an assigned body nor one on its own object exists here, which is the error case.
      Kit.add<CodeEvent>(wheel, EV + "RandomForce").onEvent();
      Engine.frame(0.02f);
      Assert.True(assigned.velocity != Vector2.zero);
      // A force of (50,100) for one 0.02 s step on mass 1 gives (50,100) * 0.02 = (1,2).
      Assert.True(own.velocity == new Vector2(1, 2));
      // The error names the object as a path from child to parent, "Wheel <- Car.".
      Assert.Single(Debug.logs, l => l.type == LogType.Error && l.message.Contains("Wheel <- Car."));
    }

    [Fact]
    public void EventInOutOfCameraView_fires_when_main_camera_stops_and_starts_drawing() {
      Engine.reset();
      var main = Kit.make<Camera>("Main"); main.tag = "MainCamera"; main.orthographic = true; main.transform.position = new Vector3(0, 0, -10);
      var other = Kit.make<Camera>("Other"); other.orthographic = true; other.transform.position = new Vector3(100, 0, -10);
      var flag = new GameObject("Flag"); flag.SetActive(false);
      var zombie = new GameObject("Zombie"); zombie.SetActive(false);
      // The renderer sits on a child, so the component has to look through child renderers to
      // judge visibility.
      var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>(); sprite.transform.parent = zombie.transform;
      sprite.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
      zombie.AddComponent<EventInOutOfCameraView>()
        .set("inCameraView", new CodeEvent[] { Kit.make<EnableDisableGameObject>().set("_gameObject", flag).set("_enabled", true) })
        .set("outOfCameraView", new CodeEvent[] { Kit.make<EnableDisableGameObject>().set("_gameObject", flag).set("_enabled", false) });
      zombie.SetActive(true);
      // After enabling, the in-view event is not expected within the first two frames, only on the
      // third.
      Engine.frames(2); Assert.False(flag.activeSelf);
      Engine.frame(); Assert.True(flag.activeSelf);
      // At x = 100 only the non-main camera sees the sprite, which must count as out of view.
      zombie.transform.position = new Vector3(100, 0, 0);
      Engine.frames(3); Assert.False(flag.activeSelf);
      Kit.noExceptions();
      var empty = Kit.make<EventInOutOfCameraView>();
      Engine.frame();
      // A component with no renderers to watch logs an error and is destroyed, which makes the
      // Unity object compare as false.
      Assert.False(empty);
      Assert.Contains(Debug.logs, l => l.type == LogType.Error && l.message.Contains("Can't find any renderers"));
    }

    [Fact]
    public void Spine_helpers_pick_listed_animation_and_time_scale_on_enable() {
      Engine.reset();
      var go = new GameObject("Zombie"); go.SetActive(false);
      var sa = go.AddComponent<SkeletonAnimation>(); sa.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
      const string an = "Assets.MiniScripts.SpineRandomAnimation+AnimationName";
      Kit.add<MonoBehaviour>(go, "Assets.MiniScripts.SpineRandomAnimation").set("spineAnimation", sa)
        .set("animationNames", arr(an, rec(an, "name", "walk"), rec(an, "name", "run")));
      Kit.add<MonoBehaviour>(go, "Assets.Textures.Props.Zombie_Race.miniScripts.SpineRandomTimeScale").set("random", new Vector2(2, 3));
      var anims = new HashSet<string>(); var scales = new HashSet<float>();
      // Each enable picks a new animation and time scale; twelve cycles make it very likely both
      // names and more than one scale appear.
      for (var i = 0; i < 12; i++) { go.SetActive(true); anims.Add(sa.AnimationName); scales.Add(sa.timeScale); go.SetActive(false); }
      Assert.Equal(new[] { "run", "walk" }, anims.OrderBy(n => n));
      // Every time scale must fall inside the random range (2,3).
      Assert.True(scales.Count > 1); Assert.All(scales, s => Assert.InRange(s, 2f, 3f));
    }

    [Fact]
    public void UI_helpers_scale_colour_emit_and_set_up_reward_side() {
      Engine.reset();
      var panel = new GameObject("Panel"); panel.AddComponent<RectTransform>();
      Transform t1 = at(0, 0), t2 = at(0, 0), t3 = at(0, 0);
      panel.AddComponent<AspectRatioScaler>().set("target", t1).set("scaleFactor", .5f).set("minWidth", 100f).set("maxWidth", 200f);
      panel.AddComponent<AspectRatioScalerArray>().set("target", new[] { t2, t3 }).set("scaleFactor", .5f).set("minWidth", 100f).set("maxWidth", 200f);
      ((RectTransform) panel.transform).sizeDelta = new Vector2(150, 50);
      // A panel width of 150, inside the 100 to 200 bounds, yields a scale of 0.75 on every
      // target, for the single-target and the array scaler alike.
      Assert.All(new[] { t1, t2, t3 }, t => Assert.True(t.localScale == Vector3.one * .75f));

      var seg = new GameObject("Segment"); var image = seg.AddComponent<Image>(); var grad = seg.AddComponent<GradientSimple>();
      const string gi = "Assets.Code.Bindings.BlockBarElementWithGradientAndState+GradientInfo";
      // Each state's bottom colour is the top colour with every channel halved, alpha included, so
      // the bottom value shows which state was applied.
      object info(Color c) => rec(gi, "topColor", c, "bottomColor", new Color(c.r * .5f, c.g * .5f, c.b * .5f, c.a * .5f));
      var el = seg.AddComponent<BlockBarElementWithGradientAndState>().set("gradient", grad)
        .set("active", info(new Color(0, 1, 0))).set("disabled", info(new Color(0.5f, 0.5f, 0.5f))).set("unfilled", info(Color.black));
      // A segment that is not filled shows the unfilled colours no matter its state.
      el.setState(true); Assert.Equal(Color.black, grad.topColor);
      // Filled and active gives the active bottom colour, (0,1,0) halved to (0,.5,0,.5).
      el.setOn(true); Assert.Equal(new Color(0, .5f, 0, .5f), grad.bottomColor);
      // While filled, a disabled state switches to the disabled colours.
      el.setState(false); Assert.Equal(new Color(0.5f, 0.5f, 0.5f), grad.topColor);
      el.setOn(false); Assert.Equal(Color.black, grad.topColor);
      // Each of the four state changes marks the image's vertices dirty once, so the gradient is
      // redrawn.
      Assert.Equal(4, image.verticesDirtied);

      var fx = new GameObject("Turbo"); fx.SetActive(false);
      var ps = new[] { Kit.make<ParticleSystem>("P1"), Kit.make<ParticleSystem>("P2") };
      var turbo = fx.AddComponent<RCTurboParticles>().set("particles", ps);
      // Enabling the object turns emission off on every listed particle system until
      // setEmission(true) is called.
      fx.SetActive(true);
      Assert.All(ps, p => Assert.False(p.emission.enabled));
      turbo.setEmission(true);
      Assert.All(ps, p => Assert.True(p.emission.enabled));

      var side = Kit.make<DailyRewardDoubleUpSide>("Side"); var button = Kit.make<UIClickForwarder>("Button");
      var piles = new List<GameObject> { new GameObject("0"), new GameObject("1"), new GameObject("2") };
      var watch = new GameObject("Watch"); watch.SetActive(false); var collect = new GameObject("Collect");
      side.set("button", button).set("coinPiles", piles).set("x2", Kit.make<Text>("x2")).set("amount", Kit.make<Text>("Amount"))
        .set("collect", collect).set("watchVideo", watch);
      var clicks = 0;
      // Index 1 turns on only the middle coin pile; the final true shows the watch-video button
      // and the x2 label and hides collect.
      new DailyRewardDoubleUpSide.Init(side, () => clicks++, 1, "+200", true);
      Assert.Equal(new[] { false, true, false }, piles.Select(p => p.activeSelf));
      Assert.True(watch.activeSelf && !collect.activeSelf && side.get<Text>("x2").gameObject.activeSelf);
      Assert.Equal("+200", side.get<Text>("amount").text);
      Engine.click(button.gameObject); Assert.Equal(1, clicks);
      Object.Destroy(side.gameObject); Engine.frame();
      // After the side is destroyed and a frame has passed, a click no longer reaches the
      // callback.
      Engine.click(button.gameObject); Assert.Equal(1, clicks);
    }

    [Fact]
    public void Rider_joint_targets_and_camera_chase_then_glide_back() {
      Engine.reset();
      var torso = body("Torso", Vector2.zero);
      var motor = torso.gameObject.AddComponent<JointMotorTarget>(); motor.joint = torso.gameObject.AddComponent<HingeJoint2D>();
      var rider = Kit.make<BikerJointSettings>();
      rider.joints = new[] { new BikerJointSettings.JointSetting { joint = motor, targets = new[] { 0f, 20f, -30f } } };
      // BACK picks the third target angle (-30), which the hinge reaches within one second.
      rider.setJointTarget(BikerJointSettings.TargetType.BACK);
      Engine.runFor(1);
      Assert.Equal(-30f, motor.joint.jointAngle, 1);

      var chase = new CameraChaseController(); var target = at(4, 2);
      chase.resetChase(1, Vector3.zero);
      Assert.Equal(CameraChaseController.ChaseState.None, chase.state);
      // The camera is pulled toward the target's x and y at depth -8; after 120 frames it is
      // within 0.01 of (4,2,-8).
      chase.chase(target, .1f, -8);
      var cam = new Vector3(0, 0, -10);
      for (var i = 0; i < 120; i++) { Engine.frame(); cam = chase.getCameraPos(cam, Vector3.zero); }
      Assert.True((cam - new Vector3(4, 2, -8)).magnitude < .01f);
      // Time.timeScale is 0 from here on, yet the glide back still advances.
      Time.timeScale = 0;
      var home = new Vector3(0, 0, -10);
      chase.resetChase(1, cam);
      Engine.runFor(.5f);
      // Half of the one-second glide puts the camera midway between (4,2,-8) and home (0,0,-10),
      // at (2,1,-9).
      Assert.True((chase.getCameraPos(cam, home) - new Vector3(2, 1, -9)).magnitude < .05f);
      Engine.runFor(.6f);
      Assert.True(chase.getCameraPos(cam, home) == home);
      // After the full glide the position equals home exactly and the state returns to None.
      Assert.Equal(CameraChaseController.ChaseState.None, chase.state);
    }
  }
}
