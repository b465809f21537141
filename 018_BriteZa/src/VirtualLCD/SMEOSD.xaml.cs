/*
 * Shows an on-screen display whose info line follows the active profile. The constructor stores
 * twelve key slots, each a border, text and image, in ButtonControls and clears them.
 * OnProfileChanged fills the info line text and an icon requested at device-pixel size.
 */
namespace BriteZa.VirtualLCD
{
    using System.Linq;
    using System.Windows.Markup;
    /// <summary>
    /// Interaction logic for SMEOSD.xaml
    /// </summary>
    /// <seealso cref="BriteZa.VirtualLCD.HeadUpDisplay" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class SMEOSD : HeadUpDisplay, IComponentConnector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SMEOSD"/> class.
        /// </summary>
        public SMEOSD()
          : base(50739)
        {
            this.InitializeComponent();

            // Stores the canvas and the twelve-slot map in the inherited Border and ButtonControls
            // members.
            this.Border = this.Canvas;
            this.ButtonControls = new System.Collections.Generic.Dictionary<
                string, (System.Windows.Controls.Border Border,
                System.Windows.Controls.TextBlock Text,
                System.Windows.Controls.Image Image)
        >
            {
                { "V3DK_1", (V3DK_1  , V3DK_1_Text , V3DK_1_Image ) },
                { "V3DK_2", (V3DK_2  , V3DK_2_Text , V3DK_2_Image ) },
                { "V3DK_3", (V3DK_3  , V3DK_3_Text , V3DK_3_Image ) },
                { "V3DK_4", (V3DK_4  , V3DK_4_Text , V3DK_4_Image ) },
                { "V3DK_5", (V3DK_5  , V3DK_5_Text , V3DK_5_Image ) },
                { "V3DK_6", (V3DK_6  , V3DK_6_Text , V3DK_6_Image ) },
                { "V3DK_7", (V3DK_7  , V3DK_7_Text , V3DK_7_Image ) },
                { "V3DK_8", (V3DK_8  , V3DK_8_Text , V3DK_8_Image ) },
                { "V3DK_9", (V3DK_9  , V3DK_9_Text , V3DK_9_Image ) },
                { "V3DK_10", (V3DK_10  , V3DK_10_Text , V3DK_10_Image ) },
                { "V3DK_11", (V3DK_11  , V3DK_11_Text , V3DK_11_Image ) },
                { "V3DK_12", (V3DK_12  , V3DK_12_Text , V3DK_12_Image ) },
            };

            // Every slot and the info line start blank until a profile arrives.
            Infoline_Text.Text = string.Empty;

            foreach (var (_, text, image) in ButtonControls.Select(x => x.Value))
            {
                text.Text = string.Empty;
                image.Source = null;
            }
        }

        /// <summary>
        /// OnProfileChanged
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnProfileChanged(ProfileChangedEventArgs e)
        {
            // The base handler runs first; nothing is updated once the window is closed, or when
            // the event or its Data is null.
            base.OnProfileChanged(e);

            if (IsClosed)
                return;

            if (e?.Data is object)
            {
                Infoline_Text.Text = e.Data.InfoLine;

                // The image's layout size is converted to physical pixels so the icon is requested
                // at screen resolution: at 150% scaling a 32 by 32 image asks for 48 by 48.
                var matrix = System.Windows.PresentationSource.FromVisual(Infoline_Image).CompositionTarget.TransformToDevice;
                var ai = (System.Windows.Size)matrix.Transform(new System.Windows.Vector(Infoline_Image.Width, Infoline_Image.Height));

                Infoline_Image.Source = e.Data.GetAppImage(ai);
            }
        }

        /// <summary>
        /// OnLayoutChanged
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnLayoutChanged(BriteZa.Lcd.LayoutChangedEventArgs e)
        {
        }
    }
}
