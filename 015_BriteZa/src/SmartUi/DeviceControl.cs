/*
 * Implements a fixed 200×150 tile control that shows one product's picture above its name and
 * reflects hover and selection through its background colour. The constructor fetches the name and
 * picture from DeviceHelper by product ID, then fits the picture into the image area and grows the
 * text area upward to fit the name once, so painting only draws into the precomputed rectangles.
 * CompareTo lets a list of tiles be sorted in the fixed order of DevicesSequence.
 * DeviceSelectEventArgs carries one tile as the payload of a selection event.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class DeviceNode : Control, IComparable<DeviceNode>
    {
        public DeviceNode(string pid)
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);

            this.Font = new Font("Tahoma", 12.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            Size = new Size(200, 150);
            
            this.PID = pid;
            this.DeviceName = DeviceHelper.GetProductName(pid);
            this.DeviceIcon = DeviceHelper.GetProductPicture(pid);

            // Field initializers run before this body, so imageRect starts as 200×120 here. Worked
            // example: a 400×200 picture gives scale (0.5, 0.6), ratio 0.5, size 200×100, X stays
            // 0 and Y becomes (120−100)/2 = 10.
            RectangleF bounds = DeviceIcon.GetBounds(ref graphicsUnit);
            SizeF scale = new SizeF(imageRect.Width / bounds.Width, imageRect.Height / bounds.Height);
            float ratio = Math.Min(scale.Width, scale.Height);
            bounds.Size = new SizeF(bounds.Width * ratio, bounds.Height * ratio);
            // Only the axis that did not fill the area gets centred, because the smaller ratio
            // makes the other axis match exactly.
            if (bounds.Width != imageRect.Width)
                bounds.X = (imageRect.Width - bounds.Width) / 2.0f;
            if (bounds.Height != imageRect.Height)
                bounds.Y = (imageRect.Height - bounds.Height) / 2.0f;
            imageRect = bounds;

            if (!string.IsNullOrEmpty(DeviceName))
            {
                const TextFormatFlags textFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak;
                Size size = TextRenderer.MeasureText(this.DeviceName, this.Font, new Size(textRect.Width, int.MaxValue), textFormatFlags);
                // The bottom edge stays at 143: a 40-pixel-high name moves Y from 123 to 103 and
                // sets Height to 40.
                if (size.Height > textRect.Height)
                {
                    textRect.Y -= size.Height - textRect.Height;
                    textRect.Height = size.Height;
                }
            }
        }

        /// <summary>
        /// Sort order for CompareTo; a PID's position here is its rank.
        /// </summary>
        private static readonly string[] DevicesSequence =
        {
            "c636",
            "c63c",
            "c633",
            "c629",
            "c631",
            "c62b",
            "c62e",
            "c635",
            "c626",
            "c628",
            "c650",
            "c651",
            "c654",
            "c62c",
            "c664",
            "c668",
            "c665",
            "c652",
        };

        private static readonly Color RegularColor = Color.White;
        private static readonly Color ActiveColor = Color.FromArgb(213, 213, 213);
        private static readonly Color HoverColor = Color.FromArgb(235, 235, 235);

        private bool isHovered = false;
        private bool isSelected = false;

        /// <summary>
        /// Readonly fields are still reassigned in the constructor; after construction they stay
        /// fixed.
        /// </summary>
        private readonly Rectangle textRect = new Rectangle(0, 123, 200, 20);
        private readonly GraphicsUnit graphicsUnit = GraphicsUnit.Pixel;
        private readonly RectangleF imageRect = new RectangleF(0, 0, 200, 120);

        private static readonly Brush TextBrush = Brushes.Black;

        private static readonly StringFormat StringFormat = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
        };

        /// <summary>
        /// A PID not in DevicesSequence gets index −1 and so sorts before every listed PID. A null
        /// other throws on other.PID.
        /// </summary>
        public int CompareTo(DeviceNode other)
        {
            return Array.IndexOf(DevicesSequence, this.PID).CompareTo(Array.IndexOf(DevicesSequence, other.PID));
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            isHovered = true;
            // Hover colour always wins on entry, even over the selected colour.
            BackColor = HoverColor;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            isHovered = false;
            // On leaving, the selected colour is restored if the tile is still selected.
            BackColor = isSelected ? ActiveColor : RegularColor;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The quality settings are applied before base.OnPaint, so Paint event handlers raised
            // there draw with them too.
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            base.OnPaint(e);

            e.Graphics.DrawImage(DeviceIcon, imageRect);
            // Draws the name centred in textRect, which the constructor may have enlarged to fit
            // wrapped text.
            e.Graphics.DrawString(this.DeviceName, this.Font, TextBrush, textRect, StringFormat);
            
        }

        public string PID { get; private set; }

        public string DeviceName { get; private set; }

        public Image DeviceIcon { get; private set; }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // When the selection changes, the selected colour takes priority over hover.
                BackColor = isSelected ? ActiveColor : isHovered ? HoverColor : RegularColor;
            }
        }
    }

    public class DeviceSelectEventArgs : EventArgs
    {
        public DeviceSelectEventArgs(DeviceNode deviceNode)
        {
            this.Node = deviceNode;
        }

        public DeviceNode Node { get; private set; }
    }
}
