/*
 * Panel whose native window is created with extra extended window styles, limited to TopMost,
 * Composited and NoActivate. It can also raise PropertyChanged for derived properties.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriteZa.Win32;

namespace BriteZa.SmartUi
{
    public class Panel_ExStyle : Panel, INotifyPropertyChanged
    {
        readonly WindowExStyles extendedStyle;

        public Panel_ExStyle(WindowExStyles exStyle)
        {
            // Masking and comparing rejects any other bit: Composited alone passes, but adding any
            // other flag throws.
            extendedStyle = exStyle & (WindowExStyles.TopMost | WindowExStyles.Composited | WindowExStyles.NoActivate);

			if (extendedStyle != exStyle)
			{
                throw new ArgumentOutOfRangeException("Unknown extended style");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;

                // Added on top of the base styles each time the window handle is created.
                cp.ExStyle |= (int)extendedStyle;

                return cp;
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
