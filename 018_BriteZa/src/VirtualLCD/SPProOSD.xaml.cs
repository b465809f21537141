namespace BriteZa.VirtualLCD
{
    /// <summary>
    /// SPProOSD.xaml 的互動邏輯
    /// </summary>
    public partial class SPProOSD : HeadUpDisplay
    {
        /// <summary>
        /// SPProOSD
        /// </summary>
        public SPProOSD()
          : base(50729)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// OnProfileChanged
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnProfileChanged(ProfileChangedEventArgs e)
        {
            // Unlike the other panel, this override does not call the base handler before this
            // check.
            if (IsClosed)
                return;

            // With no data, every text box keeps its previous contents.
            if (e?.Data is object)
            {
                text_infoline.Text = e.Data.InfoLine;

                // Labels 11 and 12 have no text box in this layout, so only 1 to 10 are filled.
                text_v3dk_1.Text = e.Data.GetText("V3DK_1");
                text_v3dk_2.Text = e.Data.GetText("V3DK_2");
                text_v3dk_3.Text = e.Data.GetText("V3DK_3");
                text_v3dk_4.Text = e.Data.GetText("V3DK_4");
                text_v3dk_5.Text = e.Data.GetText("V3DK_5");
                text_v3dk_6.Text = e.Data.GetText("V3DK_6");
                text_v3dk_7.Text = e.Data.GetText("V3DK_7");
                text_v3dk_8.Text = e.Data.GetText("V3DK_8");
                text_v3dk_9.Text = e.Data.GetText("V3DK_9");
                text_v3dk_10.Text = e.Data.GetText("V3DK_10");
            }
        }

        /// <summary>
        /// OnLcdCfgChanged
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnLcdCfgChanged(BriteZa.Lcd.LcdCfgChangedEventArgs e)
        {
        }

        /// <summary>
        /// OnLayoutChanged
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnLayoutChanged(BriteZa.Lcd.LayoutChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the BtnClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            base.BtnClose_Click(sender, e);
        }
    }
}
