/*
 * Tests the code event components by adding them to objects in the in-memory engine and setting
 * their serialized fields by name through the chained set and get helpers. Each test starts from
 * Engine.reset, runs events through onEvent or through an array's invoke, and moves simulated time
 * on with Engine.runFor or Engine.frame. The Hit component at the end of each chain counts its
 * runs, so the assertions read how often each branch ran, as well as logs, object state and
 * changes to components. Destroy takes effect only when frames or time are run afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.Triggers;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Tween.fun_tween.serialization.manager;
using com.beltelor.LORVARELLib.Tween.fun_tween.serialization.tween_callbacks;
using com.beltelor.LORVARELLib.unity_serialization;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;
using static Tests.Kit;

namespace Tests {
  public class CodeEventsTests {
    /// Counts how often it is run: the end of an event chain.
    public class Hit : CodeEvent { public int n; public override void onEvent() => n++; }

    static CodeEvent[] evts(params CodeEvent[] e) => e;
    static Hit hit(GameObject go) => go.AddComponent<Hit>();
    static A setEnum<A>(A c, string field, int value) where A : Component =>
      c.set(field, Enum.ToObject(c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).FieldType, value));

    [Fact]
    public void CodeEventFlow_runs_blocks_branches_and_delays() {
      Engine.reset();
      var go = new GameObject("events");
      // Destroyed and then two seconds run, so that by the time the block runs this object is
      // already gone and serves as the dead reference for the alive checks.
      var dead = new GameObject("dead");
      Object.Destroy(dead);
      Engine.runFor(2);
      var alive = go.transform;
      Hit skipped = hit(go), ifAlive = hit(go), ifDead = hit(go), all = hit(go), any = hit(go), a = hit(go), b = hit(go),
        randomDelayed = hit(go), runnable = hit(go);
      int unity = 0, runnableUnity = 0;
      var run = go.AddComponent<UnityEventRunnable>().set("codeEvents", evts(runnable));
      run.get<UnityEvent>("unityEvent").AddListener(() => runnableUnity++);
      var toUnity = go.AddComponent<CodeEventToUnityEvent>();
      toUnity.get<UnityEvent>("unityEvent").AddListener(() => unity++);
      var log = go.AddComponent<LogMessage>();
      log.Level = Log.Level.WARN;
      log.Message = "flow ran";
      var block = go.AddComponent<EventBlock>().set("events", evts(
        Kit.add<CodeEvent>(go, EV + "CodeEventSkipXEvents").set("codeEvents", evts(skipped)),
        go.AddComponent<CodeEventIfObjectAlive>().set("objectToCheck", alive).set("codeEvents", evts(ifAlive)),
        go.AddComponent<CodeEventIfObjectAlive>().set("objectToCheck", dead).set("codeEvents", evts(ifDead)),
        go.AddComponent<CodeEventIfObjectsAlive>().set("objectsToCheck", new Object[] { alive, dead }).set("codeEvents", evts(all)),
        setEnum(go.AddComponent<CodeEventIfObjectsAlive>(), "mode", 1)
          .set("objectsToCheck", new Object[] { alive, dead }).set("codeEvents", evts(any)),
        go.AddComponent<SelectRandom>().set("events", evts(a, b)),
        go.AddComponent<CodeEventRandomDelayed>().set("delaySecondsFrom", 1f).set("delaySecondsTo", 2f)
          .set("codeEvents", evts(randomDelayed)),
        toUnity,
        go.AddComponent<CodeEventRunRunnable>().set("runnable", run),
        log
      ));
      var onDestroy = Kit.add<CodeEvent>(new GameObject("dies"), EV + "OnDestroyEvent");
      var destroyed = hit(onDestroy.gameObject);
      onDestroy.set("codeEvents", evts(destroyed));

      block.onEvent();
      block.onEvent();
      // Over the block's two runs, the skip event passed its chain on only once.
      Assert.Equal(1, skipped.n);
      // In the default mode, the all-alive check fails because the dead object is in the list.
      // Mode 1 runs both times because the live object is there, and the single check on the dead
      // object never runs.
      Assert.Equal((2, 0, 0, 2), (ifAlive.n, ifDead.n, all.n, any.n));
      // SelectRandom runs exactly one of a or b on each run, so only their sum is fixed.
      Assert.Equal(2, a.n + b.n);
      // Running the runnable through CodeEventRunRunnable fires both its code events and its Unity
      // event, once per block run.
      Assert.Equal((2, 2, 2), (unity, runnable.n, runnableUnity));
      Assert.Equal(2, Debug.logs.Count(l => l.type == LogType.Warning && l.message.Contains("flow ran")));
      // The random delay lies between 1 s and 2 s. Nothing has fired after 0.9 s, and after 2.1 s
      // in total both scheduled runs have fired, whatever delay was drawn.
      Engine.runFor(0.9f);
      Assert.Equal(0, randomDelayed.n);
      Engine.runFor(1.2f);
      Assert.Equal(2, randomDelayed.n);

      Assert.Equal(0, destroyed.n);
      Object.Destroy(onDestroy.gameObject);
      // Destroy takes effect on this frame, and the destroy event fires then.
      Engine.frame();
      Assert.Equal(1, destroyed.n);
      Kit.noExceptions();
    }

    [Fact]
    public void CodeEventDelayed_uses_its_time_scale_and_runOnSelf_not_after_destroy() {
      Engine.reset();
      var go = new GameObject("events");
      Hit unscaled = hit(go), game = hit(go), onSelf = hit(go), detached = hit(go);
      // Each delayed event waits one second on its time scale, and by default is bound to the
      // object it is added to.
      CodeEventDelayed delayed(GameObject on, Hit h, bool runOnSelf = true, TimeScale ts = TimeScale.Unity) =>
        on.AddComponent<CodeEventDelayed>().set("delaySeconds", 1f).set("codeEvents", evts(h))
          .set("runOnSelf", runOnSelf).set("timeScale", ts);
      var doomed = new GameObject("doomed");
      var all = new[] {
        delayed(go, unscaled, ts: TimeScale.Unscaled), delayed(go, game),
        delayed(doomed, onSelf), delayed(doomed, detached, runOnSelf: false)
      };
      // With a time scale of 0.5, one second of game time takes two real seconds. After 1.1 s only
      // the unscaled delay has fired, and after 2.1 s the scaled one has too.
      Time.timeScale = 0.5f;
      foreach (var e in all) e.onEvent();
      Object.Destroy(doomed);
      Engine.runFor(1.1f);
      Assert.Equal((1, 0), (unscaled.n, game.n));
      Engine.runFor(1f);
      Assert.Equal((1, 1), (unscaled.n, game.n));
      Assert.Equal((0, 1), (onSelf.n, detached.n));
      Kit.noExceptions();
    }

    [Fact]
    public void UnityEventWithCooldown_is_not_extended_by_blocked_calls() {
      Engine.reset();
      var cooldown = Kit.make<UnityEventWithCooldown>();
      var fired = 0;
      cooldown.get<UnityEvent>("evt").AddListener(() => fired++);
      // Even the very first call is blocked.
      cooldown.onEvent();
      Assert.Equal(0, fired);
      // The call at 1.5 s fires, the one at 2.5 s is blocked, and the one at 3.1 s fires. That
      // last one could fire only because the cooldown counts from the firing at 1.5 s and was not
      // restarted by the blocked call 0.6 s earlier.
      Engine.runFor(1.5f);
      cooldown.onEvent();
      Engine.runFor(1f);
      cooldown.onEvent();
      Assert.Equal(1, fired);
      Engine.runFor(0.6f);
      cooldown.onEvent();
      Assert.Equal(2, fired);
    }

    [Fact]
    public void DoReferenceEvent_runs_every_enabled_ReferenceEvent_of_its_ID_and_warns_when_none() {
      Engine.reset();
      var go = new GameObject("refs");
      Hit one = hit(go), two = hit(go), other = hit(go), off = hit(go);
      ReferenceEvent reference(string id, Hit h) {
        var r = new GameObject(id);
        // The object is inactive while ID and events are set and is only activated afterwards, so
        // whatever runs when it becomes active already sees both fields.
        r.SetActive(false);
        var c = r.AddComponent<ReferenceEvent>().set("ID", id).set("events", evts(h));
        r.SetActive(true);
        return c;
      }
      reference("boom", one);
      reference("boom", two);
      reference("other", other);
      // A disabled ReferenceEvent with the matching ID is skipped, as is the one with another ID.
      reference("boom", off).enabled = false;
      go.AddComponent<DoReferenceEvent>().set("ID", "boom").onEvent();
      Assert.Equal((1, 1, 0, 0), (one.n, two.n, other.n, off.n));
      Assert.DoesNotContain(Debug.logs, l => l.type == LogType.Warning);
      // An ID that no enabled ReferenceEvent has runs nothing and logs a warning naming that ID.
      go.AddComponent<DoReferenceEvent>().set("ID", "nobody").onEvent();
      Assert.Contains(Debug.logs, l => l.type == LogType.Warning && l.message.Contains("Could not find any events with ID [nobody]"));
    }

    [Fact]
    public void Callback_CodeEvent_fires_in_its_direction_when_CodeEventControlFunTween_plays() {
      Engine.reset();
      var go = new GameObject("tween");
      Hit forward = hit(go), backward = hit(go), both = hit(go);
      // As the assertions bear out, invokeOn 0 fires in both directions, 1 only when playing
      // forwards and 2 only when playing backwards.
      SerializedTweenCallback callback(Hit h, int invokeOn) =>
        setEnum(go.AddComponent<Callback_CodeEvent>(), "_invokeOn", invokeOn).set("_onEvent", evts(h));
      var manager = go.AddComponent<FunTweenManager>();
      // Frames of 0.25 s land exactly on every point, the ends included.
      manager.timeline = new[] {
        new FunTweenManager.Entry(0f, callback(both, 0)),
        new FunTweenManager.Entry(0f, callback(backward, 2)),
        new FunTweenManager.Entry(0.5f, callback(both, 0)),
        new FunTweenManager.Entry(0.5f, callback(forward, 1)),
      };
      CodeEvent control(FunTweenManager.Action action) =>
        go.AddComponent<CodeEventControlFunTween>().set("_manager", manager).set("_action", action);
      control(FunTweenManager.Action.PlayForwards).onEvent();
      Engine.runFor(0.25f, 0.25f);
      // Playing forwards for the first 0.25 s passes only point 0, where just the two-way callback
      // fires, since the backward-only one stays silent.
      Assert.Equal((0, 0, 1), (forward.n, backward.n, both.n));
      Engine.runFor(1f, 0.25f);
      // The rest of the forward play passes 0.5, where both the two-way and the forward-only
      // callbacks fire.
      Assert.Equal((1, 0, 2), (forward.n, backward.n, both.n));
      control(FunTweenManager.Action.PlayBackwards).onEvent();
      Engine.runFor(1f, 0.25f);
      // Playing backwards passes 0.5 and 0, so the two-way callbacks add two runs and the
      // backward-only callback fires once, while the forward-only one stays at 1.
      Assert.Equal((1, 1, 4), (forward.n, backward.n, both.n));
      Kit.noExceptions();
    }

    [Fact]
    public void CodeEvents_on_objects_change_their_targets() {
      Engine.reset();
      var go = new GameObject("events");
      var door = new GameObject("door");
      var behaviour = hit(door);
      var collider = door.AddComponent<Collider>();
      collider.enabled = false;
      var collider2D = door.AddComponent<BoxCollider2D>();
      var junk = new GameObject("junk");
      var holder = new GameObject("holder");
      holder.transform.position = new Vector3(5, 0, 0);
      var child = new GameObject("child").transform;
      child.SetParent(holder.transform, false);
      child.localPosition = new Vector3(1, 0, 0);
      var moved = new GameObject("moved").transform;
      var particles = Kit.make<ParticleSystem>();
      var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
      asset.skeletonData.skins.Add(new Skin("red"));
      asset.skeletonData.skins.Add(new Skin("blue"));
      var spineGo = new GameObject("spine");
      spineGo.SetActive(false);
      var spine = spineGo.AddComponent<SkeletonAnimation>();
      spine.skeletonDataAsset = asset;
      spineGo.SetActive(true);
      var oldSkeleton = spine.skeleton;
      const string skin = EV + "CodeEventSpineAnimationRandomSkin+SkinField";
      var skins = arr(skin, rec(skin, "name", "red"), rec(skin, "name", "blue"));
      MoveCameraOffsetOverTime pushed = null;
      // Captures the event that the camera offset component passes on when it runs, so that its
      // offset and duration can be checked.
      MoveCameraOffsetOverTime.onEvent_.subscribe(go, e => pushed = e);
      var cameraOffset = go.AddComponent<MoveCameraOffsetOverTime>().set("_offset", new Vector3(0, 3, 0)).set("_duration", 2f);
      var detach = holder.AddComponent<CodeEventSetNullParent>().set("target", child).set("destroyTargetWhenThisGetsDestroyed", true);

      evts(
        go.AddComponent<EnableDisableGameObject>().set("_gameObject", door).set("_enabled", false),
        go.AddComponent<EnableDisableBehaviour>().set("Behaviour", behaviour).set("Enabled", false),
        go.AddComponent<EnableDisableCollider>().set("Collider", collider).set("Enable", true),
        go.AddComponent<EnableDisableCollider2D>().set("Collider", collider2D).set("Enable", false),
        go.AddComponent<CodeEventDestroyGO>().set("objectToDestroy", junk),
        detach,
        go.AddComponent<CodeEventSetLocalPosition>().set("target", moved).set("localPosition", new Vector3(1, 2, 3)),
        go.AddComponent<ParticleSystemStartStop>().set("ParticleSystem", particles),
        go.AddComponent<CodeEventParticlesGravityModifier>().set("target", particles).set("value", 2f),
        Kit.add<CodeEvent>(go, EV + "VibrateDeviceEvent"),
        cameraOffset,
        go.AddComponent<CodeEventSpineAnimationName>().set("spineAnimation", spine).set("animationName", "run"),
        go.AddComponent<CodeEventSpineAnimationRandomSkin>().set("spineAnimation", spine).set("skins", skins)
      ).invoke();
      // One frame lets the Destroy of junk take effect, so the destroyed object then tests false.
      Engine.frame();

      Assert.False(door.activeSelf);
      Assert.Equal((false, true, false), (behaviour.enabled, collider.enabled, collider2D.enabled));
      Assert.False(junk);
      Assert.Null(child.parent);
      Assert.Equal(new Vector3(6, 0, 0), child.position);
      Assert.Equal(new Vector3(1, 2, 3), moved.localPosition);
      Assert.False(particles.isPlaying);
      Assert.Equal(2f, particles.main.gravityModifierMultiplier);
      Assert.Equal(1, Handheld.vibrations);
      Assert.Same(cameraOffset, pushed);
      Assert.Equal((new Vector3(0, 3, 0), 2f), (pushed.offset, pushed.duration));
      Assert.Equal("run", spine.AnimationName);
      Assert.NotSame(oldSkeleton, spine.skeleton);
      Assert.Contains(spine.skeleton.Skin.Name, new[] { "red", "blue" });

      // The child no longer has a parent, so destroying the holder would not take it along. It is
      // gone two frames later only because destroyTargetWhenThisGetsDestroyed was set.
      Object.Destroy(holder);
      Engine.frames(2);
      Assert.False(child);
      Kit.noExceptions();
    }

    [Fact]
    public void CodeEvent_Reset_fills_reference_fields_only_from_components_on_its_object() {
      Engine.reset();
      var particles = Kit.make<ParticleSystem>("fx");
      var otherCollider = Kit.make<BoxCollider2D>("other");
      var gravity = particles.gameObject.AddComponent<CodeEventParticlesGravityModifier>();
      var collider = particles.gameObject.AddComponent<EnableDisableCollider2D>();
      collider.Collider = otherCollider;
      // Reset fills the gravity event's target with the particle system on the same object. That
      // object has no Collider2D, so the collider reference already assigned from another object
      // is kept.
      Engine.resetComponent(gravity);
      Engine.resetComponent(collider);
      Assert.Same(particles, gravity.get<ParticleSystem>("target"));
      Assert.Same(otherCollider, collider.Collider);
    }

    [Fact]
    public void CodeEventCameraFarClipPlane_overrides_then_restores_the_first_value() {
      Engine.reset();
      var camera = Kit.make<Camera>("camera");
      camera.gameObject.tag = "MainCamera";
      CodeEvent farClip(Option<float> value) =>
        camera.gameObject.AddComponent<CodeEventCameraFarClipPlane>().set("cameraFarClip", new UnityOptionFloat(value));
      farClip(F.some(50f)).onEvent();
      Assert.Equal(50f, camera.farClipPlane);
      farClip(F.some(80f)).onEvent();
      Assert.Equal(80f, camera.farClipPlane);
      farClip(Option<float>.None).onEvent();
      // An empty option puts back 1000, the value the camera had before the first override, not
      // the 50 that was set earlier.
      Assert.Equal(1000f, camera.farClipPlane);
    }
  }
}
