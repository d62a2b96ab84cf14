/*
 * QuickCast turns hotkeys into spell casts on the selected monster, driven by monsters.xml. At
 * startup, ConfigHelper loads the file and builds one SpellSet per element. On each of its hotkeys
 * in combat, QuickCaster looks up the monster's name, then its vuln element, then that element's
 * SpellSet, and casts the field that matches the hotkey. The /qcupdate command fetches creature
 * vulns from the web service without blocking, writes them into the XML and saves the file. Two
 * fields are shared state: config is null if loading failed, and db is non-null while an update is
 * running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Decal.Adapter;
using Decal.Adapter.Wrappers;
using System.Runtime.InteropServices;
using System.Xml;

namespace QuickCast
{
  /// <summary>
  /// Seven spell ids, one per attack hotkey; an all-zero value means no spells are configured.
  /// </summary>
  struct SpellSet
  {
    public int Vuln;
    public int Bolt;
    public int Arc;
    public int Blast;
    public int Ring;
    public int Wall;
    public int Streak;

    /// <summary>
    /// XOR of all fields, so equal sets hash equally, though swapped values collide (Bolt=1,Arc=2
    /// and Bolt=2,Arc=1 give the same hash).
    /// </summary>
    public override int GetHashCode()
    {
      int hash = this.Vuln;
      hash ^= this.Bolt;
      hash ^= this.Arc;
      hash ^= this.Blast;
      hash ^= this.Ring;
      hash ^= this.Wall;
      hash ^= this.Streak;
      return hash;
    }

    public override bool Equals(object obj)
    {
      // Matches only a boxed SpellSet of exactly this type, then compares field by field.
      if (obj == null || !obj.GetType().Equals(typeof(SpellSet)))
        return false;
      return Equals((SpellSet)obj);
    }

    public bool Equals(SpellSet set)
    {
      return (this.Vuln == set.Vuln && this.Bolt == set.Bolt && this.Arc == set.Arc &&
              this.Blast == set.Blast && this.Ring == set.Ring && this.Wall == set.Wall &&
              this.Streak == set.Streak);
    }

    public static bool operator ==(SpellSet left, SpellSet right)
    {
      return left.Equals(right);
    }

    public static bool operator !=(SpellSet left, SpellSet right)
    {
      return !left.Equals(right);
    }

    /// <summary>
    /// A configured set whose attributes are all missing or unparsable equals Zero, and the hotkey
    /// handler treats it like a missing set.
    /// </summary>
    public static SpellSet Zero = new SpellSet();
  }

  class ConfigHelper
  {
    /// <summary>
    /// {0} receives a quoted literal from XPathLiteral, never the raw name.
    /// </summary>
    private const string XP_VULN = "/config/monsters/monster[@name={0}]";

    private string xmlPath;
    private XmlDocument config;
    private Dictionary<string, SpellSet> spellSets;

    internal ConfigHelper(string path)
    {
      this.config = new XmlDocument();

      // Load throws if the file is missing or malformed; Startup swallows that and leaves config
      // null.
      this.xmlPath = Path.Combine(path, "monsters.xml");
      this.config.Load(this.xmlPath);

      this.spellSets = new Dictionary<string, SpellSet>(7);
      LoadSpellSets();
    }

    /// <summary>
    /// Any unparsable text, for example "abc" or "", becomes 0.
    /// </summary>
    private int ParseInt(string value)
    {
      try { return Int32.Parse(value); }
      catch (Exception) { return 0; }
    }

    private int HandleAttribute(XmlAttribute attr)
    {
      if (attr != null && attr.Specified)
        return ParseInt(attr.Value);
      return 0;
    }

    /// <summary>
    /// XPath 1.0 string literals have no escape, so the value is wrapped in whichever quote it
    /// lacks. If it has both, it is split at double quotes and joined with concat: a"b'c becomes
    /// concat("a",'"',"b'c").
    /// </summary>
    private static string XPathLiteral(string value)
    {
      if (value == null)
        value = "";
      if (value.IndexOf('"') < 0)
        return "\"" + value + "\"";
      if (value.IndexOf('\'') < 0)
        return "'" + value + "'";
      return "concat(\"" + value.Replace("\"", "\",'\"',\"") + "\")";
    }

    private void LoadSpellSets()
    {
      XmlNodeList nodes = this.config.SelectNodes("/config/spells/spell");
      foreach(XmlNode node in nodes)
      {
        // A spell node without an element attribute throws here, which aborts the whole
        // constructor.
        String element = node.Attributes["element"].Value;

        // ignore duplicates
        if (this.spellSets.ContainsKey(element))
          continue;

        SpellSet set;
        set.Vuln = HandleAttribute(node.Attributes["vuln"]);
        set.Bolt = HandleAttribute(node.Attributes["bolt"]);
        set.Arc = HandleAttribute(node.Attributes["arc"]);
        set.Blast = HandleAttribute(node.Attributes["blast"]);
        set.Ring = HandleAttribute(node.Attributes["ring"]);
        set.Wall = HandleAttribute(node.Attributes["wall"]);
        set.Streak = HandleAttribute(node.Attributes["streak"]);

        // Marking a set default also files it under "Unknown", the key GetCritterVuln returns for
        // unlisted monsters. A second default node makes Add throw.
        XmlAttribute attr = node.Attributes["default"];
        if (attr != null && attr.Specified)
          this.spellSets.Add("Unknown", set);

        this.spellSets.Add(element, set);
      }
    }
     
    /// <summary>
    /// Unlisted monsters give "Unknown". A listed monster without a vuln attribute gives "", which
    /// matches no set.
    /// </summary>
    internal string GetCritterVuln(string name)
    {
      String xp = String.Format(XP_VULN, XPathLiteral(name));
      XmlElement elem = this.config.SelectSingleNode(xp) as XmlElement;
      if (elem == null)
        return "Unknown";
      return elem.GetAttribute("vuln");
    }

    /// <summary>
    /// On a miss TryGetValue writes default(SpellSet), which equals Zero.
    /// </summary>
    internal SpellSet GetSpells(string vuln)
    {
      SpellSet set = SpellSet.Zero;
      this.spellSets.TryGetValue(vuln, out set);
      return set;
    }

    /// <summary>
    /// Adds or updates the monster in memory only; SaveChanges must follow. This needs
    /// /config/monsters to exist, or parent is null.
    /// </summary>
    internal void UpdateVulnForCritter(melreno.CreatureInfo ci)
    {
      String xp = String.Format(XP_VULN, XPathLiteral(ci.name));
      XmlElement elem = this.config.SelectSingleNode(xp) as XmlElement;
      if (elem == null)
      {
        elem = this.config.CreateElement("monster");
        elem.SetAttribute("name", ci.name);
        XmlNode parent = this.config.SelectSingleNode("/config/monsters");
        parent.AppendChild(elem);
      }
      elem.SetAttribute("vuln", ci.vuln);
    }

    /// <summary>
    /// Overwrites the same file the constructor loaded.
    /// </summary>
    internal void SaveChanges()
    {
      this.config.Save(this.xmlPath);
    }
  }

  [FriendlyName("QuickCast")]
	[Guid("67426B7F-58A5-4690-9EE3-7678C78FF525")]
  [WireUpBaseEvents]
  public class QuickCaster : Decal.Adapter.PluginBase
  {
    private const string HK_BOLT = "QC_Bolt";
    private const string HK_ARC = "QC_Arc";
    private const string HK_BLAST = "QC_Blast";
    private const string HK_RING = "QC_Ring";
    private const string HK_WALL = "QC_Wall";
    private const string HK_STREAK = "QC_Streak";
    private const string HK_VULN = "QC_Vuln";
    private const string HK_VULNNEXT = "QC_VulnNext";
    private const string HK_SELECTNEXT = "QC_SelectNextVulned";
    private const string HK_YIELD = "QC_Yield";

    private ConfigHelper config;
    private melreno.ValneRelDBCreature db;

    /// <summary>
    /// On failure config stays null; hotkeys are then ignored and /qcupdate reports failure.
    /// </summary>
    protected override void Startup()
    {
      try
      {
        this.config = new ConfigHelper(this.Path);
      }
      // Do our best to silently fail here
      catch (Exception) { }
    }

    /// <summary>
    /// Removes the handler added in onPluginInitComplete.
    /// </summary>
    protected override void Shutdown()
    {
      this.Core.HotkeySystem.Hotkey -= onHotkeyEvent;
    }

    private void WriteText(String fmt, params object[] args)
    {
      String text = String.Format(fmt, args);
      WriteText(text);
    }

    private void WriteText(String fmt, int dest, params object[] args)
    {
      String text = String.Format(fmt, args);
      WriteText(text, dest);
    }

    private void WriteText(String text)
    {
      WriteText(text, 0);
    }

    /// <summary>
    /// All other WriteText overloads end here; the ones without dest pass 0.
    /// </summary>
    private void WriteText(String text, int dest)
    {
      this.Host.Actions.AddChatText(text, 0, dest);
    }

    [BaseEvent("CommandLineText")]
    private void onCommandLineText(object sender, ChatParserInterceptEventArgs e)
    {
      // Needs an exact, case-insensitive match; setting Eat marks the command as handled.
      if (String.Compare(e.Text, "/qcupdate", true) == 0)
      {
        e.Eat = true;
        // db doubles as the "update running" flag until onGetVulnListCompleted clears it.
        if (this.db != null)
        {
          WriteText("Update in progress, please wait");
          return;
        }
        this.db = new melreno.ValneRelDBCreature();
        this.db.GetVulnListCompleted += onGetVulnListCompleted;
        this.db.GetVulnListAsync();
      }
    }

    private void onGetVulnListCompleted(object sender, melreno.GetVulnListCompletedEventArgs e)
    {
      // The error is checked first because e.Result throws when the call failed.
      if (e.Error != null || this.config == null)
      {
        WriteText("Failed to get update");
      }
      else
      {
        foreach (melreno.CreatureInfo ci in e.Result)
          this.config.UpdateVulnForCritter(ci);
        this.config.SaveChanges();
      }
      // Runs on success and failure alike, so a later /qcupdate can start a new request.
      this.db.GetVulnListCompleted -= onGetVulnListCompleted;
      this.db.Dispose();
      this.db = null;
    }

    private void CheckHotKey(String Name, String Desc)
    {
      // Skips names already registered so they are not added twice.
      if (!this.Core.HotkeySystem.Exists(Name))
      {
        this.Core.HotkeySystem.AddHotkey("QuickCast", Name, Desc);
      }
    }

    [BaseEvent("PluginInitComplete")]
    private void onPluginInitComplete(object sender, EventArgs e)
    {
      // QC_VulnNext is not registered here, but onHotkeyEvent still treats it as QC_Vuln.
      this.Core.HotkeySystem.Hotkey += onHotkeyEvent;
      CheckHotKey(HK_BOLT, "Bolt Attack");
      CheckHotKey(HK_ARC, "Arc Attack");
      CheckHotKey(HK_BLAST, "Blast attack");
      CheckHotKey(HK_RING, "Ring attack");
      CheckHotKey(HK_WALL, "Wall attack");
      CheckHotKey(HK_STREAK, "Streak attack");
      CheckHotKey(HK_VULN, "Vuln selected");
      CheckHotKey(HK_YIELD, "Yields the selected monster");
    }

    private void onHotkeyEvent(object sender, HotkeyEventArgs e)
    {
      // Not eaten by default, so hotkeys belonging to other plugins pass through.
      e.Eat = false;

      // Early bail out if they're not in combat, or monsters.xml didn't load
      if (this.Host.Actions.CombatMode == CombatState.Peace || this.config == null)
        return;

      String cmd = e.Title;
      if (cmd == HK_VULNNEXT)
        cmd = HK_VULN;

      String name = "";
      String vuln = "";
      WorldObject target = null;
      int spell = 0;

      // 0 means nothing is selected.
      int curTarget = this.Host.Actions.CurrentSelection;
      try
      {
        // With no selection, a non-monster or a swallowed exception, vuln stays "" and no set
        // matches, so nothing is cast.
        if (curTarget != 0)
        {
          target = this.Core.WorldFilter[curTarget];
          if (target != null && target.ObjectClass == ObjectClass.Monster)
          {
            name = target.Values(StringValueKey.Name, "");
            vuln = this.config.GetCritterVuln(name);
          }
        }
      }
      catch (Exception) { }

      // Leave other plugins' hotkeys to them
      if (Array.IndexOf(new String[] { HK_VULN, HK_BLAST, HK_BOLT, HK_ARC, HK_RING, HK_STREAK, HK_WALL, HK_YIELD }, cmd) < 0)
        return;
      // Our hotkey is eaten even when nothing ends up being cast.
      e.Eat = true;

      SpellSet spellSet = this.config.GetSpells(vuln);
      // A Zero set means the element has no spells, so no cast is made.
      if (spellSet != SpellSet.Zero)
      {
        switch (cmd)
        {
          case HK_VULN: spell = spellSet.Vuln; break;
          case HK_BLAST: spell = spellSet.Blast; break;
          case HK_BOLT: spell = spellSet.Bolt; break;
          case HK_ARC: spell = spellSet.Arc; break;
          case HK_RING: spell = spellSet.Ring; break;
          case HK_STREAK: spell = spellSet.Streak; break;
          case HK_WALL: spell = spellSet.Wall; break;
          // Yield ignores the monster's element and casts the Vuln field of the "yield" set. It is
          // reached only if the monster's own set is non-Zero, and a missing "yield" set gives
          // spell 0.
          case HK_YIELD:
            {
              spellSet = this.config.GetSpells("yield");
              spell = spellSet.Vuln;
            }
            break;
          default:
            return;
        }

        // A missing attribute for this attack sends spell 0 to CastSpell.
        this.Host.Actions.CastSpell(spell, curTarget);
      }
    }
  }
}
