using System.Collections.Generic;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Shows one screen at a time and keeps the screens left behind, so back and backTo can return
  /// to them.
  /// </summary>
  public class ScreenController {
    readonly IRxRef<Screen> _active = RxRef.a<Screen>(null);
    readonly List<Screen> history = new List<Screen>();
    readonly GameObject background;

    public readonly Subject<ScreenEvent> eventStream = new Subject<ScreenEvent>();
    public IRxVal<Screen> active => _active;
    /// <summary>
    /// Set by whoever shows an ad; cleared on every screen change.
    /// </summary>
    public bool adShownFromCurrentScreen;

    public ScreenController(GameObject background) {
      this.background = background;
      eventStream.subscribe(NeverDisposeDisposableTracker.instance, e => {
        var backClicked = e as ScreenEventBackClicked;
        if (backClicked != null) back(backClicked.times);
      });
    }

    public void changeScreen(Screen screen, IScreenChangeIntent intent = null) {
      var current = _active.value;
      if (current == screen) return;
      if (current != null && current.disable(screen)) history.Add(current);
      show(screen, intent);
    }

    /// <summary>
    /// Returns to the screen shown `times` changes ago; stops at the oldest one.
    /// </summary>
    public void back(int times = 1) {
      if (history.Count == 0) return;
      var index = Mathf.Max(history.Count - times, 0);
      var target = history[index];
      history.RemoveRange(index, history.Count - index);
      leaveFor(target);
    }

    /// <summary>
    /// Returns to the given screen, dropping everything shown after it. A screen not in the
    /// history is shown with the history cleared.
    /// </summary>
    public void backTo(Screen screen) {
      if (_active.value == screen) return;
      var index = history.LastIndexOf(screen);
      history.RemoveRange(Mathf.Max(index, 0), history.Count - Mathf.Max(index, 0));
      leaveFor(screen);
    }

    /// <summary>
    /// Runs once a frame: the back key goes to the active screen first, then back in history.
    /// </summary>
    public void tick() {
      var current = _active.value;
      if (current == null) return;
      if (Input.GetKeyDown(KeyCode.Escape) && !current.handleBack()) back();
      current.tick();
    }

    void leaveFor(Screen target) {
      var current = _active.value;
      if (current != null) current.disable(target);
      show(target, null);
    }

    void show(Screen screen, IScreenChangeIntent intent) {
      adShownFromCurrentScreen = false;
      if (background) background.SetActive(screen.useBackground);
      _active.value = screen;
      screen.enable(intent ?? ScreenChangeIntent.none);
    }
  }
}
