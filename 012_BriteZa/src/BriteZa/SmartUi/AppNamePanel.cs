/*
 * Groups a small icon and a single-line name label in one flow-layout panel, exposing them through
 * Image and Text. Mouse down, move and up events from either child are raised again as the panel's
 * own, so a host can handle clicks or drags anywhere on it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Simple Control that groups together an application Name and its icon.
    /// </summary>
    public class AppNamePanel : FlowLayoutPanel
    {
        private NoPaddingLabel name;
        private PictureBoxEx icon;

        public AppNamePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the image that is displayed for application.
        /// </summary>
        public Image Image
        {
            get => icon.Image;
            set => icon.Image = value;
        }

        public override string Text
        {
            get => name.Text;
            set => name.Text = value;
        }

        public new Size Size
        {
            get => base.Size;
            set
            {
                base.Size = value;

                // Caps the label width at the panel width minus the label's left offset, keeping
                // its height cap, so AutoEllipsis trims a long name; e.g. Width 279 with name.Left
                // 23 gives 256. Because this hides rather than overrides Size, only assignments
                // through an AppNamePanel reference apply the cap.
                name.MaximumSize = new Size(Width - name.Left, name.MaximumSize.Height);
            }
        }

        #region Component Designer-generated code.

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.icon = new PictureBoxEx();
            this.name = new NoPaddingLabel();
            ((System.ComponentModel.ISupportInitialize)(this.icon)).BeginInit();
            this.SuspendLayout();
            // 
            // Icon
            // 
            this.icon.BackColor = System.Drawing.Color.White;
            this.icon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.icon.Dock = System.Windows.Forms.DockStyle.Left;
            this.icon.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.icon.Location = new System.Drawing.Point(0, 5);
            this.icon.Margin = new System.Windows.Forms.Padding(0, 5, 6, 4);
            this.icon.MaximumSize = new System.Drawing.Size(16, 16);
            this.icon.Name = "AppIcon";
            this.icon.Padding = new System.Windows.Forms.Padding(0);
            this.icon.Size = new System.Drawing.Size(16, 16);
            this.icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.icon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Icon_MouseDown);
            this.icon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Icon_MouseMove);
            this.icon.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Icon_MouseUp);
            // 
            // Name
            // 
            this.name.AutoEllipsis = true;
            this.name.AutoSize = true;
            this.name.BackColor = System.Drawing.Color.White;
            this.name.Dock = System.Windows.Forms.DockStyle.Left;
            this.name.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.name.Location = new System.Drawing.Point(23, 0);
            this.name.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.name.MaximumSize = new System.Drawing.Size(0, 24);
            this.name.MinimumSize = new System.Drawing.Size(0, 24);
            this.name.Name = "AppName";
            this.name.Text = "Application Name";
            this.name.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.name.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Name_MouseDown);
            this.name.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Name_MouseMove);
            this.name.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Name_MouseUp);
            // 
            // AppNamePanel
            // 
            this.Controls.Add(this.icon);
            this.Controls.Add(this.name);
            this.DoubleBuffered = true;
            ((System.ComponentModel.ISupportInitialize)(this.icon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Component Designer-generated code.

        private void Icon_MouseDown(object sender, MouseEventArgs e)
        {
            // The MouseEventArgs is passed on unchanged, so its coordinates stay relative to the
            // child control, not the panel.
            OnMouseDown(e);
        }
        private void Icon_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }
        private void Icon_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }
        private void Name_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }
        private void Name_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }
        private void Name_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }
    }
}
