/*
 * Runs the whole start sequence: it builds the start scene, adds a race scene, lets ten frames
 * pass and checks that every init stage was reported in order, that each model list holds five
 * entries, that only the Start screen is active and that a session-start event was sent. It then
 * walks from the start screen through world and car select with no coins, loads the first level,
 * checks that the play screen and its camera survive the load, and expects pausing to send the
 * session-end event last.
 */
using System;
using System.Linq;
using Assets.Code.Bindings;
using Assets.Code.Init;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests {
  public class StartTests {
    [Fact]
    public void GameStart_runs_the_init_to_the_start_screen_keeps_its_objects_across_levels_and_reports_the_session() {
      Kit.newRun();
      var game = StartScene.build();
      new RaceScene(30, game);
      Engine.frames(10);

      // Every InitStageName value must be reached, in declaration order.
      Assert.Equal(Enum.GetValues<InitStageName>(), game.stageReporting.reached.Select(s => s.Key));
      Assert.Equal((5, 5, 5), (game.models.cModels.Length, game.models.wModels.Length, game.models.boostModels.Count));
      Assert.Equal(new[] { "Start" }, game.screens.allScreens.Where(s => s.gameObject.activeSelf).Select(s => s.name));
      Assert.Contains("Game_Start_Session", game.analytics.beltarix.names);

      // Car select with no coins: the upgrade's plus icon is off, so a click buys nothing.
      Engine.click(game.screens.start.start.gameObject);
      Engine.click(game.screens.worldSelect.get<GameObject>("grid").GetComponentInChildren<WorldButton>().gameObject);
      var row = game.screens.carSelect.get<BoostBinding>("boostRow");
      Assert.True(row.plusIconInactive.gameObject.activeSelf);
      Engine.click(row.plusIconActive.gameObject);
      // No dialog opens, so the inactive plus icon blocks the purchase.
      Assert.Empty(game.dialogsParent.GetComponentsInChildren<DialogBinding>());
      Kit.noExceptions();

      // The start scene's objects live across a level load.
      Engine.click(game.screens.carSelect.next.gameObject);
      Engine.click(game.screens.levelSelect.currentScreen.levelSelectPanel.levelButtons[0]);
      Engine.frame();
      Assert.Equal("Meadow-1", SceneManager.GetActiveScene().name);
      Assert.True(game.screens.play.gameObject.activeSelf);
      Assert.True(game.screens.play.camera);
      Engine.applicationPause(true);
      // Pausing the application closes the session, so its end event is the most recent analytics
      // name.
      Assert.Equal("Game_End_Session", game.analytics.beltarix.names.Last());
    }
  }
}
