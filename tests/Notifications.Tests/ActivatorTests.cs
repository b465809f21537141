/*
 * Runs the notification activator on query strings shaped like a toast button's arguments and
 * checks what it leaves behind. A filterToasts action must add the toast's tag to the saved
 * FilterToasts setting. A FirmwareUpgrade action must start the given executable with its
 * arguments, in its working folder. The constructor runs Log.Init before each test, as the program
 * does at startup.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.QueryStringDotNET;
using NotificationServer_Local;
using NotificationServer_Local.Properties;
using Xunit;

public class ActivatorTests
{
    // The program's start step before its first log line (App.OnStartup).
    public ActivatorTests() { Log.Init(); }

    [Fact]
    public void TurningOffAToastTypeKeepsItsGuidInTheSavedFilter()
    {
        string guid = Guid.NewGuid().ToString();
        // A fresh GUID as the tag means the assertion cannot pass because of a tag saved by an
        // earlier run.
        var qs = new QueryString { { "action", "filterToasts" }, { "tag", guid }, { "group", "News" } };

        MyNotificationActivator.Activate(qs.ToString());

        // Reload rereads the persisted settings, so the check sees what Activate saved rather than
        // values held in memory.
        Settings.Default.Reload();
        Assert.True(Settings.Default.FilterToasts.Contains(guid));
        // Reset drops the added tag so it does not carry over into later runs.
        Settings.Default.Reset();
    }

    [Fact]
    public void FirmwareUpgradeButtonStartsTheUpdaterWithItsArgumentsInItsFolder()
    {
        // The blank in the folder name checks that paths with spaces survive being passed through
        // the query string.
        string dir = Path.Combine(Path.GetTempPath(), "fw dir " + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        string exe = Path.Combine(dir, "updater.sh");
        string log = Path.Combine(dir, "log");
        File.WriteAllText(exe, "#!/bin/sh\necho \"$(pwd) $*\" > '" + log + "'\n");
        System.Diagnostics.Process.Start("chmod", "+x '" + exe + "'").WaitForExit();
        // The same pairs ActionArgString puts on a FirmwareUpgrade button.
        var qs = new QueryString
        {
            { "action", "FirmwareUpgrade" }, { "tag", "49B69F8F" }, { "group", "FW" }, { "productID", "c62e" },
            { "workingDir", dir }, { "exe", exe }, { "args", "-pid c62e -culture en-US&x=1" }, { "locale", "en-US" }
        };

        MyNotificationActivator.Activate(qs.ToString());

        // The updater is started without waiting, so this polls for the log for up to about 5 s
        // (50 × 100 ms).
        for (int i = 0; i < 50 && !File.Exists(log); i++) Thread.Sleep(100);
        // The args value contains '&' and '=' and must still arrive as one string, and pwd must
        // show that the process ran in dir.
        Assert.Equal(dir + " -pid c62e -culture en-US&x=1", File.ReadAllText(log).Trim());
    }
}
