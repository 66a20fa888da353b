// Starts the game as the engine would: builds the start scene, runs frames until the game's start
// is done, sends the app to the background, and prints what the game did.
using System;
using System.Linq;
using Assets.Code.Init;
using UnityEngine;

static class Program {
  static void Main() {
    var game = StartScene.build();
    var frames = 0;
    // Runs at most 600 frames. The loop stops early once the reported stages include GC, which is
    // taken as the end of the game's start, so frames then holds the number of frames run.
    while (frames < 600 && !game.stageReporting.reached.Any(s => s.Key == InitStageName.GC)) {
      Engine.frame();
      frames++;
    }

    Console.WriteLine($"Started in {frames} frames. Stages reported:");
    Console.WriteLine("  " + string.Join(", ", game.stageReporting.reached.Select(s => s.Key)));
    // A screen counts as active by its own object's activeSelf flag, not by whether its parents
    // are active.
    Console.WriteLine("Active screen: " + string.Join(", ", game.screens.allScreens.Where(s => s.gameObject.activeSelf).Select(s => s.name)));
    Console.WriteLine("Worlds: " + string.Join(", ", game.models.wModels.Select(w => w.name + (w.isUnlocked.value ? "" : " (locked)"))));
    Console.WriteLine("Cars: " + string.Join(", ", game.models.cModels.Select(c => c.title)));
    Console.WriteLine("Boosts: " + string.Join(", ", game.models.boostModels.Keys));

    // Calls the engine's pause callback as a phone going to the background would, before the
    // per-service event lists are read.
    Engine.applicationPause(true);
    Console.WriteLine("App sent to the background. Analytics events sent, by service:");
    var a = game.analytics;
    foreach (var service in new[] { (a.flurry.serviceName, a.flurry.names), (a.beltarix.serviceName, a.beltarix.names),
                                    (a.firebase.serviceName, a.firebase.names), (a.ga.serviceName, a.ga.names) })
      Console.WriteLine($"  {service.serviceName}: {string.Join(", ", service.names)}");

    // Only exceptions and errors are reported; warnings and plain log messages are left out.
    var problems = Debug.logs.Where(l => l.type == LogType.Exception || l.type == LogType.Error).ToList();
    Console.WriteLine(problems.Count == 0 ? "No errors logged." : "Errors logged:\n  " + string.Join("\n  ", problems.Select(l => l.message)));
  }
}
