/*
 * Shows a borderless, topmost pop-up that lists setting entries stacked in a content panel, shaped
 * with an arrow pointing left. Entries and dividers are placed top to bottom as they are added,
 * and the panel is sized to the full stack and the widest entry; every entry is then widened to
 * match. Panel size drives form size, and form size drives the clipping region and the border
 * outline. Clicking an entry hides the form and raises SettingSelected with that entry's name, and
 * losing activation also hides it.
 */
using System;
using System.Drawing;
using BriteZa.Win32;
using Label = System.Windows.Forms.Label;
using Point = System.Drawing.Point;
using BriteZa.SVG;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace BriteZa.SmartUi
{
    public partial class SettingsFlyoutForm : Form_ExStyle
    {
        /// <summary>
        /// Added to the panel size to give the form size; for example, a 200x201 panel gives a
        /// 211x223 form, and with no border Size equals ClientSize.
        /// </summary>
        private readonly Size formPaddings = new Size(11, 22);
        private readonly Pen activeBorderPen = new Pen(Color.FromArgb(0x66, 0x66, 0x66));

        /// <summary>
        /// Widest entry added so far; AdjustSizes stretches every control to this width.
        /// </summary>
        private int maxWidth;
        /// <summary>
        /// Top-left corner for the next entry; its Y grows by each added control's height.
        /// </summary>
        private Point nodeLocation;
        private Point[] borderPolygon;

        public SettingsFlyoutForm() : base(WindowExStyles.TopMost)
        {
            this.InitializeComponent();
            this.StartPosition = FormStartPosition.Manual;

            this.FillSettingsList();
            // Must follow FillSettingsList, which computes maxWidth.
            this.AdjustSizes();
        }

        public event EventHandler<SettingSelectedEventArgs> SettingSelected;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (borderPolygon != null)
            {
                e.Graphics.DrawPolygon(activeBorderPen, borderPolygon);
            }
        }

        private void ContentPanel_SizeChanged(object sender, EventArgs e)
        {
            this.Size = contentPanel.Size + formPaddings;
        }

        private void SettingsFlyoutForm_SizeChanged(object sender, EventArgs e)
        {
            SetRegion();
        }

        private void SettingsFlyoutForm_Deactivate(object sender, EventArgs e)
        {
            Hide();
        }

        private void FillSettingsList()
        {
            nodeLocation = new Point(0, 0);

            //Important! Don't change the name of Nodes. It is name of string resource using for
            //localization.
            this.AddNode("Import", EmbeddedResources.GetString("Import"), BriteZa.SmartUi.Resource.ICO_import);
            this.AddNode("Export", EmbeddedResources.GetString("Export"), BriteZa.SmartUi.Resource.ICO_export);
            this.AddNode("Reset", EmbeddedResources.GetString("Reset"), BriteZa.SmartUi.Resource.ICO_reset);
            this.AddDivider();

            if (CmdLineArgs.Edit)
            {
                this.AddNode("ExportDefaults", EmbeddedResources.GetString("ExportDefaults"), BriteZa.SmartUi.Resource.ICO_export);
                this.AddDivider();
            }

            SvgImage icon = SvgImage.FromBuffer(Resource.ic_fluent_headset_16_filled);
            icon.DesiredSize = new SizeF(20, 20);

            SettingsNode manualsNode = this.AddNode("Manuals", EmbeddedResources.GetString("Manuals"),
                BriteZa.SmartUi.Resource.ICO_help);

            // Enabled follows ViewModel.Product, and Never means the control never writes back to
            // the view model.
            Binding binding = new Binding(nameof(manualsNode.Enabled), App.ViewModel, nameof(ViewModel.Product), 
                    formattingEnabled: true, DataSourceUpdateMode.Never);

            // This Format event handler will be used to modify value, that will be set to Enabled property of this control
            binding.Format += (_, e) => e.Value = !string.IsNullOrEmpty((string)e.Value);

            manualsNode.DataBindings.Add(binding);

            this.AddNode("Support", EmbeddedResources.GetString("Support"), icon.Image);

            this.AddNode("About", EmbeddedResources.GetString("About"), BriteZa.SmartUi.Resource.ICO_about);

            // Without edit mode the stack is three 30-pixel entries, a 21-pixel divider and three
            // more entries, 201 pixels in all; edit mode adds 51. Setting the size triggers
            // ContentPanel_SizeChanged, which resizes the form.
            this.contentPanel.Size = new Size(maxWidth, nodeLocation.Y);
        }

        private SettingsNode AddNode(string name, string text, System.Drawing.Image icon)
        {
            SettingsNode node = new SettingsNode()
            {
                Name = name,
                Text = text,
                Image = icon,
                Location = nodeLocation
            };

            node.Click += this.NodeClick;

            this.contentPanel.Controls.Add(node);

            nodeLocation.Y += node.Height;

            if (node.Width > maxWidth)
            {
                maxWidth = node.Width;
            }

            return node;
        }

        private void AddDivider()
        {
            DividerNode divider = new DividerNode();
            divider.Location = nodeLocation;
            this.contentPanel.Controls.Add(divider);
            nodeLocation.Y += divider.Height;
        }

        private void AdjustSizes()
        {
            foreach (Control ctrl in this.contentPanel.Controls)
            {
                ctrl.Width = maxWidth;
            }
        }

        private void SetRegion()
        {
            // The outline has a notch on the left: the side runs down x=9, juts out to a tip at
            // (-1,14) between y=8 and y=20, then follows the bottom, right and top edges.
            borderPolygon = new[]
            {
                new Point(9, 0),
                new Point(9, 8),
                new Point(-1, 14),
                new Point(9, 20),
                new Point(9, ClientSize.Height),
                new Point(ClientSize.Width, ClientSize.Height),
                new Point(ClientSize.Width, 0)
            };

            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(borderPolygon);

            // Note: Region of the form doesn't affect the Width/Height properties
            this.Region = new Region(path);

            // After the region is set, the outline's bottom, right and arrow points move one pixel
            // inward, because a 1-pixel border drawn at Width or Height would fall outside the
            // visible client pixels.
            borderPolygon[1].Y += 1;
            borderPolygon[2].X += 1;
            borderPolygon[3].Y -= 1;
            borderPolygon[4].Y -= 1;
            borderPolygon[5].Y -= 1;
            borderPolygon[5].X -= 1;
            borderPolygon[6].X -= 1;
        }

        private void NodeClick(object sender, EventArgs e)
        {
            if (sender is SettingsNode node)
            {
                // The form hides before the event is raised, and BeginInvoke queues the event to
                // run after this click handler returns.
                Hide();

                //Directly raising a SettingsFlyoutForm.Click event causes an access violation exception.
                this.BeginInvoke(new Action(() =>
                    SettingSelected?.Invoke(this, new SettingSelectedEventArgs(node.Name))));
            }
        }
    }
}
