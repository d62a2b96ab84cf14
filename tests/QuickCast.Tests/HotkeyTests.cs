using Xunit;

namespace QuickCast.Tests
{
  public class HotkeyTests
  {
    /// <summary>
    /// Two Cold rows of spells, so a test can check that the first row (vuln 1, bolt 2) is used;
    /// one name holds an apostrophe written as &amp;apos; inside a single-quoted attribute.
    /// </summary>
    private const string Config =
      "<config><spells>" +
      "<spell element='Cold' vuln='1' bolt='2' />" +
      "<spell element='Cold' vuln='3' bolt='4' />" +
      "</spells><monsters>" +
      "<monster name='Frost Beast' vuln='Cold' />" +
      "<monster name='Tusker \"Queen&apos;s\" Guard' vuln='Cold' />" +
      "<monster name='Big \"Bad\" Wolf' vuln='Cold' />" +
      "</monsters></config>";

    [Fact]
    public void StartupReadsMonstersXmlFromThePluginFolder()
    {
      // Frost Beast is Cold in Config, so QC_Bolt casts that row's bolt, 2, on object 1.
      Assert.Contains("CastSpell 2 on 1",
        Host.Run(Config, "combat magic", "monster Frost Beast", "press QC_Bolt"));
    }

    [Fact]
    public void PluginInitCompleteAddsTheHotkeys()
    {
      // With no lines typed, the output holds only what startup and shutdown print.
      var output = Host.Run(null);
      foreach (string name in new[] { "QC_Bolt", "QC_Arc", "QC_Blast", "QC_Ring", "QC_Wall", "QC_Streak", "QC_Vuln", "QC_Yield" })
        Assert.Contains(output, line => line.StartsWith("Hotkey added: " + name + " (QuickCast, "));
    }

    [Fact]
    public void HotkeysCastTheSpellOfTheSelectedMonstersElement()
    {
      var output = Host.Run(null, "combat magic", "monster Drudge Slinker", "press QC_Bolt", "press QC_Vuln",
        "monster Olthoi Soldier", "press QC_Bolt", "press QC_Arc", "press QC_Blast", "press QC_Ring",
        "press QC_Wall", "press QC_Streak", "press QC_Vuln", "press QC_VulnNext", "press QC_Yield",
        "monster Nobody Known", "press QC_Bolt");
      // Casts are expected in press order: two on object 1, nine on object 2 (one for each press
      // from QC_Bolt to QC_Yield) and one on object 3.
      Assert.Equal(new[] { "CastSpell 2140 on 1", "CastSpell 2172 on 1",
        "CastSpell 2128 on 2", "CastSpell 2745 on 2", "CastSpell 2732 on 2", "CastSpell 1785 on 2",
        "CastSpell 1841 on 2", "CastSpell 2129 on 2", "CastSpell 2170 on 2", "CastSpell 2170 on 2",
        "CastSpell 2074 on 2", "CastSpell 2128 on 3" }, output.FindAll(line => line.StartsWith("CastSpell")));
    }

    [Fact]
    public void NothingIsCastInPeaceOrWithoutAMonsterSelectedOrForOtherPluginsHotkeys()
    {
      var output = Host.Run(null, "press QC_Bolt", "combat magic", "press QC_Bolt", "object Olthoi Soldier",
        "press QC_Bolt", "monster Olthoi Soldier", "press Other_Hotkey", "combat peace", "press QC_Bolt");
      // A press that is eaten prints nothing, so the absent lines for the second and third QC_Bolt
      // mean both were eaten yet cast nothing, with no selection and with a non-monster selected.
      Assert.Equal(new[] { "Hotkey not eaten: QC_Bolt", "Hotkey not eaten: Other_Hotkey", "Hotkey not eaten: QC_Bolt" },
                   output.FindAll(line => line.StartsWith("Hotkey not eaten") || line.StartsWith("CastSpell")));
    }

    [Fact]
    public void ShutdownUnhooksTheHotkeys()
    {
      Assert.DoesNotContain("Hotkey event still hooked after Shutdown", Host.Run(null));
    }

    [Fact]
    public void MonsterNamesWithQuoteMarksAndTheFirstOfTwinSpellRows()
    {
      var output = Host.Run(Config, "combat magic", "monster Tusker \"Queen's\" Guard", "press QC_Vuln",
        "monster Big \"Bad\" Wolf", "press QC_Vuln");
      // Both monsters are Cold, and each gets vuln 1 from the first of the twin rows.
      Assert.Equal(new[] { "CastSpell 1 on 1", "CastSpell 1 on 2" }, output.FindAll(line => line.StartsWith("CastSpell")));
    }
  }
}
