using System.Drawing;
using System.Windows.Forms;

namespace _dorbeTo
{
    /// <summary>
    /// Read-only rich text (the RTF strings) drawn over the panel's background like a label.
    /// </summary>
    public class TransparentLabel : RichTextBox
    {
        public TransparentLabel()
        {
            ReadOnly = true;
            TabStop = false;
            BorderStyle = BorderStyle.None;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        /// <summary>
        /// One that has no text when it appears shows nothing, so that what lies beneath stays
        /// visible.
        /// </summary>
        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            if (TextLength == 0)
                Visible = false;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= NativeMethods.WS_EX_TRANSPARENT;
                return cp;
            }
        }
    }
}
