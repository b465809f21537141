/*
 * Checks the firmware updater's command-line parsing, string table and panel view models against a
 * device library that reads its state from a file. Plug writes that file and sets RECEIVER_STATE
 * to it, so it must run before a ConnectedDevices is built. ConnectedDevices reads the plugged
 * receivers, and each panel view model takes everything from that collection and a product ID.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenviZo;
using ZenviZo.Models;
using ZenviZo.ViewModels;

public class FirmwareUpdaterTests
{
    // The libdfu stand-in reads the plugged receivers from this file (see stubs/libdfu/devstate.h).
    static void Plug(string state)
    {
        // Spaces become lines, so "present=1 pid=C654" is written as two lines plus a final
        // newline. Every call overwrites the same path.
        string path = Path.Combine(Path.GetTempPath(), "dfu-tests.state");
        File.WriteAllText(path, state.Replace(' ', '\n') + "\n");
        Environment.SetEnvironmentVariable("RECEIVER_STATE", path);
    }

    [Fact]
    public void CommandLineOfTheSettingsProgramIsRead()
    {
        // The pid is read as bare hex, and the culture name is brought to its canonical case, so
        // "EN-us" becomes "en-US".
        var args = new CmdLineArgs(new[] { "-pid", "c654", "-culture", "EN-us", "-force_pair" });
        Assert.Equal(ProductID.CMPW, args.ProductID);
        Assert.Equal("en-US", args.CultureName);
        Assert.True(args.ForcePair);
    }

    [Fact]
    public void BadArgumentIsSkippedAndTheRestStillRead()
    {
        // An unparsable pid leaves the default 0 and an unknown culture leaves null, yet parsing
        // carries on to -force_pair.
        var args = new CmdLineArgs(new[] { "-pid", "zz", "-culture", "xx-XX", "-force_pair" });
        Assert.Equal((ProductID)0, args.ProductID);
        Assert.Null(args.CultureName);
        Assert.True(args.ForcePair);
        // Startup rejects a product it has no name for (exit code ErrorUnsupportedDevice).
        Assert.Throws<NotSupportedException>(() => ProductIDHelper.GetProductNameFromPID(args.ProductID));
    }

    [Fact]
    public void EveryStringTheCodeAsksForIsInTheEnglishTable()
    {
        // Five levels above the test output is the repository root, whose sources are scanned.
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
        // Keys come from GetString("…") calls in code and Strings markup in XAML; group 1 or group
        // 2 holds the key, depending on which alternative matched.
        var keys = Directory.GetFiles(Path.Combine(root, "013_ZenviZo/src"), "*.*", SearchOption.AllDirectories)
            .Where(f => f.EndsWith(".cs") || f.EndsWith(".xaml"))
            .SelectMany(f => System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(f), @"GetString\(""(\w+)""|briteza:Strings (\w+_\w+)\}").Cast<System.Text.RegularExpressions.Match>())
            .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)
            .Concat(new[] { "MainWindow_Title", "MainWindow_TitleUpdate", "Panel_Title_UpdateAvailable", "ReadyPanel_UpdateAvailable",
                            "ProgressPanel_UpdateInProgress", "DonePanel_Title_Success", "DonePanel_Title_UpToDate", "DonePanel_Title_Failure" });
        // GetString returning null means the key is missing from the English table.
        Assert.All(keys, k => Assert.NotNull(StringsExtension.GetString(k)));
        // A culture without its own table falls back to one of the same language, else stays unsupported.
        Assert.True(StringsExtension.IsCultureSupported("en-GB"));
        Assert.False(StringsExtension.IsCultureSupported("de-DE"));
    }

    [Fact]
    public void ReadyPanelShowsTheConnectedDevice()
    {
        // One receiver with firmware 0103 installed and 0105 available; the panel shows each as
        // major.minor, so 0103 becomes 1.03.
        Plug("present=1 pid=C654 fw=0103 fw_update=0105");
        var model = new ConnectedDevices(ProductID.CMPW);
        var ready = new ReadyPanelViewModel(model, ProductID.CMPW);

        // ConnectedDevices is itself the collection of plugged devices of the product.
        Assert.Single(model);
        Assert.Equal("1.03", ready.DeviceInstalledFirmware);
        Assert.Equal("1.05", ready.DeviceNewFirmware);
        Assert.True(ready.IsFirmwareDifferent);
        Assert.Equal("RC2F1E3D4C", ready.DeviceSerialNumber);
        Assert.Equal("Do not disconnect your CadMouse Pro Wireless during the update.", ready.AlertText);
        Assert.Equal("/Resources/C654_Head.png", ready.DeviceImageResources.Single());
    }

    [Fact]
    public void TwoDevicesShowNoSingleDevice()
    {
        // With two receivers no single device is chosen, so there is no serial and no firmware
        // difference is reported.
        Plug("present=2 pid=C654");
        var model = new ConnectedDevices(ProductID.CMPW);
        var ready = new ReadyPanelViewModel(model, ProductID.CMPW);

        Assert.Equal(2, model.Count);
        Assert.Null(ready.DeviceSerialNumber);
        Assert.False(ready.IsFirmwareDifferent);
    }

    [Fact]
    public void ForcePairAsksForThePairedReceiver()
    {
        Plug("present=1 pid=C652");
        // With ForcePair set and only a C652 receiver plugged, nothing is listed and the state
        // becomes UR. The alert and images then ask for both devices.
        var model = new ConnectedDevices(ProductID.CMPW) { ForcePair = true };
        var ready = new ReadyPanelViewModel(model, ProductID.CMPW);

        Assert.Empty(model);
        Assert.Equal(ForcePairState.UR, model.ForcePairState);
        Assert.Equal("Please connect your CadMouse Pro Wireless." + Environment.NewLine + "Also connect the Universal Receiver it is paired with.", ready.AlertText);
        Assert.Equal(new[] { "/Resources/Connect_Device_CMPW.png", "/Resources/PlusSymbol_150x26.png", "/Resources/Connect_Device_UR.png" }, ready.DeviceImageResources);
    }

    [Fact]
    public void DonePanelShowsTheResultAndTheSupportLink()
    {
        Plug("present=1 pid=C654 fw=0105");
        var model = new ConnectedDevices(ProductID.CMPW);

        // The exit code chooses the header and message. Success quotes the firmware read from the
        // plugged device, 0105 shown as 1.05.
        var done = new DonePanelViewModel(model, ProductID.CMPW, ExitCode.Success);
        Assert.Equal("Update complete", done.HeaderText);
        Assert.Equal("Your CadMouse Pro Wireless now runs firmware version 1.05.", done.Message);

        var failed = new DonePanelViewModel(model, ProductID.CMPW, ExitCode.ErrorUpdateFailure);
        Assert.Equal("Update failed", failed.HeaderText);
        // The failure message embeds Hyperlink markup, and the link's campaign tag carries the
        // product ID.
        Assert.StartsWith("Your CadMouse Pro Wireless could not be updated. Reconnect your CadMouse Pro Wireless and try again, or contact <Hyperlink", failed.Message);
        Assert.Contains("utm_campaign=FwUpdateFailed_C654\">support</Hyperlink>", failed.Message);
    }
}
