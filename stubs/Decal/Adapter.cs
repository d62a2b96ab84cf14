// Stand-in for Decal.Adapter, the add-on host of Asheron's Call: not the real Decal.
// Only the members that QuickCast uses; the game's side of them prints what it is asked to do.
using System;
using System.Collections.Generic;
using Decal.Adapter.Wrappers;

namespace Decal.Adapter
{
  [AttributeUsage(AttributeTargets.Class)]
  public class FriendlyNameAttribute : Attribute
  {
    public FriendlyNameAttribute(string name) { }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class WireUpBaseEventsAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Method)]
  public class BaseEventAttribute : Attribute
  {
    public string Name;

    public BaseEventAttribute(string name)
    {
      this.Name = name;
    }
  }

  public abstract class PluginBase
  {
    public string Path { get; internal set; }
    public CoreManager Core { get; internal set; }
    public PluginHost Host { get; internal set; }

    protected internal abstract void Startup();
    protected internal abstract void Shutdown();
  }

  public class ChatParserInterceptEventArgs : EventArgs
  {
    public string Text { get; internal set; }
    public bool Eat { get; set; }
  }

  public class HotkeyEventArgs : EventArgs
  {
    public string Title { get; internal set; }
    public bool Eat { get; set; }
  }

  public class CoreManager
  {
    public HotkeySystem HotkeySystem { get; } = new HotkeySystem();
    public WorldFilter WorldFilter { get; } = new WorldFilter();

    public event EventHandler<ChatParserInterceptEventArgs> CommandLineText;
    public event EventHandler PluginInitComplete;

    internal bool RaiseCommandLineText(string text)
    {
      ChatParserInterceptEventArgs e = new ChatParserInterceptEventArgs { Text = text };
      this.CommandLineText?.Invoke(this, e);
      return e.Eat;
    }

    internal void RaisePluginInitComplete()
    {
      this.PluginInitComplete?.Invoke(this, EventArgs.Empty);
    }
  }
}

namespace Decal.Adapter.Wrappers
{
  public enum ObjectClass { Unknown, Monster }

  public enum StringValueKey { Name }

  public enum CombatState { Peace = 1, Melee = 2, Missile = 4, Magic = 8 }

  public class HotkeySystem
  {
    private HashSet<string> names = new HashSet<string>();

    public event EventHandler<HotkeyEventArgs> Hotkey;

    internal bool Hooked { get { return this.Hotkey != null; } }

    public bool Exists(string name)
    {
      return this.names.Contains(name);
    }

    public void AddHotkey(string plugin, string name, string description)
    {
      this.names.Add(name);
      Console.WriteLine("Hotkey added: {0} ({1}, {2})", name, plugin, description);
    }

    internal bool Press(string name)
    {
      HotkeyEventArgs e = new HotkeyEventArgs { Title = name };
      this.Hotkey?.Invoke(this, e);
      return e.Eat;
    }
  }

  public class WorldObject
  {
    private string name;

    internal WorldObject(ObjectClass objectClass, string name)
    {
      this.ObjectClass = objectClass;
      this.name = name;
    }

    public ObjectClass ObjectClass { get; private set; }

    public string Values(StringValueKey key, string defaultValue)
    {
      return this.name ?? defaultValue;
    }
  }

  public class WorldFilter
  {
    private List<WorldObject> objects = new List<WorldObject>();

    // Object ids start at 1: 0 is no selection.
    public WorldObject this[int id]
    {
      get { return id > 0 && id <= this.objects.Count ? this.objects[id - 1] : null; }
    }

    internal int Add(WorldObject obj)
    {
      this.objects.Add(obj);
      return this.objects.Count;
    }
  }

  public class PluginHost
  {
    public HooksWrapper Actions { get; } = new HooksWrapper();
  }

  public class HooksWrapper
  {
    public CombatState CombatMode { get; internal set; } = CombatState.Peace;
    public int CurrentSelection { get; internal set; }

    public void AddChatText(string text, int color, int target)
    {
      Console.WriteLine("Chat: " + text);
    }

    public void CastSpell(int spell, int target)
    {
      Console.WriteLine("CastSpell {0} on {1}", spell, target);
    }
  }
}
