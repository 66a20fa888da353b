using System;
using Assets.Code.Screens.Dialog;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.Factories {
  /// <summary>
  /// Builds dialogs from one pooled dialog prefab.
  /// </summary>
  public class DialogFactory {
    public readonly GameObjectPool<DialogBinding> pool;

    public DialogFactory(DialogBinding prefab, Transform parent) {
      pool = new GameObjectPool<DialogBinding>(prefab, parent);
    }

    /// <summary>
    /// A message with one button that closes it and then runs onClick. A height above zero
    /// replaces the default window height.
    /// </summary>
    public ModalDialog createShortInfo(
      string text, string buttonText, ModalDialog.ButtonColor color, float height = 0, Action onClick = null
    ) {
      var button = new ModalDialog.ButtonData(
        buttonText, color, onClick == null ? null : new ModalDialog.BA_Code(onClick)
      );
      var size = height > 0 ? new Vector2(FloatingWindow.DEFAULT_SIZE.x, height) : default(Vector2);
      return ModalDialog.run(
        text, new These<ModalDialog.ButtonData, ModalDialog.ButtonData>(button), pool,
        button.action, size: size
      );
    }
  }
}
