/*
 * Draws one selectable 200×150 device tile, with the product's picture above its name, for
 * DeviceFlyoutForm's grid. The constructor fetches the name and picture through DeviceHelper. It
 * scales the picture to fit a 200×120 box, keeping its proportions, and centres it. The name box
 * grows upward when the wrapped name needs more height. Background colour follows the hover and
 * selected flags, and CompareTo orders tiles by a fixed list of product IDs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class DeviceNode : Control, IComparable<DeviceNode>
    {
        /// <summary>
        /// Display order for tiles; CompareTo uses an ID's position here.
        /// </summary>
        private static readonly string[] DevicesSequence = new string[] {
            // 3DC
            "c636",
            "c63c",
            "c633",
            // 2DC
            "c629",
            // UR
            "c631",
            "c62b",
            "c62e",
            // 3DM
            "c635",
            "c626",
            "c628",
            // 3DM Pro
            "c650",
            "c651",
            "c654",
            // Wired kb
            "c62c",
            // Universal Receiver / Wireless DMC
            "c664",
            "c668",
            // Wireless DMC
            "c665",
            // 3DM Enterprise
            "c652"
        };

        private static readonly Color RegularColor = Color.White;
        private static readonly Color ActiveColor = Color.FromArgb(213, 213, 213);
        private static readonly Color HoverColor = Color.FromArgb(235, 235, 235);

        private bool isHovered = false;
        private bool isSelected = false;

        /// <summary>
        /// Name area along the bottom of the tile; the constructor may move its top up while its
        /// bottom stays at 143.
        /// </summary>
        private readonly Rectangle textRect = new Rectangle(0, 123, 200, 20);
        private readonly static Brush TextBrush = Brushes.Black;
        private static readonly StringFormat StringFormat = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

        public DeviceNode(string pid)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel);
            this.Size = new Size(200, 150);

            PID = pid;
            DeviceName = DeviceHelper.GetProductName(pid);
            DeviceIcon = DeviceHelper.GetProductPicture(pid);

            // Fit image to rectangle only if format is different
            var imgSize = DeviceIcon.GetBounds(ref this.graphicsUnit);

            // Field initializers run before this body, so imageRect is still the full 200×120 box
            // here. Example: a 400×200 picture gives ratios 0.5 and 0.6, scale 0.5, size 200×100
            // and Y offset (120−100)/2 = 10.
            var ratio = new SizeF(this.imageRect.Width / imgSize.Width, this.imageRect.Height / imgSize.Height);
            var scale = Math.Min(ratio.Width, ratio.Height);

            // Multiply the size by the fit ratio so the image fits the target area.
            imgSize.Width *= scale;
            imgSize.Height *= scale;

            // Only an axis with spare room is offset; the other keeps the origin GetBounds
            // reported.
            if (imgSize.Width != this.imageRect.Width)
            {
                imgSize.X = (this.imageRect.Width - imgSize.Width)/2; // Use float
            }
            if (imgSize.Height != this.imageRect.Height)
            {
                imgSize.Y = (this.imageRect.Height - imgSize.Height)/2;
            }

            this.imageRect = imgSize;

            // Fit text to rectangle
            if (!string.IsNullOrEmpty(DeviceName))
            {
                const TextFormatFlags FormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak;
                var textSize = TextRenderer.MeasureText(DeviceName, this.Font, new Size(this.textRect.Width, int.MaxValue), FormatFlags);
                // Taller wrapped text moves the top up by the excess: a 40-pixel text gives Y 103
                // and height 40, keeping the bottom at 143.
                if (textSize.Height > textRect.Height)
                {
                    this.textRect.Y -= textSize.Height - this.textRect.Height;
                    this.textRect.Height = textSize.Height;
                }
            }
        }
        
        public string PID { get; private set; }
        public string DeviceName { get; private set; }
        public Image DeviceIcon { get; private set; }
        
        private readonly GraphicsUnit graphicsUnit = GraphicsUnit.Pixel;
        private readonly RectangleF imageRect = new RectangleF(0, 0, 200, 120);

        /// <summary>
        /// Selection outranks hover when the background is set here, but OnMouseEnter still shows
        /// the hover colour on a selected tile until the pointer leaves.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                BackColor = isSelected ? ActiveColor : isHovered ? HoverColor : RegularColor;
            }
        }

        /// <summary>
        /// IDs absent from DevicesSequence get −1 and sort ahead of every listed ID; List.Sort is
        /// unstable, so such IDs may come in any order among themselves.
        /// </summary>
        public int CompareTo(DeviceNode other)
        {
            var index1 = Array.IndexOf(DevicesSequence, PID);
            var index2 = Array.IndexOf(DevicesSequence, other.PID);
            return index1.CompareTo(index2);
        }
        
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            this.isHovered = true;
            BackColor = HoverColor;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            this.isHovered = false;
            BackColor = this.isSelected ? ActiveColor : RegularColor;
        }
        
        /// <summary>
        /// Quality settings are applied before the base call and the drawing; the name is centred
        /// in textRect both ways.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            base.OnPaint(e);
            
            e.Graphics.DrawImage(DeviceIcon, imageRect);
            e.Graphics.DrawString(DeviceName, Font, TextBrush, textRect, StringFormat);
        }
    }
}
