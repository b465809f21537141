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
            BackColor = Color.FromArgb(250, 243, 245);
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
