// Stand-in for the outside library's debug console: groups of named commands registered when it is shown.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Components.DebugConsole {
  public class DConsole {
    public static readonly DConsole instance = new DConsole();

    /// Called each time the console is shown, so that callers register their commands.
    public event Action<DConsole> onShow;
    /// Registered commands by "group/name"; each returns what it shows.
    public readonly Dictionary<string, Fn<object>> commands = new Dictionary<string, Fn<object>>();

    public void show() {
      commands.Clear();
      onShow?.Invoke(this);
    }

    public object run(string group, string name) => commands[group + "/" + name]();

    public DConsoleRegistrar registrarFor(string group) => new DConsoleRegistrar(this, group);
  }

  public class DConsoleRegistrar {
    readonly DConsole console;
    public readonly string group;

    public DConsoleRegistrar(DConsole console, string group) { this.console = console; this.group = group; }

    public void register<A>(string name, Fn<A> f) => console.commands[group + "/" + name] = () => f();
    public void register(string name, Act f) => register(name, () => { f(); return F.unit; });

    /// The command flips the value and shows the new one.
    public void registerToggle(string name, IRxRef<bool> r) =>
      register(name, () => r.value = !r.value);
  }
}
