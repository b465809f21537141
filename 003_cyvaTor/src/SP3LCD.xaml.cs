/*
 * Keeps a WPF panel of twelve keyed buttons and an info line in step with profile and device
 * configuration events from the VirtualLCD base, and saves how the panel looks as a multi-page
 * TIFF named sp3.lcdcfg.tiff in the LcdCfg directory. OnProfileChanged supplies text, images and
 * the info line. When button content differs, it captures zoom-out frames of the old content,
 * swaps in the new content, captures zoom-in frames and writes them all; a change to the info line
 * alone writes one frame. OnLcdCfgChanged applies layout and key state, and writes one frame when
 * the layout changed and the panel is not empty. Frames pass through WriteTo into m_stream and
 * then WriteFile, which retries through a one-shot 10 ms timer when the file cannot be written.
 */
namespace _cyvaTor
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using briteza;
    
    /// <summary>
    /// Interaction logic for SP3LCD.xaml
    /// </summary>
    public partial class SP3LCD : VirtualLCD, IDisposable
    {
        private const int pid = 0xc633;

        private string m_bitmapFilename;
        /// <summary>
        /// One-shot 10 ms retry timer: the constructor turns AutoReset off, and only a failed write
        /// in WriteFile starts it.
        /// </summary>
        private Timer m_timer = new Timer(10.0);
        /// <summary>
        /// Last ButtonPressed value from the device data; UpdateKeyState compares the new value
        /// against it to detect a change of pressed button.
        /// </summary>
        private string m_buttonPressed;
        /// <summary>
        /// Layout currently applied to the controls; it is replaced only by
        /// UpdateLayout(DeviceData) when IsLayoutChanged reports a difference.
        /// </summary>
        private LcdCfg.LayoutData m_layout = new LcdCfg.LayoutData();

        /// <summary>
        /// Binds one button's key string to its Border, TextBlock and Image, and carries the
        /// per-button flags shared by change detection, the zoom animation and key handling.
        /// </summary>
        private class control
        {
            public control(string key, Border border, TextBlock textblock, System.Windows.Controls.Image image)
            {
                this.key = key;
                this.border = border;
                this.textblock = textblock;
                this.image = image;
            }

            public string Text { get { return textblock.Text; } set { textblock.Text = value; } }
            public System.Drawing.Image Bitmap { get { return m_bitmap; }
                // Stores the GDI+ image for later comparison by Compare and pushes a converted
                // copy into the WPF Image, so the stored bitmap and the visible source are set
                // together.
                set
                {
                    m_bitmap = value;
                    if (image != null)
                    {
                        image.Source = ImageConvertor.ToBitmapSource(m_bitmap);
                    }
                }
            }
            
            public string key;
            public Border border;
            public TextBlock textblock;
            public System.Windows.Controls.Image image;
            /// <summary>
            /// Starts true and is rewritten on each IsContentChanged call; CreateZoomAnimation
            /// scales only the buttons where it is true.
            /// </summary>
            public bool contentChanged = true;
            /// <summary>
            /// Down while the device reports the key pressed, None otherwise; the previous value
            /// lets UpdateKeyState detect the None-to-Down edge.
            /// </summary>
            public KeyStates keyState;
            public bool keyDownEvent;
            private System.Drawing.Image m_bitmap;
        }

        /// <summary>
        /// Twelve buttons in fixed order, v3dk_1 to v3dk_12; this order decides which key
        /// GetKeyDown reports when several have a pending key-down.
        /// </summary>
        private control[] m_controls;

        internal enum ZoomDirection
        {
            zoomIn,
            zoomOut
        }

        /// <summary>
        /// Encoded TIFF waiting to be written. The handlers set it through WriteTo and WriteFile
        /// takes it; it is put back only when a write fails, so the timer can retry.
        /// </summary>
        private MemoryStream m_stream = null;

        public SP3LCD() : base(pid)
        {
            InitializeComponent();

            m_controls = new control[]
            {
                new control("v3dk_1", this.v3dk_1, this.text_v3dk_1, this.image_v3dk_1),
                new control("v3dk_2", this.v3dk_2, this.text_v3dk_2, this.image_v3dk_2),
                new control("v3dk_3", this.v3dk_3, this.text_v3dk_3, this.image_v3dk_3),
                new control("v3dk_4", this.v3dk_4, this.text_v3dk_4, this.image_v3dk_4),
                new control("v3dk_5", this.v3dk_5, this.text_v3dk_5, this.image_v3dk_5),
                new control("v3dk_6", this.v3dk_6, this.text_v3dk_6, this.image_v3dk_6),
                new control("v3dk_7", this.v3dk_7, this.text_v3dk_7, this.image_v3dk_7),
                new control("v3dk_8", this.v3dk_8, this.text_v3dk_8, this.image_v3dk_8),
                new control("v3dk_9", this.v3dk_9, this.text_v3dk_9, this.image_v3dk_9),
                new control("v3dk_10", this.v3dk_10, this.text_v3dk_10, this.image_v3dk_10),
                new control("v3dk_11", this.v3dk_11, this.text_v3dk_11, this.image_v3dk_11),
                new control("v3dk_12", this.v3dk_12, this.text_v3dk_12, this.image_v3dk_12)
            };

            // Everything starts blank, so IsEmpty holds until a profile supplies content.
            this.text_infoline.Text = "";
            foreach (control control in m_controls)
            {
                control.Text = "";
                control.Bitmap = null;
            }

            string dir = "";
            string filename = "sp3.lcdcfg";
            // The output path is the configuration directory plus sp3.lcdcfg; WriteFile appends
            // .tiff to it.
            LcdCfg.GetDir(ref dir, true);
            m_bitmapFilename = dir + "\\" + filename;

            // Single-shot: each failed write restarts the timer itself, so retries repeat every 10
            // ms only while writes keep failing.
            m_timer.AutoReset = false;
            m_timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);

            // handledEventsToo is true, so the handler runs even when Loaded has already been
            // marked handled.
            this.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(SP3LCD_Loaded), true);
        }

        private void SP3LCD_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// True only when the info line is blank and every button has neither text nor bitmap;
        /// OnLcdCfgChanged uses this to skip rendering before any profile content has arrived.
        /// </summary>
        private bool IsEmpty()
        {
            if (this.text_infoline.Text.Length != 0)
                return false;

            foreach (control control in m_controls)
            {
                if (control.Text.Length != 0 || control.Bitmap != null)
                    return false;
            }

            return true;
        }

        internal bool IsInfolineChanged(ProfileData sp3)
        {
            if (this.text_infoline.Text != sp3.Infoline)
                return true;

            return false;
        }

        internal bool IsLayoutChanged(LcdCfg.DeviceData sp3)
        {
            return this.m_layout != sp3.Layout;
        }

        /// <summary>
        /// Returns true when the images count as different, not when they are equal. The same
        /// reference or two nulls count as equal. One null, a different size or pixel format, or
        /// either image not being a System.Drawing.Bitmap counts as different. Pixel data is not
        /// inspected, so two separate Bitmaps of equal size and format count as equal.
        /// </summary>
        internal bool Compare(System.Drawing.Image left, System.Drawing.Image right)
        {
            if (left == right)
                return false;

            if (left == null && right == null)
                return false;

            if (left == null || right == null)
                return true;
            
            if (!left.Size.Equals(right.Size) || !left.PixelFormat.Equals(right.PixelFormat))
                return true;

            var lefBitmap = left as System.Drawing.Bitmap;
            var rightBitmap = right as System.Drawing.Bitmap;

            if (lefBitmap == null || rightBitmap == null)
                return true;

            return false;
        }

        /// <summary>
        /// Compares each button with the profile and stores the result in contentChanged, which
        /// CreateZoomAnimation reads, so this must run before the animation is built. Text is
        /// compared unless ButtonStyle is None, and images unless it is TextOnly. For example,
        /// under TextOnly a new image alone leaves the button unchanged.
        /// </summary>
        internal bool IsContentChanged(ProfileData sp3)
        {
            bool changed = false;

            for( int i=0; i<m_controls.Length; ++i)
            {
                var bitmap = sp3.Image(m_controls[i].key);

                if ((this.m_layout.ButtonStyle != LcdCfg.ButtonStyle.None && m_controls[i].Text != sp3.Text(m_controls[i].key)) ||
                    (this.m_layout.ButtonStyle != LcdCfg.ButtonStyle.TextOnly  && Compare(m_controls[i].Bitmap, bitmap)) )
                {
                    changed = true;
                    m_controls[i].contentChanged = true;
                }
                else
                {
                    m_controls[i].contentChanged = false;
                }
            }

            return changed;
        }

        /// <summary>
        /// Derives per-button key-down edges. A button gets keyDownEvent when IsKeyPress becomes
        /// true while its keyState was None. When ButtonPressed changes to a value other than
        /// v3dk_invalid, the button whose key equals the new value also gets it, even if that key
        /// was already held. Example: ButtonPressed moving from v3dk_2 to v3dk_5 flags v3dk_5
        /// through the second rule.
        /// </summary>
        internal void UpdateKeyState(LcdCfg.DeviceData sp3)
        {
            bool keyDownEvent = m_buttonPressed != sp3.ButtonPressed && sp3.ButtonPressed != "v3dk_invalid";
            m_buttonPressed = sp3.ButtonPressed;

            for (int i = 0; i < m_controls.Length; ++i)
            {
                bool keyPress = sp3.IsKeyPress(m_controls[i].key);

                m_controls[i].keyDownEvent = keyPress && (m_controls[i].keyState == KeyStates.None);
                m_controls[i].keyState = keyPress ? KeyStates.Down : KeyStates.None;

                if (m_controls[i].key == m_buttonPressed)
                {
                    m_controls[i].keyDownEvent |= keyDownEvent;
                }
            }
        }

        /// <summary>
        /// Returns the key of the first button, in m_controls order, whose keyDownEvent is set, or
        /// null when none is set.
        /// </summary>
        internal string GetKeyDown()
        {
            try
            {
                foreach (control control in m_controls)
                {
                    if (control.keyDownEvent)
                        return control.key;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Null data is ignored. The info line is updated first. If button content changed, the old
        /// content is rendered zooming out and the new content zooming in; otherwise a changed info
        /// line alone produces one still frame.
        /// </summary>
        protected override void OnProfileChanged(object sender, ProfileChangedEventArgs e)
        {
            if (e.Data == null)
                return;

            var changed = this.UpdateInfoline(e.Data);

            if (this.IsContentChanged(e.Data))
            {
                // Cancels any pending retry, because m_stream is about to be replaced by the new
                // frames.
                m_timer.Stop();

                // Captured before SetControlContent, so these frames are taken from the previous
                // content.
                var zoomOutBitmaps = this.CreateZoomAnimation(ZoomDirection.zoomOut);
                
                SetControlContent(e.Data);
                // Recomputes visibilities and text styles for the new text and images before the
                // zoom-in frames are rendered.
                UpdateLayout();

                var zoomInBitmaps = this.CreateZoomAnimation(ZoomDirection.zoomIn);
                // Zoom-out frames come first, then zoom-in; for example, 5 and 5 frames fill
                // indices 0-4 and 5-9. WriteTo then decides the page order.
                var images = new System.Drawing.Image[zoomOutBitmaps.Length + zoomInBitmaps.Length];

                int j = 0;
                for (; j < zoomOutBitmaps.Length; ++j)
                {
                    images[j] = zoomOutBitmaps[j];
                }

                for (int i = 0; i < zoomInBitmaps.Length; ++i)
                {
                    images[j] = zoomInBitmaps[i];
                    j++;
                }

                // WriteTo leaves the stream at position 0, which WriteFile requires before it
                // writes anything.
                this.WriteTo(m_stream = new MemoryStream(), images);
                WriteFile();
            }
            else if (changed)
            {
                m_timer.Stop();
                this.WriteTo(m_stream = new MemoryStream(), this.RenderWindow());
                WriteFile();
            }
        }

        /// <summary>
        /// Takes this device's data by Pid and ignores null data. A single frame is rendered only
        /// when the layout changed and the panel has content to show.
        /// </summary>
        protected override void OnLcdCfgChanged(object sender, LcdCfgChangedEventArgs e)
        {
            var lcdCfgData = e.LcdCfg.Device(Pid);
            if (lcdCfgData == null)
                return;

            bool layoutChanged = this.UpdateLayout(lcdCfgData);

            this.UpdateKeyState(lcdCfgData);
            this.GetKeyDown();

            if (!this.IsEmpty() && layoutChanged)
            {
                m_timer.Stop();
                this.WriteTo(m_stream = new MemoryStream(), this.RenderWindow());
                WriteFile();
            }
        }

        /// <summary>
        /// Finds a codec among the installed decoders by matching its FormatID to the format's
        /// Guid; returns null if none matches.
        /// </summary>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Encodes the images as an uncompressed multi-page TIFF. The last image is saved first
        /// with the MultiFrame flag and becomes page one. The others are then appended in order
        /// with FrameDimensionPage, and Flush closes the file. Example: ten images give pages 9, 0,
        /// 1, ..., 8. Afterwards the last image is disposed and the stream is rewound for
        /// WriteFile.
        /// </summary>
        private void WriteTo( Stream stream, System.Drawing.Image[] images)
        {
            try
            {
                System.Drawing.Bitmap first = null;

                // First throws InvalidOperationException if no installed encoder has the
                // image/tiff MIME type.
                ImageCodecInfo myImageCodecInfo = ImageCodecInfo.GetImageEncoders().First(codec => codec.MimeType == "image/tiff");

                EncoderParameters myEncoderParameters = new EncoderParameters(3);

                // Save the first image.
                myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                myEncoderParameters.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
                myEncoderParameters.Param[2] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionNone);

                first = images[images.Length - 1] as System.Drawing.Bitmap;
                first.Save(stream, myImageCodecInfo, myEncoderParameters);

                // Save the second and subsequent images.
                myEncoderParameters = new EncoderParameters(2);
                myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                myEncoderParameters.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionNone);

                int i = 0;
                // Stops before the last index because that image is already page one; with a
                // single image the loop does not run.
                for (i = 0; i < images.Length-1; ++i)
                {
                    first.SaveAdd(images[i] as System.Drawing.Bitmap, myEncoderParameters);
                }

                // Close the multiframe file.
                myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.Flush);
                first.SaveAdd(myEncoderParameters);

                first.Dispose();
                stream.Position = 0;

            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the info line text and the app icon together, and only when the text differs, so a
        /// new icon with unchanged text is not applied. Returns whether anything changed.
        /// </summary>
        internal bool UpdateInfoline( ProfileData sp3 )
        {
            if (this.IsInfolineChanged(sp3))
            {
                this.text_infoline.Text = sp3.Infoline;
                this.image_infoline.Source = ImageConvertor.ToBitmapSource(sp3.AppIcon);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adopts the device's layout and reapplies it only when IsLayoutChanged reports a
        /// difference; the return value tells OnLcdCfgChanged whether to re-render.
        /// </summary>
        internal bool UpdateLayout(LcdCfg.DeviceData sp3)
        {
            if (this.IsLayoutChanged(sp3))
            {
                this.m_layout = sp3.Layout;

                this.UpdateLayout();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies m_layout to every button. An image shows only if it has a source; it always
        /// shows when the button has no text and is otherwise hidden under TextOnly. Empty text is
        /// hidden. Beside a hidden image, text uses TextOnlyText and shows even under None;
        /// otherwise it takes the Large or Small style and is hidden under None. Example: None with
        /// text and image shows only the image.
        /// </summary>
        internal void UpdateLayout()
        {
            var style = (m_layout.TextSize == LcdCfg.TextSize.Large) ? (Style)this.FindResource("LargeText") : (Style)this.FindResource("SmallText");
            var textOnlyStyle = (Style)this.FindResource("TextOnlyText");
            var visibility = (this.m_layout.ButtonStyle == LcdCfg.ButtonStyle.None) ? Visibility.Collapsed : Visibility.Visible;
            var imageVisibility = (this.m_layout.ButtonStyle != LcdCfg.ButtonStyle.TextOnly) ? Visibility.Visible : Visibility.Collapsed;

            foreach (control control in m_controls)
            {
                control.image.Visibility = (control.image.Source == null) ? Visibility.Collapsed : (control.Text.Length == 0) ? Visibility.Visible : imageVisibility;

                if (control.Text.Length == 0)
                {
                    control.textblock.Visibility = Visibility.Collapsed;
                }
                else if (control.image.Visibility == Visibility.Collapsed)
                {
                    control.textblock.Style = textOnlyStyle;
                    control.textblock.Visibility = Visibility.Visible;
                }
                else
                {
                    control.textblock.Style = style;
                    control.textblock.Visibility = visibility;
                }
            }

            // Then runs the base class's layout pass.
            base.UpdateLayout();
        }

        /// <summary>
        /// Copies each button's image and text from the profile by key; assigning Bitmap also
        /// refreshes the WPF image source.
        /// </summary>
        internal void SetControlContent( ProfileData sp3)
        {
            foreach (control control in m_controls)
            {
                control.Bitmap = sp3.Image(control.key);
                control.Text = sp3.Text(control.key);
            }
        }

        /// <summary>
        /// Loads an absolute Uri into the Image, decoded at the control's height. Failures are
        /// logged. A NotSupportedException on a file Uri falls back to the icon associated with
        /// that file. Whatever happens, the image ends up collapsed when no source was set, which
        /// includes null or relative paths.
        /// </summary>
        protected void SetImageSource(System.Windows.Controls.Image image, Uri path)
        {
            image.Source = null;

            try
            {
                if (path != null && path.IsAbsoluteUri)
                {
                    BitmapImage thumbnail = new BitmapImage();
                    thumbnail.BeginInit();
                    thumbnail.DecodePixelHeight = (int)image.Height;
                    thumbnail.UriSource = path;
                    thumbnail.EndInit();
                    image.Source = thumbnail;
                }
            }
            // That a workaround for old GDI+ icons that failed as BitmapImage can't handle it
            // An OutOfMemoryException is raised
            catch (OutOfMemoryException ex)
            {
                Log.Message("Error loading image " + path.OriginalString + ":" + ex.Message + ": 8 bit and lower  images are not support", false);
            }
            // The activate system cursor is notified via a Uri (scheme is shellappicon) but has corrupt content
            // A NotSupportedException is raised.
            // That a workaround or busted images
            catch (NotSupportedException)
            {
                // try workaround to get the icon directly from the exe
                try
                {
                    if (path.IsFile)
                    {
                        // The Uri path is unescaped so that escaped characters such as %20 turn
                        // back into a file system path.
                        using (var bitmap = System.Drawing.Icon.ExtractAssociatedIcon(Uri.UnescapeDataString(path.AbsolutePath)))
                        {
                            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                            {
                                bitmap.Save(stream);
                                stream.Position = 0;

                                BitmapImage bitmapImage = new BitmapImage();
                                bitmapImage.BeginInit();
                                bitmapImage.StreamSource = stream;
                                // OnLoad reads the whole stream during EndInit; this is needed
                                // because the using block disposes the stream right afterwards.
                                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                                bitmapImage.EndInit();

                                image.Source = bitmapImage;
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

            // In any circumstances and because at this point the source (Bitmap) variable is null,
            // don't render the control display to avoid WPF rendering errors later
            if (image.Source == null)
            {
                image.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Copies a rendered BitmapSource into a GDI+ bitmap. The 24bpp bitmap is locked through a
        /// 32bpp ARGB view, so CopyPixels writes four bytes per pixel at the locked stride. GDI+
        /// converts the data back to 24bpp on UnlockBits, which drops the alpha channel.
        /// Int32Rect.Empty copies the whole source.
        /// </summary>
        private System.Drawing.Bitmap ConvertToInvertedBitmap( BitmapSource source )
        {
            var bitmapSource = source as BitmapSource;

            var btmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            var bmdata = btmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, btmap.Size),
                ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                bitmapSource.CopyPixels(
                    System.Windows.Int32Rect.Empty,
                    bmdata.Scan0,
                    bmdata.Height * bmdata.Stride,
                    bmdata.Stride);
            
            btmap.UnlockBits(bmdata);

            return btmap;
        }

        /// <summary>
        /// Renders sp3_image_source once at 96 DPI, at its current ActualWidth and ActualHeight
        /// truncated to whole pixels, and returns it as a one-element array. Measure, Arrange and
        /// UpdateLayout bring the tree up to date before the capture.
        /// </summary>
        internal System.Drawing.Image[] RenderWindow()
        {
            System.Drawing.Image[] bitmaps = null;
            try
            {
                bitmaps = new System.Drawing.Image[1];

                var tempWidth = (int)(double)sp3_image_source.GetValue(ActualWidthProperty);
                var tempHeight = (int)(double)sp3_image_source.GetValue(ActualHeightProperty);
                double dpiX = 96d;
                double dpiY = 96d;

                System.Windows.Size measureSize = new System.Windows.Size(tempWidth, tempHeight);
                Rect rect = new Rect(measureSize);

                sp3_image_source.Measure(measureSize);
                sp3_image_source.Arrange(rect);
                sp3_image_source.UpdateLayout();

                RenderTargetBitmap captureBitmap = new RenderTargetBitmap(tempWidth, tempHeight, dpiX, dpiY, PixelFormats.Default);
                captureBitmap.Render(sp3_image_source);

                bitmaps[0] = ConvertToInvertedBitmap(captureBitmap);
            }
            catch(Exception)
            {
                throw;
            }

            return bitmaps;
        }


        /// <summary>
        /// Builds frames that fade the button's border background from its current colour to the
        /// pressed or released theme colour, with the frame count taken from settings. The key must
        /// exist, or First throws, and the Background must be a SolidColorBrush. The border keeps
        /// the end colour afterwards.
        /// </summary>
        internal System.Drawing.Image[] CreateButtonPressAnimation(string key, bool press)
        {
            System.Drawing.Image[] bitmaps = null;

            try
            {
                control control = m_controls.First(control1 => control1.key == key);

                int frames;
                SolidColorBrush buttonBrush = new SolidColorBrush();

                if (press)
                {
                    buttonBrush = FindResource("ButtonPressBackground") as System.Windows.Media.SolidColorBrush;
                    frames = _cyvaTor.Properties.Settings.Default.SP3_ButtonPressFrames;
                }
                else
                {
                    buttonBrush = FindResource("ButtonBackground") as System.Windows.Media.SolidColorBrush;
                    frames = _cyvaTor.Properties.Settings.Default.SP3_ButtonReleaseFrames;
                }

                var endColor = buttonBrush.Color;

                bitmaps = new System.Drawing.Image[frames];

                var tempWidth = (int)(double)sp3_image_source.GetValue(ActualWidthProperty);
                var tempHeight = (int)(double)sp3_image_source.GetValue(ActualHeightProperty);
                double dpiX = 96d;
                double dpiY = 96d;

                System.Windows.Size measureSize = new System.Windows.Size(tempWidth, tempHeight);
                Rect rect = new Rect(measureSize);

                sp3_image_source.Measure(measureSize);
                sp3_image_source.Arrange(rect);
                sp3_image_source.UpdateLayout();

                RenderTargetBitmap captureBitmap = new RenderTargetBitmap(tempWidth, tempHeight, dpiX, dpiY, PixelFormats.Default);

                buttonBrush = control.border.Background as System.Windows.Media.SolidColorBrush;
                var startColor = buttonBrush.Color;

                // Per-frame step is one frames-th of the colour difference, alpha included. With 4
                // frames the colour sits 1/4, 2/4, 3/4 and all of the way to the end, so the last
                // frame lands on the end colour.
                var gradientColor = (endColor - startColor) * (1f/frames);
                for (int i=0; i<frames; ++i)
                {
                    startColor = startColor + gradientColor;
                    control.border.Background = new SolidColorBrush(startColor);

                    sp3_image_source.Measure(measureSize);
                    sp3_image_source.Arrange(rect);
                    sp3_image_source.UpdateLayout();

                    captureBitmap.Render(sp3_image_source);
                    
                    bitmaps[i] = ConvertToInvertedBitmap(captureBitmap);
                }
            }
            catch(Exception)
            {
                throw;
            }

            return bitmaps;
        }

        /// <summary>
        /// Builds frames in which the StackPanel inside each button flagged contentChanged is
        /// scaled and every other button stays unscaled. The capture size comes from the declared
        /// Width and Height rounded to the nearest pixel, not from ActualWidth as elsewhere. Each
        /// border's Child must be a StackPanel.
        /// </summary>
        internal System.Drawing.Image[] CreateZoomAnimation( ZoomDirection direction )
        {
            System.Drawing.Image[] bitmaps = null;

            try
            {
                int frames;
                if (direction == ZoomDirection.zoomIn)
                {
                    frames = _cyvaTor.Properties.Settings.Default.SP3_ZoomInFrames;
                }
                else
                {
                    frames = _cyvaTor.Properties.Settings.Default.SP3_ZoomOutFrames;
                }

                bitmaps = new System.Drawing.Image[frames];

                var tempWidth = (int)(sp3_image_source.Width + 0.5);
                var tempHeight = (int)(sp3_image_source.Height + 0.5);
                double dpiX = 96d;
                double dpiY = 96d;

                System.Windows.Size measureSize = new System.Windows.Size(tempWidth, tempHeight);
                Rect rect = new Rect(measureSize);

                sp3_image_source.Measure(measureSize);
                sp3_image_source.Arrange(rect);
                sp3_image_source.UpdateLayout();

                RenderTargetBitmap captureBitmap = new RenderTargetBitmap(tempWidth, tempHeight, dpiX, dpiY, PixelFormats.Default);
                {
                    float scale;
                    for (int frame = 0; frame < frames; ++frame)
                    {
                        if (direction == ZoomDirection.zoomIn)
                        {
                            // Zoom in grows to full size: with 4 frames the scales are 0.25, 0.5,
                            // 0.75 and 1.
                            scale = (float)(frame + 1) / frames;
                        }
                        else
                        {
                            // Zoom out shrinks to nothing: with 4 frames the scales are 0.75, 0.5,
                            // 0.25 and 0.
                            scale = (float)(frames - frame - 1) / frames;
                        }

                        foreach (control control in m_controls)
                        {
                            StackPanel stackPanel = control.border.Child as StackPanel;

                            if (control.contentChanged)
                            {
                                ScaleTransform scaleTransform = new ScaleTransform(scale, scale);
                                stackPanel.RenderTransform = scaleTransform;
                            }
                            else
                            {
                                stackPanel.RenderTransform = null;
                            }
                        }

                        sp3_image_source.Measure(measureSize);
                        sp3_image_source.Arrange(rect);
                        sp3_image_source.UpdateLayout();

                        captureBitmap.Render(sp3_image_source);

                        bitmaps[frame] = ConvertToInvertedBitmap(captureBitmap);
                    }
                }

                // Clears every transform so the live panel is left unscaled once the frames are
                // taken.
                foreach (control control in m_controls)
                {
                    StackPanel stackPanel = control.border.Child as StackPanel;
                    stackPanel.RenderTransform = null;
                  }
            }
            catch(Exception)
            {
                throw;
            }

            return bitmaps;
        }

        /// <summary>
        /// Writes the pending stream to the .tiff file, replacing any existing one. The stream is
        /// first taken out of m_stream, and it is written only when it is non-empty and at position
        /// 0. A disposed stream is dropped. Any other failure, such as the file being in use, puts
        /// the stream back unless a newer one was stored, then starts the retry timer; otherwise
        /// finally disposes it.
        /// </summary>
        private void WriteFile()
        {
            var stream = m_stream;
            try
            {
                m_stream = null;

                if (stream != null && stream.Length > 0 && stream.Position == 0)
                {
                    using (var fileStream = new FileStream(m_bitmapFilename + ".tiff", FileMode.Create, FileAccess.Write))
                    {
                        stream.WriteTo(fileStream);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // The stream is already disposed, so the finally block must not dispose it again.
                stream = null;
            }
            catch
            {
                if( m_stream == null)
                {
                    // Ownership passes back to m_stream, and clearing the local keeps the finally
                    // block from disposing it.
                    m_stream = stream;
                    stream = null;

                    m_timer.Start();
                }
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread because the timer has no synchronizing object. WriteFile
        /// shares m_stream and m_timer with the UI-thread handlers, so it is run through
        /// InvokeIfRequired.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_timer.Stop();

            this.InvokeIfRequired(window =>
            {
                WriteFile();
            });
        }

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Disposes the retry timer only once: disposedValue turns later calls into no-ops, and
        /// m_timer is null afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (m_timer != null)
                    {
                        m_timer.Dispose();
                    }

                    m_timer = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
