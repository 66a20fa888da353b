/*
 * When fired, writes the configured message at the configured level to the default logger.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class LogMessage : CodeEvent {
    public Log.Level Level = Log.Level.INFO;
    public string Message = "";

    public override void onEvent() {
      // Asking willLog first means no log entry is built when this level is filtered out.
      if (Log.@default.willLog(Level)) {
        Log.@default.log(
          Level, LogEntry.simple(Message, true, default(Option<Backtrace>), this)
        );
      }
    }
  }
}
