using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code {
  /// <summary>
  /// A click on a named button, with the screen it was on when known.
  /// </summary>
  public class AE_UIButtonClick : AE_DrasatorEvent {
    readonly string button;
    readonly Option<string> screen;

    public override string eventName => "UI_Button_Click";

    public AE_UIButtonClick(string button, string screen = null) {
      this.button = button;
      this.screen = F.opt(screen);
    }

    public override IDictionary<string, string> flurryParams() =>
      createParams().addAnd("button", button).addOptAnd("screen", screen);
  }

  /// <summary>
  /// An outside link the player opened.
  /// </summary>
  public class AE_LinkClicked : AE_DrasatorEvent {
    readonly string url;

    public override string eventName => "Link_Clicked";

    public AE_LinkClicked(string url) { this.url = url; }

    public override IDictionary<string, string> flurryParams() => createParams().addAnd("url", url);
  }
}
