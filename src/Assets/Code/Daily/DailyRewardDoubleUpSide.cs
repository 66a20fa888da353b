/*
 * Configures one side of a double-up reward choice in a single pass inside the Init constructor.
 * The right side shows the x2 label and the watch-video object, the left side shows collect. One
 * coin pile is chosen by index, and clicks are forwarded to the given callback.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Daily {

public class DailyRewardDoubleUpSide : MonoBehaviour {
  [SerializeField, NotNull] UIClickForwarder button;
  [SerializeField, NotNull, NonEmpty] List<GameObject> coinPiles;
  [SerializeField, NotNull] Text x2;
  [SerializeField, NotNull] Text amount;
  [SerializeField, NotNull] GameObject collect;
  [SerializeField, NotNull] GameObject watchVideo;
  
  public class Init {
    public Init(
      DailyRewardDoubleUpSide backing,
      Action onButtonClick, int coinPile, string text, bool isRightSide
    ) {
      backing.x2.gameObject.SetActive(isRightSide);
      backing.amount.text = text;
      backing.coinPiles.ForEach(coinP => coinP.SetActive(false));
      // coinPile indexes the list directly, so it must lie in 0..Count-1 or the indexer throws;
      // hiding every pile first leaves only this one visible.
      backing.coinPiles[coinPile].SetActive(true);
      backing.collect.SetActive(!isRightSide);
      backing.watchVideo.SetActive(isRightSide);
      // The subscription is tied to this component's GameObject, and the click argument is
      // discarded.
      backing.button.onClick.subscribe(backing.gameObject, _ => onButtonClick());
    }
  }
}
  
}
