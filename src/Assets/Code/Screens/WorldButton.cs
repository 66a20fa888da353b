using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>
  /// One world on the world select screen: its number, icon, lock and mission label.
  /// </summary>
  public class WorldButton : UIClickForwarder {
    public Transform worldIcon;
    [SerializeField] Text index, worldName;
    [SerializeField] GameObject locked, missionLabel;

    public void setIndex(int number) {
      index.text = number.ToString();
    }

    public void setMissionLabelActive(bool active) {
      missionLabel.SetActive(active);
    }

    public void setWorld(WorldModel world) {
      worldName.text = world.name;
      locked.SetActive(!world.isUnlocked.value);
    }
  }
}
