using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuickCast.Tests
{
  // QuickCast as the Decal stand-in loads and starts it, from a folder of its own that holds
  // QuickCast.dll and monsters.xml (the one it ships, unless a test gives its own).
  class Host
  {
    /// <summary>
    /// The test output folder, from which QuickCast.dll, the shipped monsters.xml and
    /// Decal.Adapter.exe are taken.
    /// </summary>
    private static readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
    private Process process;
    private List<string> output = new List<string>();

    private string folder;

    internal Host(string monstersXml = null)
    {
      this.folder = Path.Combine(Path.GetTempPath(), "quickcast-" + Guid.NewGuid());
      Directory.CreateDirectory(this.folder);
      File.Copy(Path.Combine(bin, "QuickCast.dll"), Path.Combine(this.folder, "QuickCast.dll"));
      // A null monstersXml copies the shipped file unchanged.
      File.WriteAllText(Path.Combine(this.folder, "monsters.xml"),
                        monstersXml ?? File.ReadAllText(Path.Combine(bin, "monsters.xml")));
      this.process = Mono(Path.Combine(bin, "Decal.Adapter.exe"), Path.Combine(this.folder, "QuickCast.dll"));
      // A null Data marks the end of the stream and is not stored.
      this.process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (this.output) this.output.Add(e.Data); };
      this.process.BeginOutputReadLine();
    }

    internal static Process Mono(params string[] args)
    {
      // Each argument is wrapped in quote marks, so Mono("a b.exe", "c") passes "a b.exe" "c" and
      // a path with spaces stays one argument.
      ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + string.Join("\" \"", args) + "\"");
      start.UseShellExecute = false;
      start.RedirectStandardInput = true;
      start.RedirectStandardOutput = true;
      return Process.Start(start);
    }

    internal static List<string> Run(string monstersXml, params string[] lines)
    {
      Host host = new Host(monstersXml);
      host.Type(lines);
      return host.End();
    }

    internal string MonstersXml
    {
      get { return File.ReadAllText(Path.Combine(this.folder, "monsters.xml")); }
    }

    internal void Type(params string[] lines)
    {
      foreach (string line in lines)
        this.process.StandardInput.WriteLine(line);
      // Flushing sends the lines now, so a WaitFor after Type sees them handled and does not wait
      // on a full buffer.
      this.process.StandardInput.Flush();
    }

    internal int Count(string line)
    {
      // Only whole lines that match exactly are counted.
      lock (this.output) return this.output.FindAll(l => l == line).Count;
    }

    internal static void WaitFor(Func<bool> done)
    {
      // Polls up to 300 times, 100 ms apart, about 30 seconds, then asserts so that a timeout
      // fails the test.
      for (int i = 0; i < 300 && !done(); i++)
        Thread.Sleep(100);
      Assert.True(done());
    }

    internal List<string> End()
    {
      this.process.StandardInput.Close();
      Assert.True(this.process.WaitForExit(30000));
      this.process.WaitForExit(); // until the output read asynchronously is all in
      Directory.Delete(this.folder, true);
      // The list itself is returned; the process has exited, so no more lines are added.
      return this.output;
    }
  }
}
