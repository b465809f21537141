using System.Collections.Generic;
using System.Windows.Controls;

namespace BriteZa.VirtualLCD
{
    /// <summary>
    /// On-screen display of the four function keys of the SpaceMouse Pro family (pids C62B, C631, C632, C638).
    /// </summary>
    public partial class SMPOSD : HeadUpDisplay
    {
        public SMPOSD(int pid)
          : base(pid)
        {
            InitializeComponent();
            Border = Canvas;

            // Keys match the x:Name of each button Border.
            ButtonControls = new Dictionary<string, (Border, TextBlock, Image)>
            {
                { "V3DK_1", (V3DK_1, V3DK_1_Text, V3DK_1_Image) },
                { "V3DK_2", (V3DK_2, V3DK_2_Text, V3DK_2_Image) },
                { "V3DK_3", (V3DK_3, V3DK_3_Text, V3DK_3_Image) },
                { "V3DK_4", (V3DK_4, V3DK_4_Text, V3DK_4_Image) },
            };
        }

        protected override void OnLayoutChanged(BriteZa.Lcd.LayoutChangedEventArgs e)
        {
        }
    }
}
