// Stand-in for Decal's host and the game: not the real Decal. It loads the plug-in assembly named
// on its command line, starts it, then plays the game from typed lines on standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Decal.Adapter.Wrappers;

namespace Decal.Adapter
{
  // The game's thread: typed lines and the plug-ins' finished async calls run on it, one at a time.
  class GameThread : SynchronizationContext
  {
    internal BlockingCollection<Action> Queue = new BlockingCollection<Action>();
    internal int Pending;

    public override void Post(SendOrPostCallback d, object state)
    {
      this.Queue.Add(() => d(state));
    }

    public override void OperationStarted()
    {
      Interlocked.Increment(ref this.Pending);
    }

    public override void OperationCompleted()
    {
      Interlocked.Decrement(ref this.Pending);
    }
  }

  static class Host
  {
    static int Main(string[] args)
    {
      if (args.Length != 1)
      {
        Console.Error.WriteLine("usage: mono Decal.Adapter.exe <plug-in assembly>");
        return 2;
      }
      GameThread game = new GameThread();
      SynchronizationContext.SetSynchronizationContext(game);
      CoreManager core = new CoreManager();
      PluginHost host = new PluginHost();
      List<PluginBase> plugins = new List<PluginBase>();

      Assembly assembly = Assembly.LoadFrom(args[0]);
      foreach (Type type in assembly.GetTypes())
      {
        if (type.IsAbstract || !type.IsSubclassOf(typeof(PluginBase)))
          continue;
        PluginBase plugin = (PluginBase)Activator.CreateInstance(type);
        plugin.Path = System.IO.Path.GetDirectoryName(assembly.Location);
        plugin.Core = core;
        plugin.Host = host;
        if (type.IsDefined(typeof(WireUpBaseEventsAttribute), false))
          foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            foreach (BaseEventAttribute attr in method.GetCustomAttributes(typeof(BaseEventAttribute), false))
            {
              EventInfo ev = typeof(CoreManager).GetEvent(attr.Name);
              ev.AddEventHandler(core, Delegate.CreateDelegate(ev.EventHandlerType, plugin, method));
            }
        plugin.Startup();
        plugins.Add(plugin);
      }
      core.RaisePluginInitComplete();

      bool ended = false;
      new Thread(() =>
      {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
          string typed = line;
          game.Post(_ => Type(typed, core, host), null);
        }
        game.Post(_ => ended = true, null);
      }) { IsBackground = true }.Start();

      // Until the input ends and no async call is under way
      Action next;
      while (!ended || game.Pending > 0 || game.Queue.Count > 0)
        if (game.Queue.TryTake(out next, 100))
          next();

      foreach (PluginBase plugin in plugins)
        plugin.Shutdown();
      if (core.HotkeySystem.Hooked)
        Console.WriteLine("Hotkey event still hooked after Shutdown");
      return 0;
    }

    // "/..." is the chat command line; "monster <name>" and "object <name>" put an object into the
    // world and select it; "combat <Peace|Melee|Missile|Magic>" sets the combat mode; "press <hotkey>".
    static void Type(string line, CoreManager core, PluginHost host)
    {
      string[] words = line.Trim().Split(new char[] { ' ' }, 2);
      string arg = words.Length > 1 ? words[1] : "";
      try
      {
        if (line.StartsWith("/"))
        {
          if (!core.RaiseCommandLineText(line))
            Console.WriteLine("Unknown command: " + line);
        }
        else if (words[0] == "monster" || words[0] == "object")
          host.Actions.CurrentSelection = core.WorldFilter.Add(
            new WorldObject(words[0] == "monster" ? ObjectClass.Monster : ObjectClass.Unknown, arg));
        else if (words[0] == "combat")
          host.Actions.CombatMode = (CombatState)Enum.Parse(typeof(CombatState), arg, true);
        else if (words[0] == "press")
        {
          if (!core.HotkeySystem.Press(arg))
            Console.WriteLine("Hotkey not eaten: " + arg);
        }
        else
          Console.WriteLine("Unknown line: " + line);
      }
      catch (Exception ex)
      {
        Console.WriteLine("Error: " + ex.Message);
      }
    }
  }
}
