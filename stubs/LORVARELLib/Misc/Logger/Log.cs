// Stand-in for the outside library's logger: Log with levels, ILog and log entries, writing through UnityEngine.Debug.
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.LORVARELLib.Logger {
  public class Backtrace {
  }

  public struct LogEntry {
    public readonly string message;
    public readonly Option<Backtrace> backtrace;
    public readonly Object context;

    public LogEntry(string message, Option<Backtrace> backtrace, Object context) {
      this.message = message;
      this.backtrace = backtrace;
      this.context = context;
    }

    /// There is no error tracking here: reportToErrorTracking is not kept.
    public static LogEntry simple(string message, bool reportToErrorTracking = true, Option<Backtrace> backtrace = default, Object context = null) =>
      new LogEntry(message, backtrace, context);

    public override string ToString() => backtrace.isSome ? $"{message}\n{backtrace.get}" : message;
  }

  public interface ILog {
    bool willLog(Log.Level l);
    void log(Log.Level l, LogEntry entry);
  }

  public static class Log {
    public enum Level : byte { NONE, ERROR, WARN, INFO, DEBUG, VERBOSE }

    public static ILog @default = new UnityLog(Level.INFO);
    /// Short name for the default logger.
    public static ILog d => @default;

    public class UnityLog : ILog {
      public Level level { get; set; }
      public UnityLog(Level level) { this.level = level; }

      public bool willLog(Level l) => l != Level.NONE && l <= level;

      public void log(Level l, LogEntry entry) {
        if (!willLog(l)) return;
        var msg = $"[{l}] {entry}";
        if (l == Level.ERROR) Debug.LogError(msg, entry.context);
        else if (l == Level.WARN) Debug.LogWarning(msg, entry.context);
        else Debug.Log(msg, entry.context);
      }
    }
  }

  public static class ILogExts {
    public static bool isVerbose(this ILog log) => log.willLog(Log.Level.VERBOSE);
    public static bool isDebug(this ILog log) => log.willLog(Log.Level.DEBUG);
    public static bool isInfo(this ILog log) => log.willLog(Log.Level.INFO);
    public static bool isWarn(this ILog log) => log.willLog(Log.Level.WARN);

    static void write(ILog log, Log.Level l, object o, Object context) {
      if (log.willLog(l)) log.log(l, new LogEntry(o?.ToString(), default, context));
    }

    public static void verbose(this ILog log, object o, Object context = null) => write(log, Log.Level.VERBOSE, o, context);
    public static void debug(this ILog log, object o, Object context = null) => write(log, Log.Level.DEBUG, o, context);
    public static void info(this ILog log, object o, Object context = null) => write(log, Log.Level.INFO, o, context);
    public static void warn(this ILog log, object o, Object context = null) => write(log, Log.Level.WARN, o, context);
    public static void error(this ILog log, object o, Object context = null) => write(log, Log.Level.ERROR, o, context);
  }
}
