using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Button of the radial menu editor that shows the menu icon centred; while the mouse is over
    /// it, HoverBackColor is painted over the back colour. ImageSize is the size the icon is
    /// rendered at.
    /// </summary>
    public class IconSelectorButton : Control
    {
        private Image image;
        private bool hover;

        public IconSelectorButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            Cursor = Cursors.Hand;
        }

        public Color HoverBackColor { get; set; }

        public Size ImageSize { get; set; } = new Size(24, 24);

        public Image Image
        {
            get => image;
            set
            {
                image = value;
                Invalidate();
            }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            hover = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (hover)
            {
                using (var brush = new SolidBrush(HoverBackColor))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
            if (image != null)
            {
                e.Graphics.DrawImage(image, (Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
            }
        }
    }
}
