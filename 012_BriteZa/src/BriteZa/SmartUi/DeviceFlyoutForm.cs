/*
 * Shows a borderless topmost pop-up that lays out one DeviceNode tile per product ID in a grid of
 * up to three columns. It scrolls the grid with a custom scroll bar and the mouse wheel, and
 * reports clicks through DeviceSelected. FillDeviceList builds the tiles and sizes the form and
 * the inner DevicesPanel. Those resizes drive SetRegion, which clips the window to a polygon with
 * a left-pointing notch, and DevicesPanel_SizeChanged, which decides whether scrolling is needed.
 * The selected product ID is kept in selectedItem and mirrored by the IsSelected flag of the
 * matching tile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BriteZa.Win32;
using BriteZa.Win32.User32;
using Point = System.Drawing.Point;

namespace BriteZa.SmartUi
{
    public class DeviceFlyoutForm : Form_ExStyle
    {
        private static readonly Pen ActiveBorderPen = new Pen(Color.FromArgb(102, 102, 102));

        /// <summary>
        /// Added to the tile area to get the form size; it equals the difference between the
        /// initial client size 461×192 and the panel size 410×150.
        /// </summary>
        private static readonly Size FormMargins = new Size(51, 42);

        private readonly List<DeviceNode> devices = new List<DeviceNode>();

        /// <summary>
        /// Pixels scrolled per wheel line reported by the system; with 3 lines one notch moves 60
        /// pixels.
        /// </summary>
        private const int WheelStep = 20;

        /// <summary>
        /// Outline drawn by OnPaint, placed one pixel inside the clip polygon by SetRegion; null
        /// until the first resize.
        /// </summary>
        private Point[] borderPolygon;

        private string selectedItem;

        private IContainer components;

        private CustomScrollBar CustomScrollBar;

        private Panel Panel;

        internal Panel DevicesPanel;

        public event EventHandler<DeviceSelectEventArgs> DeviceSelected;

        /// <summary>
        /// Write-only; assigning a list rebuilds the tiles through FillDeviceList.
        /// </summary>
        public List<string> Devices
        {
            set
            {
                FillDeviceList(value);
            }
        }

        public int DevicesCount
        {
            get
            {
                return this.devices.Count;
            }
        }

        /// <summary>
        /// Unhighlights the previous tile and highlights the tile whose PID equals the value; the
        /// value is stored only when such a tile exists, and assigning the current value does
        /// nothing.
        /// </summary>
        public string SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                if (this.selectedItem != value)
                {
                    int devIndex;
                    if (!string.IsNullOrEmpty(this.selectedItem))
                    {
                        devIndex = this.devices.FindIndex(x => x.PID == this.selectedItem);
                        if (devIndex > -1)
                        {
                            this.devices[devIndex].IsSelected = false;
                        }
                    }
                    devIndex = this.devices.FindIndex(x => x.PID == value);
                    if (devIndex > -1)
                    {
                        this.selectedItem = value;
                        this.devices[devIndex].IsSelected = true;
                    }
                }
            }
        }

        public DeviceFlyoutForm() : base(WindowExStyles.TopMost)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears Owner before hiding; as a new method it runs only through calls typed as
        /// DeviceFlyoutForm, such as the Deactivate handler.
        /// </summary>
        public new void Hide()
        {
            this.Owner = null;
            base.Hide();
        }

        /// <summary>
        /// Rebuilds tiles from product IDs and keeps the previous selection if that ID is still
        /// present. An empty list only clears the tiles.
        /// </summary>
        public void FillDeviceList(IList<string> deviceList)
        {
            // Saved first because selectedItem is nulled below, so reassigning it at the end
            // counts as a change and highlights the matching new tile.
            string selection = this.SelectedItem;

            this.devices.Clear();
            this.selectedItem = null;

            foreach (var pid in deviceList)
            {
                this.devices.Add(new DeviceNode(pid));
            }

            // Orders tiles by DeviceNode.CompareTo before positions are handed out.
            this.devices.Sort();
            if (this.devices.Count == 0)
            {
                this.DevicesPanel.Controls.Clear();
                return;
            }

            int xOffset = 10;
            // All tiles share one 200×150 size, so the first tile sets row height and column
            // pitch; with 10 pixels between tiles, columns start at x = 0, 210 and 420.
            int yOffset = this.devices[0].Height;
            int xOffsetStep = this.devices[0].Width;
            Point[] devLoc = new Point[] { new Point(0, 0), new Point(xOffsetStep + xOffset, 0), new Point(2 * (xOffsetStep + xOffset), 0) };

            int devCount = this.devices.Count;
            // Rows assume three per row: 5 devices give 4/3+1 = 2 rows, 4 devices in two columns
            // also give 2. For 5 devices the panel is 420+200 = 620 wide and 2×160−10 = 310 high,
            // so the form becomes 671×352.
            int rown = (devCount - 1) / 3 + 1;
            // reduces number of columns for 2, SP 1, and 5 devices
            int coln = devCount > 4 || devCount == 3 ? 3 : 2;

            // calculate panel size
            var rectSize = new Size(devLoc[coln - 1].X + xOffsetStep, rown * (yOffset + xOffset) - xOffset);
            // set size of the form
            this.Size = rectSize + FormMargins;

            // set size of the panel that hosts the device nodes
            this.DevicesPanel.Size = rectSize;

            this.DevicesPanel.Controls.Clear();
            for (int i = 0, k = 0; i < rown; i++)
            {
                // Only the last row may be short: 5 devices in 3 columns leave 5 % 3 = 2 tiles
                // there, and a single device leaves 1 % 2 = 1.
                if (i == rown - 1)
                {
                    // last row
                    if (devCount % coln != 0)
                    {
                        coln = devCount % coln;
                    }
                }

                // k runs across all rows as the index into the sorted list; each tile takes its
                // column's current y, which then moves down one row pitch of 160.
                for (int j = 0; j < coln; j++, k++)
                {
                    // Tiles are created anew on each fill, so each gets the handler exactly once.
                    this.devices[k].Click += new EventHandler(this.Device_Click);
                    this.devices[k].Location = devLoc[j];
                    devLoc[j].Y += yOffset + xOffset;

                    // add control to parent panel
                    this.DevicesPanel.Controls.Add(this.devices[k]);
                }
            }

            // restore previous selection
            this.SelectedItem = selection;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.borderPolygon != null)
            {
                e.Graphics.DrawPolygon(DeviceFlyoutForm.ActiveBorderPen, this.borderPolygon);
            }
        }

        /// <summary>
        /// Clips the window to a seven-point outline whose left edge at x = 9 has a notch reaching
        /// to x = −1 between y = 8 and 20. The stored points are then moved one pixel inward so the
        /// border OnPaint draws stays inside the clipped area.
        /// </summary>
        private void SetRegion()
        {
            this.borderPolygon = new Point[] { new Point(9, 0), new Point(9, 8), new Point(-1, 14), new Point(9, 20), new Point(9, this.ClientSize.Height), new Point(this.ClientSize.Width, this.ClientSize.Height), new Point(this.ClientSize.Width, 0) };

            var compoundPath = new GraphicsPath();
            compoundPath.AddPolygon(this.borderPolygon);
            this.Region = new Region(compoundPath);

            this.borderPolygon[1].Y += 1;
            this.borderPolygon[2].X += 1;

            this.borderPolygon[3].Y -= 1;

            this.borderPolygon[4].Y -= 1;

            this.borderPolygon[5].Y -= 1;
            this.borderPolygon[5].X -= 1;

            this.borderPolygon[6].X -= 1;
        }

        /// <summary>
        /// Region and outline depend on ClientSize, so both are rebuilt and repainted on every
        /// resize, including the one FillDeviceList causes.
        /// </summary>
        private void DeviceFlyoutForm_SizeChanged(object sender, EventArgs e)
        {
            this.SetRegion();
            this.Refresh();
        }

        private void DeviceFlyoutForm_Deactivate(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// When the tiles are taller than the visible Panel, the scroll bar shows and gets position
        /// −Top, page height and content height. If a shrink left empty space below the last row,
        /// the content is first pulled up so its bottom meets the viewport bottom. Example: 7
        /// devices make a 470-high panel in a 310-high viewport.
        /// </summary>
        private void DevicesPanel_SizeChanged(object sender, EventArgs e)
        {
            if (this.DevicesPanel.Height > this.Panel.ClientSize.Height)
            {
                this.CustomScrollBar.Visible = true;

                if (this.DevicesPanel.Bottom < this.Panel.ClientSize.Height)
                {
                    this.DevicesPanel.Top = this.Panel.ClientSize.Height - this.DevicesPanel.Height;
                }
                this.CustomScrollBar.SetScrollValues(-this.DevicesPanel.Top, this.Panel.ClientSize.Height, this.DevicesPanel.Height);
            }
            else
            {
                this.DevicesPanel.Top = this.Panel.ClientRectangle.Top;
                this.CustomScrollBar.Visible = false;
            }
        }

        private void CustomScrollBar_ScrollModified(object sender, ScrollEventArgs e)
        {
            // The scroll value counts pixels from the top, so the content moves up by that amount.
            this.DevicesPanel.Top = -e.NewValue;
        }

        private void DeviceFlyoutForm_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.CustomScrollBar.Visible)
            {
                int[] rgRes = new int[1];
                // The buffer is pinned only while the native call writes the line count into it,
                // then released.
                GCHandle handle = GCHandle.Alloc(rgRes, GCHandleType.Pinned);
                var result = NativeMethods.SystemParametersInfo(SPI.GetWheelScrollLines, 0, handle.AddrOfPinnedObject(), SPIF.NoUpdate);
                handle.Free();
                if (!result)
                {
                    // Failed to get scroll lines number so we can't proceed with scrolling
                    throw new Exception("Failed to get scroll lines number");
                }
                rgRes[0] *= DeviceFlyoutForm.WheelStep;
                // A negative Delta (wheel turned toward the user) scrolls down by a positive
                // amount.
                this.CustomScrollBar.MouseWheelRotated((e.Delta < 0) ? rgRes[0] : -rgRes[0]);
            }
        }

        private void Device_Click(object sender, EventArgs e)
        {
            var clickedControl = sender as DeviceNode;
            if (clickedControl != null)
            {
                // Selection is updated before the event, so handlers already see the new
                // SelectedItem and highlight.
                this.SelectedItem = clickedControl.PID;

                // rise event
                DeviceSelected?.Invoke(sender, new DeviceSelectEventArgs(clickedControl));
            }
        }

        #region Auto-generated
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The form maximum 671×352 is the Panel maximum 620×310 plus FormMargins, so the anchored
        /// Panel and the form stop growing together and taller grids scroll.
        /// </summary>
        private void InitializeComponent()
        {
            this.Panel = new Panel();
            this.DevicesPanel = new Panel();
            this.CustomScrollBar = new CustomScrollBar();
            this.Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Panel
            // 
            this.Panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Panel.BackColor = Color.White;
            this.Panel.Controls.Add(this.DevicesPanel);
            this.Panel.Location = new Point(30, 21);
            this.Panel.MaximumSize = new Size(620, 310);
            this.Panel.MinimumSize = new Size(410, 150);
            this.Panel.Name = "Panel";
            this.Panel.Size = new Size(410, 150);
            this.Panel.TabIndex = 1;
            // 
            // DevicesPanel
            // 
            this.DevicesPanel.BackColor = Color.White;
            this.DevicesPanel.Location = new Point(0, 0);
            this.DevicesPanel.Name = "DevicesPanel";
            this.DevicesPanel.Size = new Size(410, 150);
            this.DevicesPanel.TabIndex = 0;
            this.DevicesPanel.SizeChanged += new EventHandler(this.DevicesPanel_SizeChanged);
            // 
            // CustomScrollBar
            // 
            this.CustomScrollBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.CustomScrollBar.Location = new Point(446, 21);
            this.CustomScrollBar.Name = "CustomScrollBar";
            this.CustomScrollBar.Size = new Size(9, 150);
            this.CustomScrollBar.TabIndex = 2;
            this.CustomScrollBar.TabStop = false;
            this.CustomScrollBar.Visible = false;
            this.CustomScrollBar.ScrollModified += new ScrollEventHandler(this.CustomScrollBar_ScrollModified);
            // 
            // DeviceFlyoutForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.ClientSize = new Size(461, 192);
            this.Controls.Add(this.Panel);
            this.Controls.Add(this.CustomScrollBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximumSize = new Size(671, 352);
            this.Name = nameof(DeviceFlyoutForm);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Flyout";
            this.Deactivate += new EventHandler(this.DeviceFlyoutForm_Deactivate);
            this.SizeChanged += new EventHandler(this.DeviceFlyoutForm_SizeChanged);
            this.MouseWheel += new MouseEventHandler(this.DeviceFlyoutForm_MouseWheel);
            this.Panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
