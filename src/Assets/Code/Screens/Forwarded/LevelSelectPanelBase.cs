using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// A world's level buttons; a click on button i starts level id i.
  /// </summary>
  public class LevelSelectPanelBase : MonoBehaviour {
    public GameObject[] levelButtons = new GameObject[0];

    readonly Subject<LevelId> _levelButtonClick = new Subject<LevelId>();
    public Observable<LevelId> levelButtonClick => _levelButtonClick;

    public void Awake() {
      for (var i = 0; i < levelButtons.Length; i++) {
        var id = new LevelId(i);
        levelButtons[i].uiClick().subscribe(gameObject, _ => _levelButtonClick.push(id));
      }
    }
  }
}
