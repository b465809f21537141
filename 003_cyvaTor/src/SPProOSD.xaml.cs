/*
 * Shows a simpler on-screen display for another device id. For every non-null profile update, it
 * copies the info line and ten keyed text slots into its text blocks. Configuration changes are
 * ignored.
 */
using briteza;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using _cyvaTor;

namespace _cyvaTor
{
    /// <summary>
    /// Logique d'interaction pour SPProOSD.xaml
    /// </summary>
    public partial class SPProOSD : VirtualLCD
    {
        /// <summary>
        /// The id passed to the base selects which profile this window listens to and becomes the
        /// prefix of its generated name.
        /// </summary>
        public SPProOSD() : base(0xc629)
        {
            InitializeComponent();
        }
        protected override void OnProfileChanged(object sender, ProfileChangedEventArgs e)
        {
            if (e.Data != null)
            {
                text_infoline.Text = e.Data.Infoline;
                text_v3dk_1.Text   = e.Data.Text("v3dk_1");
                text_v3dk_2.Text  = e.Data.Text("v3dk_2");
                text_v3dk_3.Text  = e.Data.Text("v3dk_3");
                text_v3dk_4.Text  = e.Data.Text("v3dk_4");
                text_v3dk_5.Text  = e.Data.Text("v3dk_5");
                text_v3dk_6.Text  = e.Data.Text("v3dk_6");
                text_v3dk_7.Text  = e.Data.Text("v3dk_7");
                text_v3dk_8.Text  = e.Data.Text("v3dk_8");
                text_v3dk_9.Text  = e.Data.Text("v3dk_9");
                text_v3dk_10.Text = e.Data.Text("v3dk_10");
            }
        }
        protected override void OnLcdCfgChanged(object sender, LcdCfgChangedEventArgs e)
        {

        }
    }
}
