/*
 * Builds a modal alert with a localized title, a message and one of several button sets, and maps
 * each button to a DialogResult. Show creates, shows and disposes a panel in one call, while
 * ShowWithoutDialogResult works on an existing instance and ignores the result.
 */
using System;
using System.Windows.Forms;

namespace _dorbeTo
{
    public partial class AlertPanel : SingleBorderPanel
    {
        public AlertPanel()
        {
            this.InitializeComponent();

            this.YesBtn.Text = EmbeddedResources.GetString("Yes");
            this.NoBtn.Text = EmbeddedResources.GetString("No");
            this.OkBtn.Text = EmbeddedResources.GetString("Ok");
            this.ClsBtn.Text = EmbeddedResources.GetString("Close");
            this.BackBtn.Text = EmbeddedResources.GetString("Back");
            this.AppName.Text = EmbeddedResources.GetString("PairingAppName");
            
            // Each button is as wide as its text plus 56 px and sits 29 px in from the panel's
            // right edge. With the designer width of 452 and a 20 px text, OK becomes 76 wide at
            // Left 452 - 76 - 29 = 347.
            this.OkBtn.Width = this.OkBtn.MeasureText().Width + 56;
            this.OkBtn.Left = this.Width - this.OkBtn.Width - 29;
            
            this.NoBtn.Width = this.NoBtn.MeasureText().Width + 56;
            this.NoBtn.Left = this.Width - this.NoBtn.Width - 29;
            
            this.YesBtn.Width = this.YesBtn.MeasureText().Width + 56;
            // Yes is placed 10 px left of No, so No must be sized and positioned before this line
            // runs.
            this.YesBtn.Left = this.NoBtn.Left - this.YesBtn.Width - 10;
        }

        public AlertPanel(Form owner) : this()
        {
            this.Owner = owner;
        }

        public static DialogResult Show(String message, AlertPanelButtons buttons)
        {
            using (AlertPanel panel = new AlertPanel())
            {
                // Turns the two-character sequence backslash-n in the text into a real line break.
                panel.MessageLbl.Text = message.Replace(@"\n", "\n");
                // Each flag shows only the buttons that match the requested set and hides the
                // rest.
                panel.OkBtn.Visible = buttons == AlertPanelButtons.OK;
                panel.NoBtn.Visible = buttons == AlertPanelButtons.YesNo;
                panel.YesBtn.Visible = buttons == AlertPanelButtons.YesNo;
                panel.ClsBtn.Visible = buttons == AlertPanelButtons.Close;
                panel.BackBtn.Visible = buttons == AlertPanelButtons.Back;
                return panel.ShowDialog();
            }
        }

        public void ShowWithoutDialogResult(String message, AlertPanelButtons buttons)
        {

            MessageLbl.Text = message;
            OkBtn.Visible = buttons == AlertPanelButtons.OK;
            NoBtn.Visible = buttons == AlertPanelButtons.YesNo;
            YesBtn.Visible = buttons == AlertPanelButtons.YesNo;
            ClsBtn.Visible = buttons == AlertPanelButtons.Close;
            BackBtn.Visible = buttons == AlertPanelButtons.Back;
            // Unlike Show, the message is used as given, the result is discarded and the panel is
            // not disposed here.
            ShowDialog();
        }
        private void MainPanel_MouseDown(object sender, MouseEventArgs e) => BaseMouseDown(sender, e);

        /// <summary>
        /// The designer also wires OkBtn to this handler. When the Close or Back set is showing,
        /// all panels are closed first, and setting DialogResult then ends the modal loop with OK.
        /// </summary>
        protected override void CloseBtn_Click(object sender, EventArgs e)
        {
            if (this.ClsBtn.Visible || this.BackBtn.Visible)
            {
                this.ClsBtn_Click( sender,  e);
            }
            this.DialogResult = DialogResult.OK;
        }

        private void YesBtn_Click(object sender, EventArgs e) => this.DialogResult = DialogResult.Yes;

        private void NoBtn_Click(object sender, EventArgs e) => this.DialogResult = DialogResult.No;

        private void ClsBtn_Click(object sender, EventArgs e) => this.CloseAllPanels();

        private void BackBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Retry;
            this.Close();
        }
    }
}
