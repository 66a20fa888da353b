/*
 * Checks small scene helper components: transform and sprite helpers, fog, movement, random
 * activation, the terrain bottom line and layer-filtered triggers. `off` gives an inactive object,
 * so fields can be set before Unity runs Awake and OnEnable. `body` gives a non-falling
 * box-collider body on a chosen layer, used to touch the triggers built by `trigger`. Each test
 * resets the engine first, and four of the seven end with Kit.noExceptions.
 */
using System.Linq;
using Assets.Code;
using Assets.MiniScripts.Util;
using Assets.modules.code_events.MoveTowards;
using Assets.modules.code_events.Triggers;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests {
  public class SceneComponentsTests {
    /// An inactive object: components added to it get their fields set before Awake/OnEnable, as from a scene.
    static GameObject off() { var go = new GameObject("off"); go.SetActive(false); return go; }
    /// A body with a box collider on a layer at a position, not falling.
    static Rigidbody2D body(Vector3 at, int layer) {
      var go = new GameObject("body") { layer = layer };
      go.transform.position = at;
      var b = go.AddComponent<Rigidbody2D>();
      // Zero gravity keeps the body where it was placed, so its overlap with a trigger stays the
      // same across frames.
      b.gravityScale = 0;
      go.AddComponent<BoxCollider2D>();
      return b;
    }
    /// <summary>
    /// The trigger is built with RaceScene.trigger's default size at the point's x and y.
    /// </summary>
    static GameObject trigger(Vector3 at) => RaceScene.trigger(RaceScene.at("trigger", at.x, at.y));

    [Fact]
    public void TransformHelpers_rotate_reparent_turn_and_scale() {
      Engine.reset();
      var rot = Kit.make<ChangeRotation>();
      rot.x = 10; rot.y = 20; rot.z = 30;
      // Both the direct call and ChangeRotationR are expected to give exactly Euler(10, 20, 30);
      // the rotation is reset to identity between them.
      rot.ChangeRotationOfThisObject();
      Assert.True(rot.transform.rotation.Equals(Quaternion.Euler(10, 20, 30)));
      rot.transform.rotation = Quaternion.identity;
      rot.ChangeRotationR();
      Assert.True(rot.transform.rotation.Equals(Quaternion.Euler(10, 20, 30)));

      var parent = new GameObject("parent");
      parent.transform.position = new Vector3(5, 1, 0);
      var child = Kit.make<SetTransformParent>();
      child.transform.SetParent(parent.transform, false);
      child.transform.localPosition = new Vector3(1, 0, 0);
      // Detaching keeps the world position: local (1, 0, 0) under a parent at (5, 1, 0) stays at
      // (6, 1, 0).
      child.SetNullParent();
      Assert.Null(child.transform.parent);
      Kit.near(new Vector3(6, 1, 0), child.transform.position);

      var toggle = Kit.make<ToggleAnimation>();
      // One ToggleX turns forward to (0, 0, -1). Toggling X back and then Y turns up to down but
      // leaves right unchanged.
      toggle.ToggleX();
      Kit.near(new Vector3(0, 0, -1), toggle.transform.rotation * Vector3.forward);
      toggle.ToggleX(); toggle.ToggleY();
      Kit.near(Vector3.down, toggle.transform.rotation * Vector3.up);
      Kit.near(Vector3.right, toggle.transform.rotation * Vector3.right);
      var rnd = off().AddComponent<ToggleAnimation>();
      rnd.randomFlipX = true;
      // Each enable of the randomFlipX object re-rolls the flip. Across 20 enables both forward z
      // values, -1 and 1, must occur. Rounding removes float noise.
      var seen = Enumerable.Range(0, 20).Select(_ => {
        rnd.gameObject.SetActive(true); rnd.gameObject.SetActive(false);
        return Mathf.RoundToInt((rnd.transform.rotation * Vector3.forward).z);
      }).Distinct().OrderBy(z => z);
      Assert.Equal(new[] { -1, 1 }, seen);

      var size = off().AddComponent<RandomSize>();
      size.StartSize = 2; size.EndSize = 3;
      // Enabling applies one random factor between StartSize 2 and EndSize 3 to all three axes.
      size.gameObject.SetActive(true);
      var s = size.transform.localScale;
      Assert.InRange(s.x, 2, 3);
      Assert.True(s.x == s.y && s.y == s.z);
    }

    [Fact]
    public void SpriteHelpers_flip_copy_alpha_and_flash() {
      Engine.reset();
      var flip = Kit.make<ToggleSpriteRenderer>();
      var sr = flip.GetComponent<SpriteRenderer>();
      flip.ToggleX(); flip.ToggleY();
      Assert.True(sr.flipX && sr.flipY);
      // Each ToggleX inverts flipX on its own, so a second call clears it while flipY stays set.
      flip.ToggleX();
      Assert.False(sr.flipX);
      var rnd = off().AddComponent<ToggleSpriteRenderer>();
      rnd.randomFlip = ToggleSpriteRenderer.RandomFlip.True;
      // Twenty random enables must give both flipX values.
      var flips = Enumerable.Range(0, 20).Select(_ => {
        rnd.gameObject.SetActive(true); rnd.gameObject.SetActive(false);
        return rnd.GetComponent<SpriteRenderer>().flipX;
      }).Distinct().Count();
      Assert.Equal(2, flips);

      var copy = Kit.make<SpriteAToOtherSprites>();
      var other = Kit.make<SpriteRenderer>();
      other.color = new Color(1, 0, 0);
      copy.sprites = new[] { other };
      copy.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.25f);
      // After one frame the other renderer takes this renderer's alpha of 0.25 but keeps its own
      // red.
      Engine.frame();
      Assert.Equal(new Color(1, 0, 0, 0.25f), other.color);

      var light = off().AddComponent<Lightening>();
      light.lighteningStartTime = 100; light.lighteningEndTime = 50;
      light.gameObject.SetActive(true);
      var alpha = light.GetComponent<SpriteRenderer>();
      // Enabling starts the flash at alpha 0.
      Assert.Equal(0, alpha.color.a);
      light.DoLightening();
      Engine.frame();
      // The flash rises 0.1 after one frame and is near 1 after ten. Two frames later it is
      // between 0.9 and 0.99. Forty more frames bring it to about 0, where it then stays.
      Assert.Equal(0.1f, alpha.color.a, 4);
      Engine.frames(9);
      Assert.InRange(alpha.color.a, 0.99f, 1.01f);
      Engine.frames(2);
      Assert.InRange(alpha.color.a, 0.9f, 0.99f);
      Engine.frames(40);
      Assert.InRange(alpha.color.a, -0.05f, 0.001f);
      var end = alpha.color.a;
      Engine.frames(5);
      Assert.Equal(end, alpha.color.a);

      // A start time of 500 instead of 100 gives 0.5 after the first frame instead of 0.1.
      // ResetLighteningTime brings back the 0.1 that the value of 100 gave.
      light.EditLighteningStartTime(500);
      light.DoLightening();
      Engine.frame();
      Assert.Equal(0.5f, alpha.color.a, 4);
      light.ResetLighteningTime();
      light.DoLightening();
      Engine.frame();
      Assert.Equal(0.1f, alpha.color.a, 4);
      Kit.noExceptions();
    }

    [Fact]
    public void EditFogColor_sets_colour_on_trigger_and_global_fog() {
      Engine.reset();
      var fog = trigger(Vector3.zero).AddComponent<EditFogColor>();
      fog.color = new Color(0, 1, 0);
      fog.fogMode = FogMode.Linear; fog.fogDensity = 0.3f; fog.startFog = 4; fog.endFog = 40;
      // The fog mode is saved, so the test can show that contact with the trigger changes only the
      // fog colour.
      var mode = RenderSettings.fogMode;
      body(new Vector3(0.5f, 0, 0), 0);
      // The body at x 0.5 overlaps the trigger at the origin; one 0.02 s step is enough to report
      // the contact.
      Engine.frame(0.02f);
      Assert.Equal(new Color(0, 1, 0), RenderSettings.fogColor);
      Assert.Equal(mode, RenderSettings.fogMode);
      // Only SetGlobalFog applies the mode, density, start and end distances.
      fog.SetGlobalFog();
      Assert.Equal((FogMode.Linear, 0.3f, 4f, 40f),
        (RenderSettings.fogMode, RenderSettings.fogDensity, RenderSettings.fogStartDistance, RenderSettings.fogEndDistance));
    }

    [Fact]
    public void Movement_follows_paths_targets_and_speeds() {
      Engine.reset();
      Transform at(float x) => RaceScene.at("p", x).transform;
      var path = Kit.make<MovePathAnimation>();
      // With frames of 1/60 s, as the later runFor(0.5f - 1/60f) assumes, speed 6 moves 0.1 a
      // frame. Ten frames reach x 1 and ten more come back to 0. Five further frames sit at 0.5,
      // so the object goes back and forth along the path.
      path.speed = 6;
      path.Path = new[] { at(0), at(1) };
      Engine.frames(10);
      Kit.near(new Vector3(1, 0, 0), path.transform.position);
      Engine.frames(10);
      Kit.near(Vector3.zero, path.transform.position);
      Engine.frames(5);
      Kit.near(new Vector3(0.5f, 0, 0), path.transform.position, 0.11f);

      var towards = Kit.make<MoveTowardsAnimation>();
      int reached = 0;
      towards.moveTo = at(1); towards.speed = 6; towards.accelaration = 1;
      towards.afterReached = new UnityEvent();
      towards.afterReached.AddListener(() => reached++);
      // With accelaration 1 it covers 0.3 in two frames. It stops at the target and raises
      // afterReached exactly once.
      Engine.frames(2);
      Kit.near(new Vector3(0.3f, 0, 0), towards.transform.position);
      Engine.frames(10);
      Kit.near(new Vector3(1, 0, 0), towards.transform.position);
      Assert.Equal(1, reached);
      // With accelaration 0 it moves at its speed.
      var constant = Kit.make<MoveTowardsAnimation>();
      constant.moveTo = at(1); constant.speed = 6;
      Engine.frames(2);
      // Speed 6 over two 1/60 s frames gives 0.2.
      Kit.near(new Vector3(0.2f, 0, 0), constant.transform.position);

      var acc = Kit.make<MoveTowardsAccelerated>().set("target", at(10)).set("initialSpeed", 6f).set("acceleration", 6f);
      var timed = Kit.make<MoveTowardsTimed>().set("target", at(10)).set("time", 1f);
      Engine.frame();
      // One frame at the initial speed of 6 moves the accelerated mover 0.1.
      Kit.near(new Vector3(0.1f, 0, 0), acc.transform.position);
      Engine.runFor(0.5f - 1 / 60f);
      // The timed mover is halfway, at x 5, after half of its 1 s. It is at the target when the
      // second is up, while the accelerated one has passed 3.5 and arrives a second later.
      Kit.near(new Vector3(5, 0, 0), timed.transform.position, 0.01f);
      Engine.runFor(0.5f);
      Kit.near(new Vector3(10, 0, 0), timed.transform.position);
      Assert.True(acc.transform.position.x > 3.5f);
      Engine.runFor(1);
      Kit.near(new Vector3(10, 0, 0), acc.transform.position);

      var leader = at(1);
      var follow = off();
      follow.transform.position = new Vector3(3, 1, 0);
      // The component is added by type name. It keeps its starting offset of (2, 1) from the
      // leader at (1, 0), so a leader moved to (5, 5) puts it at (7, 6).
      Kit.add<Component>(follow, "Assets.MiniScripts.DoTweenPathOffsetFollow").set("doTweenTarget", leader);
      follow.SetActive(true);
      leader.position = new Vector3(5, 5, 0);
      Engine.frame();
      Kit.near(new Vector3(7, 6, 0), follow.transform.position);

      var b = body(Vector3.zero, 0);
      b.velocity = new Vector2(3, 4);
      Kit.add<Component>(b.gameObject, "Assets.MiniScripts.ConstantSpeedRigidBody2D").set("body", b).set("constantSpeed", 10f);
      Engine.frame(0.02f);
      // A velocity of (3, 4) has length 5; rescaled to length 10 it becomes (6, 8).
      Kit.near(new Vector2(6, 8), b.velocity);
      Kit.noExceptions();
    }

    [Fact]
    public void RandomActivation_selects_one_toggles_by_chance_and_flips_later() {
      Engine.reset();
      var select = off().AddComponent<RandomSelectObject>();
      select.objects = Enumerable.Range(0, 4).Select(_ => new GameObject("o")).ToArray();
      select.gameObject.SetActive(true);
      // Exactly one of the four objects is left active after enabling.
      Assert.Single(select.objects, o => o.activeSelf);

      // Two hundred fresh objects with chance 0.25 should leave about 200 × 0.25 = 50 active; the
      // range 30 to 70 allows for chance.
      var kept = Enumerable.Range(0, 200).Count(_ => {
        var t = off().AddComponent<RandomToggle>();
        t.randomProbability = 0.25f;
        t.gameObject.SetActive(true);
        return t.gameObject.activeSelf;
      });
      Assert.InRange(kept, 30, 70);

      var target = new GameObject("target");
      var flip = off().AddComponent<RandomToggleObject>();
      flip.gameObj = target; flip.duringTime = 1;
      flip.gameObject.SetActive(true);
      Engine.frame();
      // The target is switched on first and switched off again once the 1 s duringTime has passed.
      // It stays off for the following 3 s.
      Assert.True(target.activeSelf);
      Engine.runFor(1);
      Assert.False(target.activeSelf);
      Engine.runFor(3);
      Assert.False(target.activeSelf);
      Kit.noExceptions();
    }

    [Fact]
    public void RaiseZLineOfTerrain_raises_and_resets_the_Level_line() {
      Engine.reset();
      var level = Kit.make<Level>("Level");
      level.bottomLineZ = -3;
      var raise = Kit.make<RaiseZLineOfTerrain>();
      // raiseZLine sets the Level's bottom line to 5. ResetZLine puts back the -3 it had before.
      raise.raiseZLine(5);
      Assert.Equal(5, level.bottomLineZ);
      raise.ResetZLine();
      Assert.Equal(-3, level.bottomLineZ);
    }

    [Fact]
    public void Triggers_teleport_enable_and_fire_by_layer() {
      Engine.reset();
      var target = new GameObject("target").transform;
      target.position = new Vector3(50, 7, 0);
      Kit.add<Component>(trigger(Vector3.zero), "Assets.Code.Cars.CarTeleport").set("target", target);
      var car = body(new Vector3(0.2f, 0, 0), (int) SRLayers.Body);
      var prop = body(new Vector3(-0.2f, 0, 0), (int) SRLayers.Prop);
      Engine.frame(0.02f);
      // Only the Body-layer body is moved to the target; the Prop-layer body that also overlaps
      // stays at -0.2.
      Kit.near(target.position, car.transform.position);
      Kit.near(new Vector3(-0.2f, 0, 0), prop.transform.position);

      var shown = off();
      var onTrigger = trigger(new Vector3(20, 0, 0)).AddComponent<DisableEnableGOOnTrigger>();
      onTrigger.enable = true; onTrigger.go = shown;
      // This component has no trigger, so it removes itself while its game object stays.
      var lone = Kit.make<DisableEnableGOOnTrigger>();
      body(new Vector3(20, 0.2f, 0), (int) SRLayers.Prop);
      Engine.frame(0.02f);
      // A Prop-layer contact leaves the object hidden, and a Wheel-layer contact shows it.
      Assert.False(shown.activeSelf);
      Assert.Null(lone.GetComponent<DisableEnableGOOnTrigger>());
      Assert.True(lone.gameObject);
      body(new Vector3(20, -0.2f, 0), (int) SRLayers.Wheel);
      Engine.frame(0.02f);
      Assert.True(shown.activeSelf);
      var disabled = trigger(new Vector3(25, 0, 0)).AddComponent<DisableEnableGOOnTrigger>();
      // A disabled component ignores the Body contact and leaves the object shown.
      disabled.go = shown; disabled.enabled = false;
      body(new Vector3(25, 0, 0), (int) SRLayers.Body);
      Engine.frame(0.02f);
      Assert.True(shown.activeSelf);

      int start = 0, during = 0, end = 0;
      UnityEvent count(UnityAction a) { var e = new UnityEvent(); e.AddListener(a); return e; }
      var whileGo = new GameObject("while");
      whileGo.transform.position = new Vector3(-20, 0, 0);
      whileGo.SetActive(false);
      whileGo.AddComponent<BoxCollider2D>();
      whileGo.AddComponent<UnityEventWhileColliding>().set("layerMask", new LayerMask { value = SRLayerMask.Terrain })
        .set("durationInFrames", 2).set("startCollidingUnityEvent", count(() => start++))
        .set("whileCollidingUnityEvent", count(() => during++)).set("endCollidingUnityEvent", count(() => end++));
      // A Rigidbody2D exists after adding the component; its gravity is zeroed so the object stays
      // put.
      whileGo.GetComponent<Rigidbody2D>().gravityScale = 0;
      whileGo.SetActive(true);
      var ground = body(new Vector3(-20, 0.5f, 0), (int) SRLayers.Terrain);
      body(new Vector3(-20, -0.5f, 0), (int) SRLayers.Prop);
      Engine.frames(5, 0.02f);
      // Five frames against the Terrain body give one start and four while events; the Prop body
      // below is ignored.
      Assert.Equal((1, 4, 0), (start, during, end));
      ground.transform.position = new Vector3(-40, 0, 0);
      Engine.frames(3, 0.02f);
      // While events go on for three frames after the ground moves away. The end event fires once
      // within the next five frames.
      Assert.Equal((1, 7, 0), (start, during, end));
      Engine.frames(5, 0.02f);
      Assert.Equal((1, 7, 1), (start, during, end));

      int exits = 0;
      var exit = trigger(new Vector3(0, 30, 0)).AddComponent<UnityEventOnTriggerExitLayer>()
        .set("layers", new LayerMask { value = SRLayerMask.Body });
      exit.get<UnityEvent>("unityEvent").AddListener(() => exits++);
      var leaving = body(new Vector3(0, 30, 0), (int) SRLayers.Body);
      var other = body(new Vector3(0, 30, 0), (int) SRLayers.Prop);
      Engine.frames(2, 0.02f);
      Assert.Equal(0, exits);
      // Both bodies leave together, but only the Body-layer one is in the mask, so the exit event
      // fires once.
      leaving.transform.position = other.transform.position = new Vector3(0, 60, 0);
      Engine.frame(0.02f);
      Assert.Equal(1, exits);
      Kit.noExceptions();
    }
  }
}
