using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace QuickCast.Tests
{
  public class UpdateTests
  {
    // The creature web service's stand-in (stubs/CreatureDb), on loopback while a test runs.
    class Service : IDisposable
    {
      internal const string Url = "http://127.0.0.1:8423/services/db/creature/service.php";
      private Process process;

      internal Service()
      {
        this.process = Host.Mono(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CreatureDb.exe"));
        // Reading the first line blocks until the listener has started, so no request is sent too
        // early.
        Assert.StartsWith("Listening on ", this.process.StandardOutput.ReadLine());
      }

      public void Dispose()
      {
        this.process.Kill();
        this.process.WaitForExit();
      }
    }

    [Fact]
    public void QcupdateSavesTheListAndTheHotkeysCastByIt()
    {
      using (new Service())
      {
        Host host = new Host();
        host.Type("combat magic", "monster Olthoi Soldier", "/qcupdate");
        // The update runs asynchronously, so the test polls the saved file for a record the
        // service supplies.
        Host.WaitFor(() => host.MonstersXml.Contains("<monster name=\"Banderling Guard\" vuln=\"Lightning\" />"));
        string saved = host.MonstersXml;
        host.Type("press QC_Vuln");
        var output = host.End();
        Assert.Contains("<monster name=\"Olthoi Soldier\" vuln=\"Acid\" />", saved);
        // After the update, QC_Vuln casts 2162 on object 1, the Olthoi Soldier typed before
        // /qcupdate.
        Assert.Contains("CastSpell 2162 on 1", output);
        // No chat line and no unknown command: a successful update is expected to say nothing.
        Assert.DoesNotContain(output, line => line.StartsWith("Unknown command") || line.StartsWith("Chat"));

        // monsters.xml malformed at startup: hotkeys do nothing, and the update fails and can be tried again
        host = new Host("<config>");
        host.Type("combat magic", "monster Olthoi Soldier", "press QC_Bolt", "/qcupdate");
        Host.WaitFor(() => host.Count("Chat: Failed to get update") == 1);
        host.Type("/qcupdate");
        Host.WaitFor(() => host.Count("Chat: Failed to get update") == 2);
        // The first press is not eaten, and both attempts report failure once each.
        Assert.Equal(new[] { "Hotkey not eaten: QC_Bolt", "Chat: Failed to get update", "Chat: Failed to get update" },
          host.End().Where(line => !line.StartsWith("Hotkey added")));
      }
    }

    [Fact]
    public void QcupdateSaysWhenBusyOrFailedAndTriesAgain()
    {
      Host host = new Host();
      // No service is running; the second /qcupdate arrives while the first is still under way and
      // is expected to get the busy message.
      host.Type("/qcupdate", "/qcupdate");
      Host.WaitFor(() => host.Count("Chat: Failed to get update") == 1);
      host.Type("/qcupdate");
      Host.WaitFor(() => host.Count("Chat: Failed to get update") == 2);
      // A longer word beginning with qcupdate is expected not to be eaten by the plug-in.
      host.Type("/qcupdatenow");
      var output = host.End();
      Assert.Equal(new[] { "Chat: Update in progress, please wait", "Chat: Failed to get update",
        "Chat: Failed to get update", "Unknown command: /qcupdatenow" },
        output.Where(line => line.StartsWith("Chat") || line.StartsWith("Unknown")));
    }

    [Fact]
    public void AddVulnIsInTheNextGetVulnList()
    {
      using (new Service())
      using (melreno.ValneRelDBCreature db = new melreno.ValneRelDBCreature())
      {
        db.Url = Service.Url;
        db.AddVuln("Mite Scion", "Fire");
        // The added record is expected after the three the service already holds.
        Assert.Equal(new[] { "Olthoi Soldier=Acid", "Banderling Guard=Lightning", "Tusker Guard=Cold", "Mite Scion=Fire" },
                     db.GetVulnList().Select(ci => ci.name + "=" + ci.vuln));
      }
    }
  }
}
