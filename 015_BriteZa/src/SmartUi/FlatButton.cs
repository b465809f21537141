/*
 * A flat-style Windows Forms button that changes its border colour, image, font and fore colour
 * while the pointer is over it, and puts them back when the pointer leaves. OnMouseEnter and
 * OnMouseLeave drive this by setting IsMouseOver. The FlatButtonAppearance wrapper made in the
 * constructor stores the hover values and passes the plain border settings on to the base
 * FlatAppearance. Padding and ImageMargin keep the caller's padding separate and push an adjusted
 * value to base.Padding. When an image and text are both present, OnPaint draws them itself,
 * cutting long text to fit with an ellipsis. WndProc keeps clicks from being lost to an unmatched
 * button-up or to mouse activation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteZa.Win32;
using Point = System.Drawing.Point;

namespace BriteZa.SmartUi {
    public class FlatButton : Button {
        /// <summary>
        /// Shows the full Text only when OnPaint had to shorten it while the pointer is over the
        /// button.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Subtracted from padding plus ImageMargin, so an ImageMargin equal to (5, 5, 3, 5) leaves
        /// base.Padding equal to the caller's padding.
        /// </summary>
        private readonly Padding defaultImageMargin = new Padding(5, 5, 3, 5);

        /// <summary>
        /// Changed only through Focus, which repaints on every change.
        /// </summary>
        private bool focus;
        /// <summary>
        /// True from a left button-down until the next left button-up, so WndProc can spot an up
        /// that had no matching down.
        /// </summary>
        private bool lbuttonDown;
        private bool isMouseOver;
        /// <summary>
        /// The normal, non-hover image, kept here while base.Image shows the hover image.
        /// </summary>
        private Image image;
        /// <summary>
        /// Padding.Empty means no image-margin adjustment is applied to base.Padding.
        /// </summary>
        private Padding imageMargin = Padding.Empty;
        /// <summary>
        /// The padding as the caller set it, before the image-margin offset is added.
        /// </summary>
        private Padding padding;
        /// <summary>
        /// The font and fore colour saved on hover so they can be restored on leave; null or Empty
        /// means nothing was swapped.
        /// </summary>
        private Font font;
        private System.Drawing.Color color = System.Drawing.Color.Empty;
        private IContainer components = null;

        /// <summary>
        /// InitializeComponent sets the base FlatStyle first, then the wrapper constructor writes
        /// its border colour to the base appearance; with Selectable off, the button cannot take
        /// focus.
        /// </summary>
        public FlatButton() {
            this.InitializeComponent();

            FlatAppearance = new FlatButtonAppearance(this);
            this.SetStyle(ControlStyles.Selectable, false);
            this.padding = base.Padding;
        }

        /// <summary>
        /// Read-only; reports the Flat style that InitializeComponent sets on the base.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FlatStyle FlatStyle {
            get { return base.FlatStyle; }
        }

        /// <summary>
        /// Serialised as Content, so the designer writes the wrapper's sub-properties instead of
        /// replacing the object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new FlatButtonAppearance FlatAppearance { get; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool Focus {
            get { return this.focus; }
            set {
                if (this.focus != value) {
                    this.focus = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The getter picks up an image set directly on the base, but only while not hovering. The
        /// setter records the normal image, and writes it to the base only when the hover image is
        /// not showing.
        /// </summary>
        public new Image Image {
            get {
                if (this.image == null && !IsMouseOver) {
                    this.image = base.Image;
                }
                return this.image;
            }
            set {
                this.image = value;

                if (!IsMouseOver) {
                    base.Image = value;
                }
            }
        }

        /// <summary>
        /// Empty restores the caller's padding. Otherwise base.Padding becomes padding + margin -
        /// (5, 5, 3, 5); for example, padding 0 with margin (10, 5, 3, 5) gives base padding (5, 0,
        /// 0, 0).
        /// </summary>
        public Padding ImageMargin {
            get { return this.imageMargin; }
            set {
                if (value == Padding.Empty) {
                    this.imageMargin = value;
                    base.Padding = this.padding;
                } else {
                    this.imageMargin = value;
                    base.Padding = this.padding + this.imageMargin - this.defaultImageMargin;
                }
                this.imageMargin = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool IsMouseOver {
            get { return isMouseOver; }
            set {
                if (isMouseOver != value) {
                    this.isMouseOver = value;

                    if (value) {
                        // isMouseOver is already true here, so the Image setter only records the
                        // normal image and leaves base.Image free for the hover image.
                        if (base.Image != null) {
                            this.Image = base.Image;
                        }

                        base.FlatAppearance.BorderColor = this.FlatAppearance.MouseOverBorderColor;

                        if (this.FlatAppearance.MouseOverImage != null) {
                            base.Image = this.FlatAppearance.MouseOverImage;
                        }

                        if (this.FlatAppearance.MouseOverFont != null) {
                            this.font = this.Font;
                            this.Font = this.FlatAppearance.MouseOverFont;
                        }

                        if (!this.FlatAppearance.MouseOverForeColor.IsEmpty) {
                            this.color = this.ForeColor;
                            this.ForeColor = this.FlatAppearance.MouseOverForeColor;
                        }
                    } else {
                        base.FlatAppearance.BorderColor = this.FlatAppearance.BorderColor;

                        // Uses the saved normal image field rather than the hover one.
                        base.Image = this.image;

                        if (!this.color.IsEmpty) {
                            this.ForeColor = this.color;
                        }

                        if (this.font != null) {
                            this.Font = this.font;
                        }
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool Selectable {
            get { return this.GetStyle(ControlStyles.Selectable); }
            set { this.SetStyle(ControlStyles.Selectable, value); }
        }

        /// <summary>
        /// Stores the raw value, then adds ImageMargin minus the default margin before passing it
        /// to the base, the same way the ImageMargin setter does.
        /// </summary>
        public new Padding Padding {
            get { return this.padding; }
            set {
                this.padding = value;
                if (this.imageMargin != Padding.Empty) {
                    value += this.imageMargin - this.defaultImageMargin;
                }
                base.Padding = value;
            }
        }

        /// <summary>
        /// Uses the base painting unless there is both an image and text. The custom path raises
        /// Paint, fills the clip area with BackColor, then draws the image and the text.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent) {
            if (base.Image == null || string.IsNullOrEmpty(this.Text)) {
                base.OnPaint(pevent);
                return;
            }

            RaisePaintEvent(this, pevent);

            using (SolidBrush brush = new SolidBrush(BackColor)) {
                pevent.Graphics.FillRectangle(brush, pevent.Graphics.ClipBounds);
            }

            Rectangle imageRectangle;

            if (base.Image != null) {
                PointF offset;

                // The offset is subtracted from point p. For MiddleCenter with margin left 5, a
                // 16×16 image and a display height of 30, p is (13, 15), so the image's top-left
                // corner lands at (5, 7).
                switch (this.ImageAlign) {
                    case ContentAlignment.TopCenter:
                        offset = new PointF(base.Image.Width / 2f, 0);
                        break;

                    case ContentAlignment.TopRight:
                        offset = new PointF(base.Image.Width, 0);
                        break;

                    case ContentAlignment.MiddleLeft:
                        offset = new PointF(0, base.Image.Height / 2f);
                        break;

                    case ContentAlignment.MiddleCenter:
                        offset = new PointF(base.Image.Width / 2f, base.Image.Height / 2f);
                        break;

                    case ContentAlignment.MiddleRight:
                        offset = new PointF(base.Image.Width, base.Image.Height / 2f);
                        break;

                    case ContentAlignment.BottomLeft:
                        offset = new PointF(0, base.Image.Height);
                        break;

                    case ContentAlignment.BottomCenter:
                        offset = new PointF(base.Image.Width / 2f, base.Image.Height);
                        break;

                    case ContentAlignment.BottomRight:
                        offset = new PointF(base.Image.Width, base.Image.Height);
                        break;

                    default:
                        offset = new PointF(0, 0);
                        break;
                }

                // Any TextImageRelation other than ImageBeforeText throws here.
                if (!string.IsNullOrEmpty(this.Text) && this.TextImageRelation != TextImageRelation.ImageBeforeText) {
                    throw new NotImplementedException(
                        "Only TextImageRelation.ImageBeforeText has been implemented: YOU WILL NEED TO DO IT YOURSELF.");
                }

                PointF p = new PointF(this.ImageMargin.Left + base.Image.Width / 2f, DisplayRectangle.Height / 2f);
                imageRectangle = new Rectangle(Point.Round(p - new SizeF(offset)), base.Image.Size);

                // Only PixelOffsetMode is saved and put back; the other quality settings stay on
                // the Graphics.
                PixelOffsetMode po = pevent.Graphics.PixelOffsetMode;
                pevent.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
                pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                pevent.Graphics.CompositingQuality = CompositingQuality.HighQuality;
                pevent.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                pevent.Graphics.DrawImage(base.Image, imageRectangle);
                pevent.Graphics.PixelOffsetMode = po;
            } else {
                imageRectangle = new Rectangle();
            }

            // The text box starts to the right of the image plus imageMargin.Right, is centred on
            // the font height using integer halving, and takes the rest of the display width.
            if (!string.IsNullOrEmpty(this.Text)) {
                RectangleF r = new RectangleF(
                    imageRectangle.Left + imageRectangle.Width + this.imageMargin.Right,
                    (DisplayRectangle.Height - Font.Height) / 2,
                    DisplayRectangle.Width - (imageRectangle.Width + imageMargin.Right), Font.Height);
                bool appendEllipsis = false;
                string text = this.Text;

                pevent.Graphics.PageUnit = GraphicsUnit.Pixel;
                pevent.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                // Measures the full Text in one line, with no wrapping, using the typographic
                // format that the drawing also uses.
                float length = pevent.Graphics.MeasureString(this.Text, this.Font, int.MaxValue, StringFormat.GenericTypographic)
                   .Width;

                if (length > r.Width) {
                    appendEllipsis = true;

                    // The target is the available width plus half an average character width. For
                    // 20 characters measuring 200 with a width of 100, the target is 105 and the
                    // first guess is 20×105/200 − 2 = 8 characters.
                    float targetLength = r.Width + (length / this.Text.Length) / 2;
                    int expectedLength = Math.Max(0, (int)(this.Text.Length * targetLength / length) - 2);

                    string rest = "…" + this.Text.Substring(0, expectedLength);
                    float restLength = pevent.Graphics.MeasureString(rest, this.Font, int.MaxValue, StringFormat.GenericTypographic)
                       .Width;

                    // Grows the prefix one character at a time until it reaches the target, then
                    // keeps one character fewer and puts the ellipsis at the end.
                    if (restLength < targetLength) {
                        while (restLength < targetLength) {
                            rest += this.Text[expectedLength];
                            restLength = pevent.Graphics.MeasureString(rest, this.Font, int.MaxValue, StringFormat.GenericTypographic)
                               .Width;
                            expectedLength++;
                        }
                        text = this.Text.Substring(0, expectedLength - 1) + "…";
                    } else {
                        // Shrinks the prefix from its end until it fits the target; the kept
                        // length is clamped at zero.
                        if (restLength > targetLength) {
                            while (rest.Length > 0 && restLength > targetLength) {
                                rest = rest.Substring(0, rest.Length - 1);
                                restLength = pevent.Graphics.MeasureString(rest, this.Font, int.MaxValue, StringFormat.GenericTypographic)
                                   .Width;
                                expectedLength--;
                            }
                        }
                        text = this.Text.Substring(0, Math.Max(0, expectedLength)) + "…";
                    }
                }

                using (SolidBrush brush = new SolidBrush(this.ForeColor)) {
                    // Draws with ClearTypeGridFit, although the measuring above was done with
                    // AntiAlias.
                    pevent.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    pevent.Graphics.DrawString(text, Font, brush, r.Location, StringFormat.GenericTypographic);
                }
                // Passing null clears the tooltip when the text fits or the pointer is elsewhere.
                this.toolTip.SetToolTip(this, IsMouseOver && appendEllipsis ? this.Text : null);
            }
        }

        protected override void WndProc(ref Message m) {
            if (m.Msg == (int)WM.LeftButtonUp) {
                if (!this.lbuttonDown) {
                    // A button-up without a preceding button-down gets a simulated
                    // button-down first so that the click is still raised.
                    m.Msg = (int)WM.LeftButtonDown;
                    base.WndProc(ref m);
                    m.Msg = (int)WM.LeftButtonUp;
                }
                this.lbuttonDown = false;
            } else if (m.Msg == (int)WM.LeftButtonDown) {
                this.lbuttonDown = true;
            }

            // The real message reaches the base after any simulated button-down, so the base
            // always sees a down before an up.
            base.WndProc(ref m);

            if (m.Msg == (int)WM.MouseActivate) {
                /*
				 * Activation codes that eat the mouse message are replaced by the
				 * matching codes that pass it on, so the click still reaches the button.
				 * 
				 * Reference: http://support.microsoft.com/kb/97148 
				 */
                if (m.Result == new IntPtr(2)) // MA_ACTIVATEANDEAT
                    m.Result = new IntPtr(1); // MA_ACTIVATE
                else if (m.Result == new IntPtr(4)) // MA_NOACTIVATEANDEAT
                    m.Result = new IntPtr(3); // MA_NOACTIVATE
            }
        }

        /// <summary>
        /// Clearing IsMouseOver restores the normal look.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            this.IsMouseOver = false;
        }

        /// <summary>
        /// Setting IsMouseOver applies the hover look.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            this.IsMouseOver = true;
        }

        /// <summary>
        /// components is never assigned in this class, so only the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The only place FlatStyle is written, because the public FlatStyle has no setter.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // FlatButton
            // 
            base.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ResumeLayout(false);
        }
    }
}
