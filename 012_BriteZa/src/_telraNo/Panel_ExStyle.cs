/*
 * A Panel whose extended styles, limited to the composited, no-activate and topmost bits, are
 * merged into CreateParams when its handle is created. Any other bit makes the constructor throw
 * ArgumentOutOfRangeException, and the style cannot change after construction.
 */
using System;
using System.Windows.Forms;

namespace _telraNo
{
    public class Panel_ExStyle :System.Windows.Forms.Panel
    {
        private int ExStyle;

        public Panel_ExStyle(int exstyle)
        {
            ExStyle = exstyle & (NativeMethods.WS_EX_COMPOSITED | NativeMethods.WS_EX_NOACTIVATE
                                | NativeMethods.WS_EX_TOPMOST);
            if (ExStyle != exstyle)
                throw new System.ArgumentOutOfRangeException("Unknown extended style");
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                System.Windows.Forms.CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= ExStyle;
                return createParams;
            }
        }
    }
}
