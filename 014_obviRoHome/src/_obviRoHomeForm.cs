/*
 * Builds the home window and runs it from Main. The constructor lays out a filling button panel
 * above two bottom-docked controls, then calls ReLoadForm. ReLoadForm replaces controlFile with a
 * fresh ControlXml and rebuilds the buttons from it, handing each button that same instance. The
 * check box handler writes its state back through controlFile and saves it. The add button passes
 * this form and controlFile to a modal AddAppletForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _obviRoHome
{
    /// <summary>
    /// The home screen: one _obviRoHomeButton per enabled applet in Position order, an entry that
    /// opens AddAppletForm for the hidden ones, and the show-at-startup check box.
    /// </summary>
    public class _obviRoHomeForm : Form
    {
        private const int ButtonSizePx = 48;
        private const int MarginPx = 12;

        private ControlXml controlFile;
        private FlowLayoutPanel buttonPanel;
        private CheckBox showAtStartupCheckBox;
        private Button addAppletButton;
        private ToolTip toolTip;

        public _obviRoHomeForm()
        {
            this.buttonPanel = new FlowLayoutPanel();
            this.showAtStartupCheckBox = new CheckBox();
            this.addAppletButton = new Button();
            this.toolTip = new ToolTip();

            this.buttonPanel.Dock = DockStyle.Fill;
            this.showAtStartupCheckBox.Dock = DockStyle.Bottom;
            this.showAtStartupCheckBox.CheckedChanged += new EventHandler(showAtStartupCheckBox_CheckedChanged);
            this.addAppletButton.Dock = DockStyle.Bottom;
            this.addAppletButton.Text = "Add Applet...";
            this.addAppletButton.Click += new EventHandler(addAppletButton_Click);

            // Docking runs in reverse order of adding, so the check box is docked first at the
            // very bottom, the add button sits above it, and the panel added first fills whatever
            // space is left.
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.addAppletButton);
            this.Controls.Add(this.showAtStartupCheckBox);
            this.Text = "obviRoHome";
            // Each button takes 48 plus 6 of margin on both sides, so 60 pixels. Four across need
            // 240 plus 12, giving a width of 252. The height is 48 + 24 + 60 = 132.
            this.ClientSize = new Size(4 * (ButtonSizePx + MarginPx) + MarginPx, ButtonSizePx + 2 * MarginPx + 60);
            ReLoadForm();
        }

        /// <summary>
        /// Reads the control files again and rebuilds the buttons, after an applet was hidden or
        /// added back.
        /// </summary>
        public void ReLoadForm()
        {
            controlFile = new ControlXml();
            buttonPanel.Controls.Clear();
            int pos = 0;
            // The count is read again on every pass of the loop, from the ControlXml just loaded.
            for (int i = 0; i < controlFile.NumberOfEnabledApplets(); i++)
            {
                // pos starts at 0 and is passed by reference, so each call can move it on for the
                // next one.
                Applet applet = controlFile.GetNextApplet(ref pos);
                _obviRoHomeButton button = new _obviRoHomeButton(this, controlFile, applet, 0, 0, ButtonSizePx, ButtonSizePx);
                // Six pixels on every side puts 12 pixels between neighbouring buttons.
                button.Margin = new Padding(MarginPx / 2);
                toolTip.SetToolTip(button, applet.ToolTip);
                buttonPanel.Controls.Add(button);
            }
            showAtStartupCheckBox.Text = controlFile.ShowAtStartupText;
            // Setting Checked here raises CheckedChanged. The guard in that handler keeps a reload
            // from saving the file again.
            showAtStartupCheckBox.Checked = controlFile.ShowAtStartup;
        }

        private void showAtStartupCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (controlFile.ShowAtStartup != showAtStartupCheckBox.Checked)
            {
                controlFile.ShowAtStartup = showAtStartupCheckBox.Checked;
                controlFile.Save();
            }
        }

        private void addAppletButton_Click(object sender, EventArgs e)
        {
            // ShowDialog(this) makes this form the owner and blocks until AddAppletForm closes.
            new AddAppletForm(this, controlFile).ShowDialog(this);
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new _obviRoHomeForm());
        }
    }
}
