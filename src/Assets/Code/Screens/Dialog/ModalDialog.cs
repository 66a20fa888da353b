using System;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
  /// <summary>
  /// A dialog with one or two buttons. A click (or the close button) runs its action and hands
  /// the binding back to the pool.
  /// </summary>
  public class ModalDialog : FloatingWindow {
    public enum ButtonColor { ORANGE, GREEN }

    public struct ButtonCommonData {
      public readonly string text;

      public ButtonCommonData(string text, ButtonColor color) {
        this.text = text;
      }
    }

    public struct ButtonData {
      public readonly ButtonCommonData common;
      public readonly ButtonAction action;

      public ButtonData(ButtonCommonData common, ButtonAction action = null) {
        this.common = common;
        this.action = action ?? BA_NoOp.instance;
      }

      public ButtonData(string text, ButtonColor color, ButtonAction action = null)
        : this(new ButtonCommonData(text, color), action) { }
    }

    /// <summary>
    /// What a button does before the dialog closes.
    /// </summary>
    public abstract class ButtonAction {
      public abstract void run();
    }

    public class BA_Code : ButtonAction {
      readonly Action code;
      public BA_Code(Action code) { this.code = code; }
      public override void run() => code();
    }

    public class BA_NoOp : ButtonAction {
      public static readonly BA_NoOp instance = new BA_NoOp();
      BA_NoOp() {}
      public override void run() {}
    }

    protected ModalDialog(
      GameObjectPool<DialogBinding> pool, Vector2 size, ButtonAction closeAction
    ) : base(pool, size) { }

    public static ModalDialog run(
      string text,
      These<ButtonData, ButtonData> buttons,
      GameObjectPool<DialogBinding> pool,
      ButtonAction closeAction,
      bool showClose = false,
      Vector2 size = default(Vector2)
    ) {
      var modal = new ModalDialog(pool, size, closeAction);
      setup(modal, modal.binding.setupForModalDialog(text, buttons, showClose, closeAction));
      return modal;
    }

    /// <summary>
    /// The first action closes the dialog: its subscription ends before the binding goes back to
    /// the pool, so a reused binding never runs an old dialog's actions.
    /// </summary>
    protected static void setup(ModalDialog modal, IObservable<ButtonAction> actions) {
      var tracker = new DisposableTracker();
      actions.subscribe(tracker, action => {
        tracker.Dispose();
        modal.Dispose();
        action.run();
      });
    }
  }
}
