/*
 * Holds inspector-assigned references for one day's reward tile (backgrounds, checkmark, reward
 * tier objects, day texts and a coin transfer binding) for other code to toggle and fill; it
 * contains no logic.
 */
using System.Collections.Generic;
using Assets.Code.Currency;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Daily {
  
public class DailyRewardBinding : MonoBehaviour {
  public GameObject activeBackground;
  public GameObject passiveBackground;
  public GameObject checkmark;
  public GameObject checkmarkBox;
  public List<GameObject> coinRewardTiers;
  public List<GameObject> boxesRewardTiers;

  public Text dayTextActive;
  public Text dayTextPassive;
  public Text dayAmount;
  public CoinTransferBinding coinTransferBinding;
}
  
}
