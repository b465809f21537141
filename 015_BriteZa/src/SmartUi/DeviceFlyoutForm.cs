/*
 * Shows a borderless, top-most popup with a left-pointing notch, in which device tiles are laid
 * out in a grid and can be clicked to choose one. FillDeviceList rebuilds the tiles from product
 * identifiers, sizes the form and the inner DevicesPanel, and reapplies the prior selection. Panel
 * serves as a fixed viewport. When DevicesPanel grows taller than Panel, CustomScrollBar is shown
 * and fed its values, and its ScrollModified events move DevicesPanel up by the reported offset.
 * Mouse wheel input is turned into pixels for the same scroll bar, and the form hides itself
 * whenever it loses activation.
 */
namespace BriteZa.SmartUi
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using BriteZa.Win32;
    using BriteZa.Win32.User32;

    public class DeviceFlyoutForm : Form_ExStyle
    {
        /// <summary>
        /// Pixels scrolled per wheel line; SetRegion also reuses it as the lower y of the border
        /// notch.
        /// </summary>
        private const int WheelStep = 20;

        private static readonly Pen ActiveBorderPen = new Pen(System.Drawing.Color.FromArgb(102, 102, 102));

        /// <summary>
        /// The form size is computed as the panel size plus these margins.
        /// </summary>
        private static readonly Size FormMargins = new Size(51, 42);

        /// <summary>
        /// Tile controls in sorted order, which is also the order they are placed in DevicesPanel.
        /// </summary>
        private readonly List<DeviceNode> devices = new List<DeviceNode>();

        /// <summary>
        /// Outline drawn by OnPaint; SetRegion builds it, and it stays null until the first size
        /// change.
        /// </summary>
        private Point[] borderPolygon;

        /// <summary>
        /// PID of the selected tile, stored only when that PID is present in devices.
        /// </summary>
        private string selectedItem;

        private IContainer components;

        private CustomScrollBar CustomScrollBar;

        private Panel Panel;

        internal Panel DevicesPanel;

        public DeviceFlyoutForm()
            : base(WindowExStyles.TopMost)
        {
            InitializeComponent();
        }

        public event EventHandler<DeviceSelectEventArgs> DeviceSelected;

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
                return devices.Count;
            }
        }

        public string SelectedItem
        {
            get
            {
                return selectedItem;
            }

            set
            {
                // Unmarks the current tile first, then marks the new one if its PID is in the
                // list; a PID that isn't found is not stored.
                if (selectedItem != value)
                {
                    int i;
                    if (!string.IsNullOrEmpty(selectedItem))
                    {
                        i = devices.FindIndex(x => x.PID == selectedItem);
                        if (i > -1)
                        {
                            devices[i].IsSelected = false;
                        }
                    }

                    i = devices.FindIndex(x => x.PID == value);
                    if (i > -1)
                    {
                        selectedItem = value;
                        devices[i].IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears Owner before hiding; Deactivate also routes here, so losing focus detaches the
        /// flyout as well.
        /// </summary>
        public new void Hide()
        {
            Owner = null;
            base.Hide();
        }

        public void FillDeviceList(IList<string> deviceList)
        {
            // Remember the selection, then reset the field so the final SelectedItem assignment
            // isn't skipped by its equality check and marks the new tile with that PID.
            var previousSelection = SelectedItem;
            devices.Clear();
            selectedItem = null;

            foreach (string device in deviceList)
            {
                devices.Add(new DeviceNode(device));
            }

            // Uses DeviceNode's own ordering, so the tile order need not follow the input order.
            devices.Sort();

            int deviceAdditionalSpaceHeight = 10;
            int deviceAdditionalSpaceWidth = 10;
            int deviceCount = devices.Count;
            // Empty input clears the tiles and leaves the form size and scroll state as they were;
            // the earlier selection is dropped.
            if (deviceCount == 0)
            {
                DevicesPanel.Controls.Clear();
                return;
            }

            // Tile size is taken from the first device.
            int deviceHeight = devices[0].Height;
            int deviceWidth = devices[0].Width;
            // 1, 2 or 4 devices use two columns; 3 or more than 4 use three.
            int columns = deviceCount > 4 || deviceCount == 3 ? 3 : 2;

            Point[] columnOrigins = new Point[]
            {
                new Point(0, 0),
                new Point(deviceWidth + deviceAdditionalSpaceWidth, 0),
                new Point((2 * (deviceWidth + deviceAdditionalSpaceWidth)), 0)
            };

            // The row count assumes three tiles per row: 4 devices give 3 / 3 + 1 = 2 rows of 2,
            // and 7 give 3 rows of 3, 3 and 1.
            int rowCount = (deviceCount - 1) / 3 + 1;

            int deviceIndex = 0;
            // Width spans up to the last used column. Height is rows × (tile + gap) minus the
            // trailing gap; three columns of 100-pixel tiles give 2 × 110 + 100 = 320 wide.
            Size panelSize = new Size(columnOrigins[columns - 1].X + deviceWidth, (rowCount * (deviceHeight + deviceAdditionalSpaceHeight)) - deviceAdditionalSpaceHeight);
            // Form MaximumSize 671 × 352 minus these margins equals Panel's maximum of 620 × 310,
            // so taller content is clipped by Panel and scrolled.
            Size = panelSize + FormMargins;

            // Raises DevicesPanel_SizeChanged, which decides whether the scroll bar is needed.
            DevicesPanel.Size = panelSize;
            DevicesPanel.Controls.Clear();

            for (int j = 0; j < rowCount; j++)
            {
                // The last row shrinks to the remainder, so 5 devices in three columns put 2 in
                // the final row.
                if (j == rowCount - 1 && deviceCount % columns != 0)
                {
                    columns = deviceCount % columns;
                }

                for (int i = 0; i < columns; i++)
                {
                    devices[deviceIndex].Click += Device_Click;
                    devices[deviceIndex].Location = columnOrigins[i];
                    // Each column keeps its own next y, so rows fill left to right while each
                    // column stacks downward.
                    columnOrigins[i].Y += deviceHeight + deviceAdditionalSpaceHeight;
                    DevicesPanel.Controls.Add(devices[deviceIndex]);
                    deviceIndex++;
                }
            }

            // Restores the earlier selection only if the same PID is still present.
            SelectedItem = previousSelection;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.borderPolygon != null)
            {
                e.Graphics.DrawPolygon(ActiveBorderPen, this.borderPolygon);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the region of form borders.
        /// </summary>
        private void SetRegion()
        {
            // Outline in client coordinates. Its left edge has a notch whose tip at x −1, y 14
            // lies between y 8 and y 20, and the form is clipped to this shape.
            borderPolygon = new Point[]
            {
                new Point(9, 0),
                new Point(9, 8),
                new Point(-1, 14),
                new Point(9, WheelStep),
                new Point(9, ClientSize.Height),
                new Point(ClientSize.Width, ClientSize.Height),
                new Point(ClientSize.Width, 0)
            };

            var gp = new GraphicsPath();
            gp.AddPolygon(borderPolygon);
            this.Region = new Region(gp);

            // After the region is set, the edge points are moved one pixel inward, so the drawn
            // outline falls inside the clipped area rather than on its excluded right and bottom
            // edges.
            borderPolygon[1].Y += 1;
            borderPolygon[2].X += 1;
            borderPolygon[3].Y -= 1;
            borderPolygon[4].Y -= 1;
            borderPolygon[5].Y -= 1;
            borderPolygon[5].X -= 1;
            borderPolygon[6].X -= 1;
        }

        private void DeviceFlyoutForm_SizeChanged(object sender, EventArgs e)
        {
            SetRegion();
            this.Refresh();
        }

        private void DeviceFlyoutForm_Deactivate(object sender, EventArgs e)
        {
            Hide();
        }

        private void DevicesPanel_SizeChanged(object sender, EventArgs e)
        {
            // DevicesPanel is taller than the viewport, so the scroll bar is needed.
            if (DevicesPanel.Height > Panel.ClientSize.Height)
            {
                this.CustomScrollBar.Visible = true;

                // If the panel shrank while scrolled, its bottom may sit above the viewport
                // bottom; pull it back so the last row touches the bottom.
                if (DevicesPanel.Bottom < Panel.ClientSize.Height)
                {
                    DevicesPanel.Top = Panel.ClientSize.Height - DevicesPanel.Height;
                }

                // Offset is −Top because scrolling moves DevicesPanel upward; for example, Top −40
                // means 40 pixels have been scrolled.
                this.CustomScrollBar.SetScrollValues(-DevicesPanel.Top, Panel.ClientSize.Height, DevicesPanel.Height);
            }
            else
            {
                // Content fits, so reset to unscrolled and hide the bar.
                DevicesPanel.Top = Panel.ClientRectangle.Top;
                this.CustomScrollBar.Visible = false;
            }
        }

        private void CustomScrollBar_ScrollModified(object sender, ScrollEventArgs e)
        {
            // NewValue is the content offset, so the panel moves up by that many pixels.
            DevicesPanel.Top = -e.NewValue;
        }

        private void DeviceFlyoutForm_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.CustomScrollBar.Visible)
            {
                // Native code writes the system wheel-lines setting into a pinned one-element
                // array, and the pin is freed right after the call.
                int[] wheelScrollLines = new int[1];
                var wheelScrollLinesHandle = GCHandle.Alloc(wheelScrollLines, GCHandleType.Pinned);
                var result = NativeMethods.SystemParametersInfo(SPI.GetWheelScrollLines, 0, wheelScrollLinesHandle.AddrOfPinnedObject(), SPIF.NoUpdate);
                wheelScrollLinesHandle.Free();

                if (result == false)
                {
                    throw new Exception("Failed to get scroll lines number");
                }

                // Pixels per notch: 3 lines × 20 = 60. Only the sign of Delta is used, and a
                // negative Delta scrolls toward the end.
                wheelScrollLines[0] *= WheelStep;
                this.CustomScrollBar.MouseWheelRotated(e.Delta < 0 ? wheelScrollLines[0] : -wheelScrollLines[0]);
            }
        }

        private void Device_Click(object sender, EventArgs e)
        {
            DeviceNode deviceNode = sender as DeviceNode;
            if (deviceNode != null)
            {
                // Selects first, so the tile is already marked when DeviceSelected handlers run.
                SelectedItem = deviceNode.PID;
                DeviceSelected?.Invoke(sender, new DeviceSelectEventArgs(deviceNode));
            }
        }

        private void InitializeComponent()
        {
            this.Panel = new Panel();
            this.DevicesPanel = new Panel();
            this.CustomScrollBar = new CustomScrollBar();
            this.Panel.SuspendLayout();
            this.SuspendLayout();

            // Panel
            this.Panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Panel.BackColor = System.Drawing.Color.White;
            this.Panel.Controls.Add(this.DevicesPanel);
            this.Panel.Location = new Point(30, 21);
            this.Panel.MaximumSize = new Size(620, 310);
            this.Panel.MinimumSize = new Size(410, 150);
            this.Panel.Name = "Panel";
            this.Panel.Size = new Size(410, 150);
            this.Panel.TabIndex = 1;

            // DevicesPanel
            this.DevicesPanel.BackColor = System.Drawing.Color.White;
            this.DevicesPanel.Location = new Point(0, 0);
            this.DevicesPanel.Name = "DevicesPanel";
            this.DevicesPanel.Size = new Size(410, 150);
            this.DevicesPanel.TabIndex = 0;
            this.DevicesPanel.SizeChanged += this.DevicesPanel_SizeChanged;

            // CustomScrollBar
            this.CustomScrollBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.CustomScrollBar.Location = new Point(446, 21);
            this.CustomScrollBar.Name = "CustomScrollBar";
            this.CustomScrollBar.Size = new Size(9, 150);
            this.CustomScrollBar.TabIndex = 2;
            this.CustomScrollBar.TabStop = false;
            this.CustomScrollBar.Visible = false;
            this.CustomScrollBar.ScrollModified += this.CustomScrollBar_ScrollModified;

            // DeviceFlyoutForm
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new Size(461, 192);
            this.Controls.Add(this.Panel);
            this.Controls.Add(this.CustomScrollBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximumSize = new Size(671, 352);
            this.Name = "DeviceFlyoutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Flyout";
            this.Deactivate += this.DeviceFlyoutForm_Deactivate;
            this.SizeChanged += this.DeviceFlyoutForm_SizeChanged;
            this.MouseWheel += this.DeviceFlyoutForm_MouseWheel;
            this.Panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
