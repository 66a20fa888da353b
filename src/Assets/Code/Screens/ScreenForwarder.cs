/*
 * Hosts one forwarded screen instance and passes lifecycle calls to it, rebuilding that instance
 * each time the selected world changes. On every world change, init cancels the previous screen's
 * subscription and destroys its object. It then instantiates the screen for the new world under
 * this transform, initialises it with the shared services, runs the subclass's initScreen and
 * caches its tick elements. tick, enable, disable and handleBack act on whichever screen the
 * latest change produced.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using System;
using Assets.Code.Screens.Forwarded;

namespace Assets.Code.Screens {
  public abstract class ScreenForwarder<Scr> : Screen where Scr : ForwardedScreen {
    [NonSerialized] public Scr currentScreen;
    /// <summary>
    /// Starts empty so tick does nothing before the first world arrives.
    /// </summary>
    IScreenElementTick[] tickElements = new IScreenElementTick[0];

    protected abstract Scr getScreen(WorldModel world);
    protected abstract ISubscription initScreen();
    protected abstract string screenName { get; }
    
    protected override void init() {
      baseScreenName = screenName;
      // Holds the subscription from the previous initScreen call so the next world change can
      // cancel it; none before the first change.
      var lastSub = F.none<ISubscription>();
      selectedWorld.subscribe(gameObject, w => {
        foreach (var sub in lastSub)
          sub.unsubscribe();
        if (currentScreen) Destroy(currentScreen.gameObject);
        currentScreen = Instantiate(getScreen(w));
        currentScreen.transform.SetParent(transform, false);
        currentScreen.init(selectedWorld.value, eventStream, analytics, boostType, dialogFactory);
        // Runs after currentScreen is set and initialised, so the subclass wires itself to the new
        // instance.
        lastSub = initScreen().some();
        // Passing true includes inactive children, so elements hidden right now still get ticked.
        tickElements = currentScreen.GetComponentsInChildren<IScreenElementTick>(true);
        screenAction(currentScreen);
      });
    }

    public override void tick()
    {
      foreach (var tick in tickElements)
      {
        tick.tick();
      }
    }

    public override void enable(IScreenChangeIntent intent) {
      base.enable(intent);
      currentScreen.enable();
    }

    public override void disable() {
      base.disable();
      currentScreen.disable();
    }

    public override bool handleBack() {
      return currentScreen.handleBack();
    }
  }
}
