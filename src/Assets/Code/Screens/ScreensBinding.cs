/*
 * Holds scene references to the app's screens and gathers them, plus any extra screens supplied at
 * runtime, into one array with every screen switched off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Screens {
  public class ScreensBinding : MonoBehaviour {
    public StartScreen start;
    public CarSelectScreenForwarder carSelect;
    public LevelSelectScreenForwarder levelSelect;
    public WorldSelectScreen worldSelect;
    public PlayScreen play;
    public LevelFinishedScreenForwarder levelFinished;
    public LoadingScreen loading;
    public SettingsScreen settings;
    public ReviveScreen revive;
    public MissionPopup missionPopup;
    public PuzzleSolveScreen puzzleSolveScreen;
    public FloatingBubble moreGamesBubble;
    public GameObject background;

    /// <summary>
    /// Filled by init and null before it; missionPopup, moreGamesBubble and background are not part
    /// of it.
    /// </summary>
    [NonSerialized] public Screen[] allScreens;

    public void init(IEnumerable<Screen> additionalScreens) {
      var screenList = new List<Screen>() {
          start, carSelect, levelSelect, worldSelect, play, levelFinished,
          loading, settings, revive, puzzleSolveScreen
      };
      foreach (var newScreen in additionalScreens) {
        // Extra screens join the start screen's parent; sibling index 1 puts each one right after
        // the first child, so later additions end up ahead of earlier ones.
        newScreen.transform.SetParent(start.transform.parent, false);
        newScreen.transform.SetSiblingIndex(1);
        screenList.Add(newScreen);
      }

      allScreens = screenList.ToArray();

      // Every screen starts hidden; showing one is up to the caller.
      foreach (var screen in allScreens)
        screen.gameObject.SetActive(false);
    }
  }
}
