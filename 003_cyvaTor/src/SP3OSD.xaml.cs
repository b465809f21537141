/*
 * Shows an on-screen display window for one device id, with twelve keyed slots that each pair a
 * text block with an image. The constructor binds each key to its XAML controls and blanks them.
 * When the base class passes a profile change to this window on the UI thread, the info line, the
 * app icon, and every slot's image and text are refreshed from the profile data by key.
 * SetImageSource loads a picture from a URI. If WPF cannot decode the file, it shows the file's
 * associated shell icon instead, and it hides the control when nothing loaded.
 */
using briteza;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using _cyvaTor;


namespace _cyvaTor
{
    /// <summary>
    /// Logique d'interaction pour SP3OSD.xaml
    /// </summary>
    public partial class SP3OSD : VirtualLCD
    {
        /// <summary>
        /// This device id is passed to the base class, which uses it to look up the profile and to
        /// build the window's registered name.
        /// </summary>
        const int pid = 0xc633;
        /// <summary>
        /// Binds one profile key to the text block and image that display its content.
        /// </summary>
        private struct control
        {
            internal string key;
            internal TextBlock text;
            internal Image image;
        }
        /// <summary>
        /// Filled once in the constructor; SetControlContent walks it in this order.
        /// </summary>
        control[] m_controls;

        public SP3OSD() : base(pid)
        {
            InitializeComponent();
            // Must come after InitializeComponent, because the named controls referenced here only
            // exist once the XAML has been loaded.
            m_controls = new control[]
            {
                new control { key = "v3dk_1", text = text_v3dk_1, image = image_v3dk_1 },
                new control { key = "v3dk_2", text = text_v3dk_2, image = image_v3dk_2 },
                new control { key = "v3dk_3", text = text_v3dk_3, image = image_v3dk_3 },
                new control { key = "v3dk_4", text = text_v3dk_4, image = image_v3dk_4 },
                new control { key = "v3dk_5", text = text_v3dk_5, image = image_v3dk_5 },
                new control { key = "v3dk_6", text = text_v3dk_6, image = image_v3dk_6 },
                new control { key = "v3dk_7", text = text_v3dk_7, image = image_v3dk_7 },
                new control { key = "v3dk_8", text = text_v3dk_8, image = image_v3dk_8 },
                new control { key = "v3dk_9", text = text_v3dk_9, image = image_v3dk_9 },
                new control { key = "v3dk_10", text = text_v3dk_10, image = image_v3dk_10 },
                new control { key = "v3dk_11", text = text_v3dk_11, image = image_v3dk_11 },
                new control { key = "v3dk_12", text = text_v3dk_12, image = image_v3dk_12 },
            };
            // Everything starts blank, so nothing is shown until the first profile change arrives.
            text_infoline.Text = "";
            foreach (control c in m_controls)
            {
                c.text.Text = "";
                c.image.Source = null;
            }
        }

        /// <summary>
        /// Uses an ordinal string comparison; for example, a shown "A" against a profile value "B"
        /// returns true.
        /// </summary>
        internal bool IsInfolineChanged(ProfileData sp3)
        {
            if (text_infoline.Text != sp3.Infoline)
                return true;
            return false;
        }
        /// <summary>
        /// A null Data leaves whatever is currently displayed untouched.
        /// </summary>
        protected override void OnProfileChanged(object sender, ProfileChangedEventArgs e)
        {
            if (e.Data != null)
            {
                text_infoline.Text = e.Data.Infoline;
                image_infoline.Source = ImageConvertor.ToBitmapSource( e.Data.AppIcon );
                SetControlContent(e.Data);
            }
        }
        protected override void OnLcdCfgChanged(object sender, LcdCfgChangedEventArgs e)
        {
        }
        /// <summary>
        /// Overwrites every slot from the profile by key, so each slot always shows what the
        /// profile's Image and Text return for that key.
        /// </summary>
        internal void SetControlContent(ProfileData sp3)
        {
            foreach (control c in m_controls)
            {
                c.image.Source = ImageConvertor.ToBitmapSource(sp3.Image(c.key));
                c.text.Text = sp3.Text(c.key);
            }
        }


        /// <summary>
        /// Clears the image first, so that any failure below leaves it empty and therefore hidden
        /// by the final visibility check.
        /// </summary>
        protected void SetImageSource(Image image, Uri path)
        {
            image.Source = null;

            try
            {
                // Null or relative URIs skip loading entirely, and the image ends up hidden.
                if (path != null && path.IsAbsoluteUri)
                {
                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    // Decodes at the control's height instead of the file's full size, which keeps
                    // the bitmap small.
                    bi.DecodePixelHeight = (int)image.Height;
                    bi.UriSource = path;
                    bi.EndInit();
                    image.Source = bi;
                }
            }
            catch (OutOfMemoryException ex)
            {
                Log.Message("Error loading image " + path.OriginalString + ":" + ex.Message + ": 8 bit and lower  images are not support", false);
            }
            catch (NotSupportedException)
            {
                // A NotSupportedException means no decoder handled the file, so local files fall
                // back to the shell's associated icon.
                try
                {
                    if (path.IsFile)
                    {
                        using (var icon = System.Drawing.Icon.ExtractAssociatedIcon(Uri.UnescapeDataString(path.AbsolutePath)))
                        {
                            using (var stream = new System.IO.MemoryStream())
                            {
                                icon.Save(stream);
                                // Rewinds after Save so the decoder reads the icon from its first
                                // byte.
                                stream.Position = 0;

                                BitmapImage bi = new BitmapImage();
                                bi.BeginInit();
                                bi.StreamSource = stream;
                                // OnLoad reads the whole stream during EndInit, so the bitmap
                                // stays valid after the using block disposes the stream.
                                bi.CacheOption = BitmapCacheOption.OnLoad;
                                bi.EndInit();
                                image.Source = bi;
                            }
                        }
                    }
                }
                catch (Exception ex2)
                {
                    Log.Message("Error loading image " + path.OriginalString + ": " + ex2.Message, false);
                }
            }
            catch (Exception ex)
            {
                Log.Message("Error loading image " + path.OriginalString + ": " + ex.Message, false);
            }
            // Visibility follows the outcome, so a failed load never leaves an empty frame
            // visible.
            if (image.Source == null)
                image.Visibility = System.Windows.Visibility.Hidden;
            else
                image.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
