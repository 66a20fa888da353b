/*
 * Configures one dialog view either as a bare floating message or as a modal with one or two
 * buttons, an optional close button and an optional text input. Each modal setup returns one
 * observable that merges the clicks of the visible buttons, with each click mapped to that
 * button's ButtonAction. The input variant builds its actions so they read the field's text at the
 * moment of the click.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static Assets.Code.Screens.Dialog.ModalDialog;

namespace Assets.Code.Screens.Dialog {
  public class DialogBinding : MonoBehaviour {
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the field's old name when the asset is loaded.
    /// </summary>
    [SerializeField] [FormerlySerializedAs("animationDuration")] float _animationDuration=0.4f;

    [SerializeField] Text text;
    [SerializeField] GameObject closeButton, button1, button2;
    [SerializeField] [FormerlySerializedAs("overlay")] GameObject _overlay;
    [SerializeField] InputField input;
    
    public GameObject overlay => _overlay;
    public float animationDuration => _animationDuration;

    void commonSetup(string body) {
      text.text = body;
    }

    /// <summary>
    /// Leaves only the text: overlay, buttons and input are hidden, so the window takes no clicks.
    /// </summary>
    public void setupForFloatingWindow(string body) {
      commonSetup(body);
      overlay.SetActive(false);
      closeButton.SetActive(false);
      button1.SetActive(false);
      button2.SetActive(false);
      input.gameObject.SetActive(false);
    }

    public IObservable<ButtonAction> setupForModalDialog(
      string body, These<ModalDialog.ButtonData, ModalDialog.ButtonData> buttons, bool showClose, 
      ButtonAction closeAction
    ) => setupForModalDialog(
      body, buttons, showClose, closeAction, false, 
      b => b.common,
      b => b.action
    );

    /// <summary>
    /// The field is cleared on each setup, and the action is built from input.text when a button is
    /// tapped, not when the dialog is set up.
    /// </summary>
    public IObservable<ButtonAction> setupForModalInputDialog(
      string body, string inputPlaceholder, These<ModalInputDialog.ButtonData, ModalInputDialog.ButtonData> buttons, bool showClose,
      ButtonAction closeAction
    ) {
      input.placeholder.GetComponent<Text>().text = inputPlaceholder;
      input.text = "";
      return setupForModalDialog(
        body, buttons, showClose, closeAction, true,
        b => b.common,
        b => b.action.Invoke(input.text)
      );
    }

    /// <summary>
    /// Generic over the button data so both dialog kinds share it: extractCommonData supplies the
    /// label and extractAction the ButtonAction a tap emits.
    /// </summary>
    public IObservable<ButtonAction> setupForModalDialog<BtnData>(
      string body, These<BtnData, BtnData> buttons, bool showClose,
      ButtonAction closeAction, bool showInput,
      Fn<BtnData, ButtonCommonData> extractCommonData, 
      Fn<BtnData, ButtonAction> extractAction
    ) {
      commonSetup(body);
      overlay.SetActive(true);
      closeButton.SetActive(showClose);
      input.gameObject.SetActive(showInput);

      // t._1 is the first button's data and t._2 an Option for the second, so button2 is shown
      // only when that Option has a value.
      var t = buttons.asTuple();

      button1.SetActive(true);
      button2.SetActive(t._2.isSome);

      setupButton(button1, extractCommonData(t._1));
      var r = 
        t._2.map(
          btnData => {
            setupButton(button2, extractCommonData(btnData));
            return button2.uiClick().map(_ => extractAction(btnData));
          }
        );

      // The close button's clicks are merged in even when showClose is false; they emit
      // closeAction.
      IObservable<ButtonAction> obs =
        button1.uiClick().map(_ => extractAction(t._1))
        .join(closeButton.uiClick().map(_ => closeAction));

      // r holds a value only when a second button exists, so this merge runs at most once.
      foreach (var r1 in r)
        obs = obs.join(r1);

      return obs;
    }

    void setupButton(GameObject button, ButtonCommonData data) {
      var buttonText = button.GetComponentInChildren<Text>();
      buttonText.text = data.text;
    }
  }
}
