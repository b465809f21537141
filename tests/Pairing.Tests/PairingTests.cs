/*
 * Runs the pairing program's jobs end to end through Desk and checks its panels, its alerts and
 * the device state file it works on. Each test opens a Desk in a using block, so its panels are
 * closed and its state file deleted before the next Desk starts. The program reacts
 * asynchronously, so tests act through Click or Do and then wait with Until or WaitPanel. They
 * change the device by writing keys with Desk.Device. The not-responding case runs the program as
 * its own mono process instead and clicks its alert through xdotool.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using _dorbeTo;
using Xunit;

namespace Pairing.Tests
{
    /// <summary>
    /// One test a job of dorbeTo, started as the settings program starts it, against the receiver
    /// stand-in. Related cases are grouped.
    /// </summary>
    public class PairingTests
    {
        /// <summary>
        /// Device state in Desk's key=value form, with blanks turning into newlines; other tests
        /// append keys to it.
        /// </summary>
        private const string TwoPaired = "slot0=41,1A2B3C4D5E6F slot1=54,2B3C4D5E6F70";

        [Fact]
        public void Tracking_StopsRightAfterItStarted()
        {
            using (var desk = new Desk("c652 en", TwoPaired))
            {
                // StartTracking runs on the UI thread through Get, and StopTracking then runs on a
                // pool thread. If StopTracking hangs, the 5 s wait fails instead of blocking the
                // test.
                var context = desk.Get(() => desk.Overview.StartTracking(desk.Overview.Receiver.ConnectedDevices.First().DevicePath));
                var run = System.Threading.Tasks.Task.Run(() => context.StopTracking());
                Assert.True(run.Wait(5000));
                // lets the overview finish its start before the next desk
                System.Threading.Thread.Sleep(1500);
            }
        }

        [Fact]
        public void Overview_ShowsTheReceiverAndItsPairedDevicesWithTheSlotCount()
        {
            using (var desk = new Desk("c652 en", TwoPaired))
            {
                var overview = desk.Overview;
                Assert.Equal("Universal Receiver", desk.Text(overview, "TitleLbl"));
                // Two filled slots out of five give 2/5.
                Assert.Equal("Currently paired devices (2/5)", desk.Text(overview, "PairedDevicesLbl"));
                // The order of the names is checked as well, not only which devices are listed.
                Assert.Equal("SpaceMouse Wireless, CadMouse Wireless", desk.Get(() => string.Join(", ", overview.Controls.OfType<DevicePanel>().Select(p => DeviceInfo.GetDeviceName(p.DeviceType)))));
                Assert.True(desk.Get(() => Desk.Field<Button>(overview, "PairBtn").Enabled));
                // While slots are free, the alert line stays hidden.
                Assert.False(desk.Get(() => Desk.Field<Panel>(overview, "AlertPnl").Visible));
            }

            // All five slots taken: the alert line shows and adding is disabled.
            using (var desk = new Desk("c652 en", TwoPaired + " slot2=44,3C slot3=59,4D slot4=5A,5E"))
            {
                // Five filled slots give 5/5.
                Assert.Equal("Currently paired devices (5/5)", desk.Text(desk.Overview, "PairedDevicesLbl"));
                Assert.True(desk.Get(() => Desk.Field<Panel>(desk.Overview, "AlertPnl").Visible));
                Assert.False(desk.Get(() => Desk.Field<Button>(desk.Overview, "PairBtn").Enabled));
            }
        }

        [Fact]
        public void AddDevice_OpensTheDeviceSelection()
        {
            using (var desk = new Desk("c652 adddevice en", TwoPaired))
            {
                // With adddevice on the command line the selection opens without PairBtn being
                // clicked, so the test only waits for it.
                var selection = desk.WaitPanel<DeviceSelectionPanel>();
                Assert.Equal("SpaceMouse Pro Wireless, SpaceMouse Wireless, CadMouse", desk.Get(() => string.Join(", ", selection.Controls.OfType<DevicePanel>().Select(p => DeviceInfo.GetDeviceName(p.DeviceType)))));
            }
        }

        [Fact]
        public void PairDevice_InstructsSetsPairingModeAndConfirmsByMovingTheDevice()
        {
            using (var desk = new Desk("c652 en", TwoPaired))
            {
                // Click returns at once, because the selection is a dialog that holds the UI
                // thread; WaitPanel then polls until it is visible.
                desk.Click(desk.Overview, "PairBtn");
                var selection = desk.WaitPanel<DeviceSelectionPanel>();
                // SelectDevice runs through Do, not Get, because it opens the pairing dialog and a
                // synchronous call would not return.
                desk.Do(() => selection.Controls.OfType<DevicePanel>().First(p => p.DeviceType == DeviceType.SMW).SelectDevice());

                var pairing = desk.WaitPanel<PairingPanel>();
                Assert.Contains("Switch your SpaceMouse Wireless off and on again", desk.Get(() => Desk.Field<RichTextBox>(pairing, "InstructionLbl2").Text));
                // The mode is written to the state file after the panel shows, so it is polled
                // rather than read once.
                desk.Until(() => desk.Device("mode") == "1", "round robin pairing mode");

                // Setting switch_on brings up the confirmation panel. Its Continue button stays
                // disabled until move is also set below.
                desk.Device("switch_on", "41");
                var confirmation = desk.WaitPanel<PairingConfirmationPanel>();
                Assert.False(desk.Get(() => Desk.Field<Button>(confirmation, "ContinueBtn").Enabled));
                // Writing move is what enables Continue.
                desk.Device("move", "300");
                desk.Until(() => Desk.Field<Button>(confirmation, "ContinueBtn").Enabled, "confirmation by moving");
                Assert.Contains("Pairing confirmed", desk.Get(() => Desk.Field<RichTextBox>(confirmation, "PressLbl").Text));

                desk.Click(confirmation, "ContinueBtn");
                var confirmed = desk.WaitPanel<PairingConfirmedPanel>();
                Assert.Equal("Your SpaceMouse Wireless is paired and ready to use.", desk.Get(() => Desk.Field<RichTextBox>(confirmed, "PressLbl").Text).Trim());
                desk.Click(confirmed, "ContinueBtn");
                // The label is read only once the overview is visible and enabled again and the
                // confirmed panel is gone. By then the two paired devices plus the new one give
                // 3/5.
                desk.Until(() => desk.Overview.Visible && desk.Overview.Enabled && !confirmed.Visible, "back to the usable overview");
                Assert.Equal("Currently paired devices (3/5)", desk.Text(desk.Overview, "PairedDevicesLbl"));
                // Errors holds any exception from the UI thread or from a Do action, so an empty
                // list means the whole flow ran without one.
                Assert.Empty(desk.Errors);
            }
        }
    
        /// <summary>
        /// Waits for the selection to be visible and picks the first tile of the given type. The
        /// pick goes through Do because it opens a dialog.
        /// </summary>
        private static void Select(Desk desk, DeviceType type)
        {
            var selection = desk.WaitPanel<DeviceSelectionPanel>();
            desk.Do(() => selection.Controls.OfType<DevicePanel>().First(p => p.DeviceType == type).SelectDevice());
        }

        [Fact]
        public void PairDevice_TimesOutToTheFailurePanelAndRetries()
        {
            using (var desk = new Desk("c652 adddevice en", TwoPaired))
            {
                Select(desk, DeviceType.SMPW);
                var pairing = desk.WaitPanel<PairingPanel>();
                desk.Until(() => desk.Device("mode") == "1", "pairing mode");
                // No device shows up: the 55 s of detection run out.
                desk.Do(() => Desk.Field<Timer>(pairing, "timer").Tag = 110);
                var failed = desk.WaitPanel<PairingFailedPanel>();
                // Once detection has failed, the pairing mode in the state file is back to 0.
                Assert.Equal("0", desk.Device("mode"));
                Assert.Contains("dravaNo support", desk.Text(failed, "InstructionLbl"));

                desk.Click(failed, "RetryBtn");
                // Retry must show the same PairingPanel instance again, because the check uses the
                // reference taken before the failure.
                desk.Until(() => pairing.Visible && !failed.Visible, "the pairing panel again");
                desk.Until(() => desk.Device("mode") == "1", "pairing mode again");
                Assert.Empty(desk.Errors);
            }
        }

        [Fact]
        public void KeypadPairing_ShowsThePinAndFailsOnAWrongOne()
        {
            using (var desk = new Desk("c668 adddevice en", "pid=C668 slot0=54,2B3C4D5E6F70"))
            {
                Select(desk, DeviceType.NP);
                var pairing = desk.WaitPanel<PairingPanel>();
                desk.Until(() => desk.Device("mode") == "6", "keypad pairing mode");
                var pin = desk.Device("pin");
                // The PIN written to the state file must be six digits, and the panel must show
                // that same value.
                Assert.Matches("^[0-9]{6}$", pin);
                Assert.Equal(pin, desk.Text(pairing, "PinLabel"));

                // Writes a PIN that surely differs from the real one: 000000, or 111111 when the
                // real PIN is 000000.
                desk.Device("pin_typed", pin == "000000" ? "111111" : "000000");
                // Desk answers the alert itself and records its text, so the test only waits for
                // the count.
                desk.Until(() => desk.Alerts.Count == 1, "the PIN error");
                Assert.Equal("The PIN was not entered correctly. Please start the pairing again.", desk.Alerts[0]);
                // After the wrong PIN the pairing panel closes and the mode returns to 0.
                desk.Until(() => !pairing.Visible && desk.Device("mode") == "0", "back from pairing");

                Select(desk, DeviceType.NP);
                pairing = desk.WaitPanel<PairingPanel>();
                desk.Until(() => desk.Device("mode") == "6", "keypad pairing mode again");
                // With the right PIN the confirmed panel follows directly, with no move step as in
                // the wireless flow.
                desk.Device("pin_typed", desk.Device("pin"));
                var confirmed = desk.WaitPanel<PairingConfirmedPanel>();
                Assert.Contains("Numpad is paired", desk.Get(() => Desk.Field<RichTextBox>(confirmed, "PressLbl").Text));
                // The new pairing shows up under slot5 in the state file.
                Assert.StartsWith("434B", desk.Device("slot5"));
            }
        }

        [Fact]
        public void RemovePairing_FreesTheSlotAndShowsTheReceiverAgain()
        {
            using (var desk = new Desk("c652 en", TwoPaired))
            {
                // The last tile is the device in slot1, whose slot is checked below.
                var tile = desk.Get(() => desk.Overview.Controls.OfType<DevicePanel>().Last());
                desk.Do(() =>
                {
                    // The private MouseEnter handler runs before DeleteBtn is clicked, in the
                    // order a pointer entering the tile would give.
                    tile.GetType().GetMethod("DevicePanel_MouseEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tile, new object[] { tile, System.EventArgs.Empty });
                    tile.DeleteBtn.PerformClick();
                });
                // In the state file a freed slot reads "0,".
                desk.Until(() => desk.Device("slot1") == "0,", "slot 1 freed");
                // The rebuilt overview has one tile, and PairBtn is enabled again.
                desk.Until(() => desk.Overview.Controls.OfType<DevicePanel>().Count() == 1 && Desk.Field<Button>(desk.Overview, "PairBtn").Enabled, "the overview rebuilt");
                Assert.Equal("Currently paired devices (1/5)", desk.Text(desk.Overview, "PairedDevicesLbl"));
                // A removal raises no alert; Desk would have recorded one if it had.
                Assert.Empty(desk.Alerts);
            }
        }

        [Fact]
        public void ReceiverAlerts_Removed_TooMany_NotResponding()
        {
            using (var desk = new Desk("c652 en", TwoPaired))
            {
                // The receiver is marked absent while the overview is running.
                desk.Device("present", "0");
                desk.Until(() => desk.Overview.IsDisposed || !desk.Overview.Visible, "the overview to close");
                // Exactly one alert, the unplug message, is raised before the overview closes.
                Assert.Equal(new[] { "The Universal Receiver was unplugged. dravaNo Pairing closes." }, desk.Alerts);
            }
            // present=2 is in the state from the start, so the alert comes while the overview
            // opens.
            using (var desk = new Desk("c652 en", "present=2 " + TwoPaired))
            {
                desk.Until(() => desk.Alerts.Count == 1 && !desk.Overview.Visible, "the alert to close all");
                Assert.StartsWith("More than one receiver is plugged in.", desk.Alerts[0]);
            }
            // Started as the settings program starts it, which waits for it to end: Close on the
            // alert closes every panel and ends the program.
            string state = System.IO.Path.GetTempFileName();
            // This run is outside Desk, so the state file is written here, in the same
            // line-per-key form Desk uses.
            System.IO.File.WriteAllText(state, "responding=0\n" + TwoPaired.Replace(' ', '\n') + "\n");
            // The Home Directory value is put directly in front of dorbeTo.exe, so it has to end
            // with a path separator.
            string home = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Home Directory", "").ToString();
            // The command line is passed as one quoted argument, the same string the other tests
            // give Desk.
            var start = new ProcessStartInfo("mono", $"\"{home}dorbeTo.exe\" \"c652 en\"") { UseShellExecute = false };
            start.EnvironmentVariables["RECEIVER_STATE"] = state;
            using (var dorbeTo = Process.Start(start))
            {
                try
                {
                    // Waits for a visible window whose name is the alert's message text.
                    Assert.NotEmpty(Xdotool("The receiver does not respond. Please unplug it and plug it in again."));
                    // Of the windows named Close, the one with the highest id is clicked at 5,5
                    // inside it.
                    Process.Start("xdotool", $"mousemove --window {Xdotool("Close").Max()} 5 5 click 1").WaitForExit();
                    // Close must end the whole process within 15 s.
                    Assert.True(dorbeTo.WaitForExit(15000));
                }
                finally
                {
                    // The process is killed if it is still running, so a failed assertion does not
                    // leave it behind.
                    if (!dorbeTo.HasExited) dorbeTo.Kill();
                    System.IO.File.Delete(state);
                }
            }
        }

        /// <summary>
        /// The visible X windows of that name (Mono names each control's window after its text).
        /// </summary>
        private static long[] Xdotool(string name)
        {
            // Tries up to 60 times, 250 ms apart (about 15 s). The sleep runs only after a try
            // that found nothing.
            for (int i = 0; i < 60; i++, System.Threading.Thread.Sleep(250))
            {
                // The name is anchored with ^ and $, so the whole name must match as a pattern; a
                // '.' in the message text matches any character.
                var search = Process.Start(new ProcessStartInfo("xdotool", $"search --onlyvisible --name \"^{name}$\"") { UseShellExecute = false, RedirectStandardOutput = true });
                // xdotool prints one window id per line; empty lines are dropped before each id is
                // parsed.
                long[] found = search.StandardOutput.ReadToEnd().Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();
                search.WaitForExit();
                if (found.Length > 0) return found;
            }
            // When nothing shows up, the empty array makes the caller's check fail.
            return new long[0];
        }

        [Fact]
        public void FirmwareUpdate_RunsBeforePairingAMouseOnAnOldReceiver()
        {
            // A failing update reports how far it came and goes back to the selection.
            using (var desk = new Desk("c652 adddevice en", "fw=0103 update_fails=1 " + TwoPaired))
            {
                // Selecting a CM with fw=0103 leads to the update panel before any pairing starts.
                Select(desk, DeviceType.CM);
                desk.Click(desk.WaitPanel<DeviceUpdatePanel>(), "UpdateBtn");
                // The failure alert is answered automatically, and the selection must be visible
                // again.
                desk.Until(() => desk.Alerts.Count == 1 && desk.Panel<DeviceSelectionPanel>() != null, "the failure");
                Assert.Equal("The firmware update stopped at 50%. Please unplug the receiver, plug it in again and retry.", desk.Alerts[0]);
                // After a failed update the firmware in the state file is unchanged.
                Assert.Equal("0103", desk.Device("fw"));
            }

            // A working one flashes the receiver, waits for it to come back and goes on to pairing.
            using (var desk = new Desk("c652 adddevice en", "fw=0103 " + TwoPaired))
            {
                Select(desk, DeviceType.CM);
                var update = desk.WaitPanel<DeviceUpdatePanel>();
                // fw=0103 in the state file is shown as firmware 1.03.
                Assert.Contains("firmware 1.03 of your Universal Receiver", desk.Text(update, "MessageLbl"));
                desk.Click(update, "UpdateBtn");
                var pairing = desk.WaitPanel<PairingPanel>();
                Assert.Equal("0105", desk.Device("fw"));
                // After the update the receiver object reports the new firmware 0105 as 1.05.
                Assert.Equal("1.05", desk.Get(() => desk.Overview.Receiver.VersionNumber));
                // Pairing mode 2 is what the overall flow reaches for this mouse after the update.
                desk.Until(() => desk.Device("mode") == "2", "mouse pairing mode");
            }
        }

        [Fact]
        public void CableConnectedDevice_IsNotPairedWhileOnItsCable()
        {
            // The cable key puts the device on its cable. Selecting that device must raise the
            // alert instead of opening the pairing panel or setting mode 1.
            using (var desk = new Desk("c652 adddevice en", "cable=C62E " + TwoPaired))
            {
                Select(desk, DeviceType.SMW);
                desk.Until(() => desk.Alerts.Count == 1, "the cable alert");
                Assert.Equal("Your SpaceMouse Wireless is connected by cable. Please unplug the cable before pairing it.", desk.Alerts[0]);
                Assert.Null(desk.Panel<PairingPanel>());
                Assert.NotEqual("1", desk.Device("mode"));
            }
        }
    }
}
