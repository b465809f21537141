/*
 * Two owner-drawn WinForms controls for a settings list: an entry that shows an icon followed by
 * text, and a horizontal divider. Both turn on user painting with double buffering and draw
 * everything in OnPaint. SettingsNode sets its size and text area once, in its constructor, from
 * the measured width of its text. Its background switches between white and light gray as the
 * mouse enters and leaves.
 */
namespace _telraNo
{
    using System.Drawing;
    using System.Windows.Forms;

    public class SettingsNode : Control
    {
        private const int leftMargin = 15;
        private const int imageWidth = 20;
        private const int imageHeight = 20;
        private const int textHeight = 20;
        private const int imageAndTextMargin = 6;
        private const int topMargin = 5;
        private const int bottomMargin = 5;
        private const int rightMargin = 13;
        private const int controlHeight = 30;

        private static readonly Color regularColor = Color.White;
        private static readonly Color hoverColor = Color.FromArgb(235, 235, 235);

        private static readonly Brush textBrush = Brushes.Black;
        /// <summary>
        /// The icon is always drawn in a fixed 20x20 box, 15 px from the left and 5 px from the
        /// top.
        /// </summary>
        private static readonly Rectangle imageRect = new Rectangle(leftMargin, topMargin, imageWidth, imageHeight);

        private static readonly StringFormat stringFormat;

        private Rectangle textRect;
        private bool isHovered = false;

        public string NodeText { get; private set; }
        public Image RegularImage { get; private set; }

        public bool IsHovered
        {
            get
            {
                return isHovered;
            }
            set
            {
                isHovered = value;
                // The background color is the only visual change on hover; paint code does not
                // read isHovered.
                BackColor = isHovered ? hoverColor : regularColor;
            }
        }

        static SettingsNode()
        {
            stringFormat = new StringFormat();

            stringFormat.Alignment = StringAlignment.Near;
            stringFormat.LineAlignment = StringAlignment.Center;
        }

        public SettingsNode(string name, string text, Image icon)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);

            Name = name;
            NodeText = text;
            RegularImage = icon;
            // Font has to be set before SetSize, because SetSize measures the text with this font.
            Font = new Font("Tahoma", 12.0f, FontStyle.Regular, GraphicsUnit.Pixel);

            SetSize();
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);

            IsHovered = true;
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);

            IsHovered = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.DrawImage(this.RegularImage, imageRect);
            // textRect starts at x = 15 + 20 + 6 = 41, just right of the icon, and is 20 px tall
            // at y = 5.
            TextRenderer.DrawText(e.Graphics, this.NodeText, Font, textRect, SystemColors.ControlText);
        }

        private void SetSize()
        {
            Size textSize = TextRenderer.MeasureText(NodeText, Font);

            // Width follows the text, but height is fixed at controlHeight, whatever the font
            // size.
            Size = CalculateSize(textSize);

            textRect = new Rectangle(leftMargin + imageWidth + imageAndTextMargin, topMargin, textSize.Width, textHeight);
        }

        private Size CalculateSize(Size textSize)
        {
            // For a text 100 px wide the width is 15 + 20 + 6 + 100 + 13 = 154, and the height is
            // 30.
            return new Size(leftMargin + imageWidth + imageAndTextMargin + textSize.Width + rightMargin, controlHeight);
        }
    }

    public class DividerNode : Control
    {
        private const int topMargin = 10;
        private const int bottomMargin = 10;
        private const int lineWidth = 1;

        private static readonly Pen dividerPen = new Pen(Color.FromArgb(217, 217, 217));

        public int ControlHeight
        {
            get
            {
                // 10 + 10 + 1 gives a divider 21 px tall.
                return topMargin + bottomMargin + lineWidth;
            }
        }

        public DividerNode()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);

            this.Height = this.ControlHeight;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The line runs across the full current width at y = topMargin, so it redraws at the
            // new width after a resize.
            e.Graphics.DrawLine(dividerPen, new Point(0, topMargin), new Point(Width, topMargin));
        }
    }
}
