/*
 * Builds a borderless pop-up menu of settings entries with an arrow notch on its left side, and
 * reports which entry was clicked. The constructor stacks the entries in a panel. Setting the
 * panel's size sets off a chain: the form resizes around the panel, and each form resize rebuilds
 * the clipped outline and the border that OnPaint draws. Losing activation only hides the form, so
 * the same instance can be shown again.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace _telraNo
{
    public partial class SettingsFlyoutForm : Form_ExStyle
    {

        #region Fields/constants
        #region Functional
        /// <summary>
        /// Static, so one pen serves the border of every flyout instance.
        /// </summary>
        static readonly Pen activeBorderPen = new Pen(Color.FromArgb(0x66, 0x66, 0x66));
        #endregion

        #region Visual
        /// <summary>
        /// Added to the panel size to get the form size, so a 120x100 panel gives a 131x122 form.
        /// This leaves room for the 10-pixel left padding where the arrow notch sits.
        /// </summary>
        static readonly Size formPaddings = new Size(11, 22);
        /// <summary>
        /// Widest SettingsNode added so far; dividers are not counted.
        /// </summary>
        int maxWidth;
        /// <summary>
        /// Top-left of the next entry; each node or divider moves it down by its own height, so
        /// after filling, Y is the total height.
        /// </summary>
        Point nodeLocation;
        /// <summary>
        /// Null until SetRegion first runs, which is why OnPaint checks it.
        /// </summary>
        Point[] borderPolygon;
        #endregion
        #endregion

        #region Form Code
        #region Public Interface
        public event SettingSelectedEventHandler SettingSelected;
        #endregion


        public SettingsFlyoutForm()
                : base(8)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.Manual;

            // AdjustSizes must come after FillSettingsList, because maxWidth is only final once
            // every node is added; it then stretches every child, dividers included, to that
            // width.
            FillSettingsList();
            AdjustSizes();
        }

        #region Events
        private void contentPanel_SizeChanged(object sender, EventArgs e)
        {
            Size = contentPanel.Size + formPaddings;
        }

        private void SettingsFlyoutForm_SizeChanged(object sender, EventArgs e)
        {
            SetRegion();
        }

        private void SettingsFlyoutForm_Deactivate(object sender, EventArgs e)
        {
            // Hides rather than closes, so the instance and its nodes stay available for the next
            // showing.
            this.Hide();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (borderPolygon != null)
            {
                // Draw border
                e.Graphics.DrawPolygon(activeBorderPen, borderPolygon);
            }
        }

        #endregion

        #region Nodes
        private void FillSettingsList()
        {
            nodeLocation = new Point(0, 0);
            AddNode("Import", EmbeddedResources.GetString("Import"), Resource.ICO_import);
            AddNode("Export", EmbeddedResources.GetString("Export"), Resource.ICO_export);
            AddNode("Reset", EmbeddedResources.GetString("Reset"), Resource.ICO_reset);
            AddDivider();
            AddNode("Help", EmbeddedResources.GetString("Help"), Resource.ICO_help);
            AddNode("About", EmbeddedResources.GetString("About"), Resource.ICO_about);

            // When this differs from the panel's current size, contentPanel_SizeChanged fires,
            // which resizes the form and so rebuilds the region.
            contentPanel.Size = new Size(maxWidth, nodeLocation.Y);
        }

        private void AddNode(string name, string text, Image icon)
        {
            SettingsNode node = new SettingsNode(name, text, icon);
            node.Click += new EventHandler(NodeClick);
            node.Location = nodeLocation;
            contentPanel.Controls.Add(node);
            nodeLocation.Y += node.Height;
            if (node.Width > maxWidth)
                maxWidth = node.Width;
        }

        private void AddDivider()
        {
            DividerNode node = new DividerNode();
            node.Location = nodeLocation;
            contentPanel.Controls.Add(node);
            nodeLocation.Y += node.Height;
        }

        private void AdjustSizes()
        {
            foreach (Control control in contentPanel.Controls)
                control.Width = maxWidth;
        }
        #endregion

        private void SetRegion()
        {
            // Outline in client coordinates: the body runs from x = 9 to the right edge, and
            // points 2 to 4 form a notch on the left whose tip is at (-1, 14), between y = 8 and y
            // = 20.
            this.borderPolygon = new Point[]
			{
				new Point (9, 0),
				new Point (9, 8),
				new Point (-1, 14),
				new Point (9, 20),
				new Point (9, ClientSize.Height),
				new Point (ClientSize.Width, ClientSize.Height),
				new Point (ClientSize.Width, 0)
			};

            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(this.borderPolygon);
            // Clipping the window to the polygon cuts away everything left of x = 9 except the
            // notch.
            this.Region = new Region(gp);

            // The drawn outline is pulled 1 pixel inward at the right, the bottom and the notch
            // tip, because a 1-pixel line on x = ClientSize.Width or y = ClientSize.Height would
            // fall outside the client area. For a 213x191 client, the right edge is drawn at x =
            // 212.
            this.borderPolygon[1].Y += 1;
            this.borderPolygon[2].X += 1;
            this.borderPolygon[3].Y -= 1;
            this.borderPolygon[4].Y -= 1;
            this.borderPolygon[5].Y -= 1;
            this.borderPolygon[5].X -= 1;
            this.borderPolygon[6].X -= 1;
        }

        private void NodeClick(object sender, EventArgs e)
        {
            // Only AddNode subscribes this handler, so the sender is always a SettingsNode.
            SettingsNode node = (SettingsNode)sender;
            SettingSelected?.Invoke(this, node.Name);
        }
        #endregion
    }
}
