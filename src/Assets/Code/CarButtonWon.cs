/*
 * Sets its car from a skin model's prefab through inherited setCar.
 */
using Assets.Code.Models;
using UnityEngine.UI;

namespace Assets.Code {
  public class CarButtonWon : CarButton {    
    public Image unlockLotteryChest;

    public void setModel(CarsSkinModel model) {
      setCar(model.prefab);
    }
  }
}
