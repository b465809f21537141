using System.Linq;
using System.Windows.Forms;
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
        private const string TwoPaired = "slot0=41,1A2B3C4D5E6F slot1=54,2B3C4D5E6F70";

        [Fact]
        public void Overview_ShowsTheReceiverAndItsPairedDevicesWithTheSlotCount()
        {
            using (var desk = new Desk("c652 en", TwoPaired))
            {
                var overview = desk.Overview;
                Assert.Equal("Universal Receiver", desk.Text(overview, "TitleLbl"));
                Assert.Equal("Currently paired devices (2/5)", desk.Text(overview, "PairedDevicesLbl"));
                Assert.Equal("SpaceMouse Wireless, CadMouse Wireless", desk.Get(() => string.Join(", ", overview.Controls.OfType<DevicePanel>().Select(p => DeviceInfo.GetDeviceName(p.DeviceType)))));
                Assert.True(desk.Get(() => Desk.Field<Button>(overview, "PairBtn").Enabled));
                Assert.False(desk.Get(() => Desk.Field<Panel>(overview, "AlertPnl").Visible));
            }

            // All five slots taken: the alert line shows and adding is disabled.
            using (var desk = new Desk("c652 en", TwoPaired + " slot2=44,3C slot3=59,4D slot4=5A,5E"))
            {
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
                var selection = desk.WaitPanel<DeviceSelectionPanel>();
                Assert.Equal("SpaceMouse Pro Wireless, SpaceMouse Wireless, CadMouse", desk.Get(() => string.Join(", ", selection.Controls.OfType<DevicePanel>().Select(p => DeviceInfo.GetDeviceName(p.DeviceType)))));
            }
        }

        [Fact]
        public void PairDevice_InstructsSetsPairingModeAndConfirmsByMovingTheDevice()
        {
            using (var desk = new Desk("c652 en", TwoPaired))
            {
                desk.Click(desk.Overview, "PairBtn");
                var selection = desk.WaitPanel<DeviceSelectionPanel>();
                desk.Do(() => selection.Controls.OfType<DevicePanel>().First(p => p.DeviceType == DeviceType.SMW).SelectDevice());

                var pairing = desk.WaitPanel<PairingPanel>();
                Assert.Contains("Switch your SpaceMouse Wireless off and on again", desk.Get(() => Desk.Field<RichTextBox>(pairing, "InstructionLbl2").Text));
                desk.Until(() => desk.Device("mode") == "1", "round robin pairing mode");

                desk.Device("switch_on", "41");
                var confirmation = desk.WaitPanel<PairingConfirmationPanel>();
                Assert.False(desk.Get(() => Desk.Field<Button>(confirmation, "ContinueBtn").Enabled));
                desk.Device("move", "300");
                desk.Until(() => Desk.Field<Button>(confirmation, "ContinueBtn").Enabled, "confirmation by moving");
                Assert.Contains("Pairing confirmed", desk.Get(() => Desk.Field<RichTextBox>(confirmation, "PressLbl").Text));

                desk.Click(confirmation, "ContinueBtn");
                var confirmed = desk.WaitPanel<PairingConfirmedPanel>();
                Assert.Equal("Your SpaceMouse Wireless is paired and ready to use.", desk.Get(() => Desk.Field<RichTextBox>(confirmed, "PressLbl").Text).Trim());
                desk.Click(confirmed, "ContinueBtn");
                desk.Until(() => desk.Overview.Visible && !confirmed.Visible, "back to the overview");
                Assert.Equal("Currently paired devices (3/5)", desk.Text(desk.Overview, "PairedDevicesLbl"));
                Assert.Empty(desk.Errors);
            }
        }
    }
}
