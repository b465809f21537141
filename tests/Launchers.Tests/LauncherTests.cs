/*
 * Checks that each launcher program starts its player with the expected arguments. It calls the
 * launcher's entry point in-process, with the stubs/bin commands first on PATH recording what they
 * were given.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

public class LauncherTests
{
    // Runs the launcher's own entry point with stubs/bin on PATH, where the player stand-ins record their arguments.
    static string Launch(string launcher)
    {
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
        string log = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("STUB_LOG", log);
        Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs/bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
        // Loaded by its short name and given an empty argument array.
        Assembly.Load(launcher).EntryPoint.Invoke(null, new object[] { new string[0] });
        // The player runs as a separate process, so this waits up to five seconds for the log to
        // get content.
        for (int i = 0; i < 50 && new FileInfo(log).Length == 0; i++) Thread.Sleep(100);
        return File.ReadAllText(log).Trim();
    }

    [Fact]
    public void RunViewerStartsTheViewerPlayer()
    {
        Assert.Equal("obviRoViewer -popupwindow -nolog", Launch("RunViewer"));
    }

    [Fact]
    public void RunAssemblyStartsTheAssemblyPlayer()
    {
        Assert.Equal("obviRoAssembly -popupwindow -nolog", Launch("RunAssembly"));
    }
}
