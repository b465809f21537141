namespace _telraNo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class DeviceFlyoutForm : Form_ExStyle
    {
        private const int wheelStep = 20;
        private Point[] borderPolygon;
        private CustomScrollBar customScrollBar1;
        private Panel panel1;
        internal Panel DevicesPanel;

        public event DeviceSelectEventHandler DeviceSelected;

        private List<DeviceNode> devices = new List<DeviceNode>();

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceFlyoutForm() : base(8)
        {
            InitializeComponent();
        }

        void DeviceFlyoutForm_SizeChanged(object sender, EventArgs e)
        {
            this.SetRegion();
            this.Refresh();
        }

        void DeviceFlyoutForm_Deactivate(object sender, EventArgs e)
        {
            this.Hide();
        }

        void DevicesPanel_SizeChanged(object sender, EventArgs e)
        {
            if (this.DevicesPanel.Height > this.panel1.ClientSize.Height)
            {
                this.customScrollBar1.Visible = true;
                if (this.DevicesPanel.Bottom < this.panel1.ClientSize.Height)
                {
                    this.DevicesPanel.Top = this.panel1.ClientSize.Height - this.DevicesPanel.Height;
                }
                this.customScrollBar1.SetScrollValues(-this.DevicesPanel.Top, panel1.ClientSize.Height, DevicesPanel.Height);
            }
            else
            {
                this.DevicesPanel.Top = this.panel1.ClientRectangle.Top;
                this.customScrollBar1.Visible = false;
            }
        }

        void customScrollBar1_ScrollModified(object sender, ScrollEventArgs e)
        {
            this.DevicesPanel.Top = -e.NewValue;
        }

        void DeviceFlyoutForm_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.customScrollBar1.Visible)
            {
                int[] pv = new int[1];
                GCHandle handle = GCHandle.Alloc(pv, GCHandleType.Pinned);
                bool success;
                try
                {
                    success = NativeMethods.SystemParametersInfo(
                        NativeMethods.SPI_GETWHEELSCROLLLINES, 0, handle.AddrOfPinnedObject(), 0);
                }
                finally
                {
                    handle.Free();
                }
                if (!success)
                {
                    throw new Exception("Failed to get scroll lines number");
                }
                pv[0] *= wheelStep;
                this.customScrollBar1.MouseWheelRotated(e.Delta < 0 ? pv[0] : -pv[0]);
            }
        }

        /// <summary>
        /// Raises DeviceSelected for the clicked device node
        /// </summary>
        private void Device_Click(object sender, EventArgs e)
        {
            if (null != DeviceSelected)
                DeviceSelected(sender, new DeviceSelectEventArgs(sender as DeviceNode));
        }
        
        /// <summary>
        /// UI event to attach border
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (borderPolygon != null) e.Graphics.DrawPolygon(activeBorderPen, this.borderPolygon);
        }

        /// <summary>
        /// Removes the owner
        /// </summary>
        public new void Hide()
        {
            this.Owner = null;
            base.Hide();
        }

        /// <summary>
        /// Uses the size of the client to set the region
        /// </summary>
        public void SetRegion()
        {
            this.borderPolygon = new Point[] {
                new Point(                          9,                  0),
                new Point(                          9,                  8),
                new Point(                         -1,                  14),
                new Point(                          9,                  wheelStep),
                new Point(                          9,                  this.ClientSize.Height), 
                new Point( this.ClientSize.Width,      this.ClientSize.Height), 
                new Point( this.ClientSize.Width,      0)
            };

            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(borderPolygon);
            this.Region =   new Region(path);

            // adjust border points for inner border from the path
            borderPolygon[1].Y += 1; // offset one on the width of the pen
            borderPolygon[2].X += 1; // offset one on the width of the pen
            borderPolygon[3].Y -= 1; // offset one on the width of the pen
            borderPolygon[4].Y -= 1; // offset one on the width of the pen
            borderPolygon[5].Y -= 1; // offset one on the width of the pen
            borderPolygon[5].X -= 1; // offset one on the width of the pen
            borderPolygon[6].X -= 1; // offset one on the width of the pen

        }

        public int DevicesCount => devices.Count;
        static readonly Pen activeBorderPen = new Pen(Color.FromArgb(102, 102, 102));
        static readonly Size formMargins = new Size(51, 42);

        public void FillDeviceList(IList<string> deviceList, int selectedIndex)
        {
            devices.Clear();

            foreach (var pid in deviceList)
                devices.Add(new DeviceNode(pid));
            devices[selectedIndex].IsSelected = true;
            devices.Sort();

            int clrMargin = 10;
            int clrH = devices[0].Height, clrW = devices[0].Width;
            var clrAddress = new Point[] {
                new Point(0,               0),
                new Point(clrW + clrMargin,        0),
                new Point(2*(clrW + clrMargin),  0)
            };

            int clrCnt = devices.Count;
            int clrRows = (clrCnt - 1) / 3 + 1;
            int clrCols = (clrCnt <= 4 && clrCnt != 3) ? 2 : 3;

            var panelSize = new Size(clrAddress[clrCols - 1].X + clrW, clrRows * (clrH + clrMargin) - clrMargin);
            this.Size = panelSize + DeviceFlyoutForm.formMargins;

            DevicesPanel.Size = panelSize;
            DevicesPanel.Controls.Clear();
            for (int i = 0, r = 0; r < clrRows; r++)
            {
                if (r == clrRows - 1 && clrCnt % clrCols != 0) clrCols = clrCnt % clrCols;

                for (int c = 0; c < clrCols; c++, i++)
                {
                    devices[i].Click += new EventHandler(this.Device_Click);
                    devices[i].Location = clrAddress[c];
                    clrAddress[c].Y += clrH + clrMargin;
                    DevicesPanel.Controls.Add(devices[i]);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.DevicesPanel = new Panel();
            this.customScrollBar1 = new _telraNo.CustomScrollBar();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.DevicesPanel);
            this.panel1.Location = new System.Drawing.Point(30, 21);
            this.panel1.MaximumSize = new System.Drawing.Size(620, 310);
            this.panel1.MinimumSize = new System.Drawing.Size(410, 150);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(410, 150);
            this.panel1.TabIndex = 1;
            //
            // DevicesPanel
            //
            this.DevicesPanel.BackColor = System.Drawing.Color.White;
            this.DevicesPanel.Location = new System.Drawing.Point(0, 0);
            this.DevicesPanel.Name = "DevicesPanel";
            this.DevicesPanel.Size = new System.Drawing.Size(410, 150);
            this.DevicesPanel.TabIndex = 0;
            this.DevicesPanel.SizeChanged += new System.EventHandler(this.DevicesPanel_SizeChanged);
            // 
            // customScrollBar1
            // 
            this.customScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.customScrollBar1.Location = new System.Drawing.Point(446, 21);
            this.customScrollBar1.Name = "customScrollBar1";
            this.customScrollBar1.Size = new System.Drawing.Size(9, 150);
            this.customScrollBar1.TabIndex = 2;
            this.customScrollBar1.TabStop = false;
            this.customScrollBar1.Visible = false;
            this.customScrollBar1.ScrollModified += new System.Windows.Forms.ScrollEventHandler(this.customScrollBar1_ScrollModified);
            // 
            // DeviceFlyoutForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(461, 192);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.customScrollBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximumSize = new System.Drawing.Size(671, 352);
            this.Name = "DeviceFlyoutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Flyout";
            this.Deactivate += new System.EventHandler(this.DeviceFlyoutForm_Deactivate);
            this.SizeChanged += new System.EventHandler(this.DeviceFlyoutForm_SizeChanged);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.DeviceFlyoutForm_MouseWheel);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
   
    }

    /// <summary>
    /// Custom Control for Devices display
    /// </summary>
    public class DeviceNode : Control, IComparable<DeviceNode>
    {
        public string PID { get; private set; }
        public string DeviceName { get; private set; }
        public Image DeviceIcon { get; private set; }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // update the background to reflect the selection
                isSelected = value;
                BackColor = isSelected ? activeColor : isHovered ? hoverColor : regularColor;
            }
        }

        private bool isHovered = false;
        private bool isSelected = false;

        /// <summary>
        /// Defines constant for custom sequencing code (see Comparable implementation)
        /// </summary>
        static readonly string[] devicesSequence = new[] { "c636", "c633", "c629", "c631", "c62b", "c627", "c62e", "c635", "c626", "c628", "c650", "c651", "c654", "c62c", "c660", "c652" };
        
        /// <summary>
        /// Defines constant backgrounds
        /// </summary>
        static readonly Color regularColor = Color.White, activeColor = Color.FromArgb(213, 213, 213), hoverColor = Color.FromArgb(235, 235, 235);
        static readonly Brush textBrush = Brushes.Black;
        static readonly Rectangle textRect = new Rectangle(0, 123, 200, 20);
        static readonly Rectangle imageRect = new Rectangle(0, 0, 200, 120);
        static readonly StringFormat stringFormat = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceNode(string pid)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel);
            this.Size = new Size(200, 150);

            this.PID = pid;
            this.DeviceName = MainPanel.GetDeviceName(pid);
            this.DeviceIcon = MainPanel.GetDevicePicture(pid);
        }

        // overrides for hover management
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.isHovered = true;
            BackColor = hoverColor;
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            isHovered = false;
            BackColor = isSelected ? activeColor : regularColor;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawImage(DeviceIcon, imageRect);
            e.Graphics.DrawString(DeviceName, Font, textBrush, textRect, stringFormat);
        }

        /// <summary>
        /// Custom Comparable implementation
        /// </summary>
        public int CompareTo(DeviceNode other)
        {
            return Array.IndexOf(devicesSequence, this.PID).CompareTo(Array.IndexOf(devicesSequence, other.PID));
        }
    }
}
