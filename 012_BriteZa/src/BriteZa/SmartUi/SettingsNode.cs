/*
 * Draws a single clickable menu row itself: a 20x20 icon followed by one line of text, on a
 * background that turns light grey while the mouse is over it. The row's width is recomputed from
 * the measured text whenever Text is set, and its height is fixed at 30 pixels. A disabled row
 * draws its icon through the disabled-image helper and its text in the gray text colour.
 */
using SysDraw = System.Drawing;
using BriteZa.Win32;
using SysHost = System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class SettingsNode : SysHost.Control
    {
        private SysDraw.Rectangle textRect;
        private SysDraw.Image image;
        private bool hover;
        private static readonly SysDraw.Color RegularColor = SysDraw.Color.White;
        private static readonly SysDraw.Color HoverColor = SysDraw.Color.FromArgb(0xeb, 0xeb, 0xeb);


        //Text
        //Image
        //  20x20 px
        //  left margin 15px
        //  right margin 6 px
        //Margins internal
        //  top 5 px
        //  right 13 px

        private const int LeftMargin = 15;
        private const int ImageWidth = 20;
        private const int ImageHeight = 20;
        private const int TextHeight = 20;
        private const int ImageAndTextMargin = 6;
        private const int TopMargin = 5;
        private const int RightMargin = 13;
        private const int ControlHeight = 30;

        //Used for drawing 
        private static readonly SysDraw.Rectangle ImageRect =
            new SysDraw.Rectangle(LeftMargin, TopMargin, ImageWidth, ImageHeight);

        public SettingsNode()
        {
            SetStyle(SysHost.ControlStyles.UserPaint | SysHost.ControlStyles.OptimizedDoubleBuffer, true);

            // Set before SetSize so measurements use this 12-pixel font.
            this.Font = new SysDraw.Font("Tahoma", 12, SysDraw.FontStyle.Regular, SysDraw.GraphicsUnit.Pixel);

            SetSize();
        }

        public new string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                // Resizing on each assignment keeps the row wide enough for its text; for example,
                // text measuring 60 pixels gives 15+20+6+60+13 = 114.
                SetSize();
            }
        }

        public SysDraw.Image Image
        {
            get => image;
            // Keeps the value returned by Resize for the 20x20 icon box, and null stays null.
            set { image = value?.Resize(ImageWidth, ImageHeight); }
        }

        public bool Hover
        {
            get => hover;
            private set
            {
                hover = value;
                // Changing BackColor repaints the control, so hover feedback needs no explicit
                // Invalidate.
                this.BackColor = hover ? HoverColor : RegularColor;
            }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            this.Hover = true;
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            this.Hover = false;
        }

        protected override void OnPaint(SysHost.PaintEventArgs e)
        {
            base.OnPaint(e);

            SysDraw.Color textColor = SysDraw.SystemColors.ControlText;

            if (!this.Enabled)
            {
                textColor = SysDraw.SystemColors.GrayText;
                // A node without an image draws only its text.
                if (this.Image != null)
                    SysHost.ControlPaint.DrawImageDisabled(e.Graphics, this.Image, ImageRect.Left, ImageRect.Top, this.BackColor);
            }
            else if (this.Image != null)
            {
                e.Graphics.DrawImage(this.Image, ImageRect);
            }
            
            //Easier to use static method when manualy drawing. If we would use a Label
            //control for text, that would be disabled when control is disabled.
            SysHost.TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRect,
                textColor);
        }

        private void SetSize()
        {
            var textSize = SysHost.TextRenderer.MeasureText(this.Text, this.Font);
            this.Size = CalculateSize(textSize);
            // The text starts right of the icon and its gap, at x=41, five pixels down, and is as
            // wide as the measured text.
            this.textRect = new SysDraw.Rectangle(LeftMargin + ImageWidth + ImageAndTextMargin, TopMargin, 
                textSize.Width, TextHeight);
        }

        private SysDraw.Size CalculateSize(SysDraw.Size textSize)
        {
            // Width is the sum of left margin, icon, gap, text and right margin; height doesn't
            // depend on the text.
            return new SysDraw.Size(LeftMargin + ImageWidth + ImageAndTextMargin + textSize.Width + RightMargin, 
                ControlHeight);
        }

    }
}
