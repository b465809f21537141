using System.Windows.Forms;

namespace _telraNo
{
    public class NoPaddingLabel : Label
    {
        /// <summary>
        /// Gets or sets a value that indicates whether to format
        /// the text with right alignment.
        /// </summary>
        /// <value>True if right text alignment.</value>
        public bool RightAlignment
        {
            get { return (flags & TextFormatFlags.Right) == TextFormatFlags.Right; }
            set 
            {
				if (value)
                    this.flags |= TextFormatFlags.Right;
                else 
                    this.flags &= ~TextFormatFlags.Right;
				this.Invalidate();
            }
        }

        private ToolTip toolTip = new ToolTip();
        /// <summary>
        /// NoPrefix keeps an ampersand in the text literal instead of turning it into a mnemonic
        /// underline.
        /// </summary>
        private TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
        private System.ComponentModel.IContainer components = null;

        public NoPaddingLabel()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Measured with unbounded size and the same flags used for drawing, so the width is
            // the full unclipped text width.
            var rect = TextRenderer.MeasureText(e.Graphics, this.Text, this.Font, new System.Drawing.Size(int.MaxValue, int.MaxValue), flags);
            // The tooltip carries the full text only when it does not fit the client width and is
            // shown with an ellipsis; otherwise it is cleared.
            this.toolTip.SetToolTip(this, rect.Width > this.ClientRectangle.Width ? this.Text : null);
            // NoPadding and EndEllipsis in the flags draw the text flush to the edges on one line,
            // truncating with an ellipsis instead of wrapping.
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, this.ClientRectangle, this.ForeColor, System.Drawing.Color.Transparent, flags);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
