/*
 * Builds a modal dialog with a text input, where each button maps the entered string to a
 * ButtonAction. runInput constructs the dialog through the base constructor with pool, size and
 * close action. It then asks the binding to set up the input UI with the text, placeholder,
 * buttons, close flag and close action, and passes that result to setup before returning the
 * dialog.
 */
using com.beltelor.LORVARELLib.Functional;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
    public class ModalInputDialog : ModalDialog {
        public struct ButtonData {
            public readonly ButtonCommonData common;
            /// <summary>
            /// Receives the input string when the button is pressed and decides which ButtonAction
            /// follows.
            /// </summary>
            public readonly System.Fn<string, ButtonAction> action;

            public ButtonData(
                ButtonCommonData common,
                System.Fn<string, ButtonAction> action = null
            ) {
                this.common = common;
                // A missing action becomes a function that ignores the input and returns
                // BA_NoOp.instance, so action is never null after either constructor.
                this.action = action ?? (_ => BA_NoOp.instance);
            }

            /// <summary>
            /// Wraps text and color into ButtonCommonData and delegates to the first constructor.
            /// </summary>
            public ButtonData(
                string text, ButtonColor color,
                System.Fn<string, ButtonAction> action = null
            ) : this(new ButtonCommonData(text, color), action) { }
        }

        protected ModalInputDialog(
            GameObjectPool<DialogBinding> pool,
            Vector2 size, ButtonAction closeAction
        ) : base(pool, size, closeAction) { }

        public static ModalInputDialog runInput(
            string text,
            string placeholderText,
            These<ButtonData, ButtonData> buttons,
            GameObjectPool<DialogBinding> pool,
            ButtonAction closeAction,
            bool showClose = false,
            Vector2 size = default(Vector2)
        ) {
            var modal = new ModalInputDialog(pool, size, closeAction);
            setup(modal, modal.binding.setupForModalInputDialog(
                text, placeholderText, buttons, showClose, closeAction
            ));
            return modal;
        }
    }
}
