/*
 * Scales the image at a URI to a requested pixel size with WPF imaging and writes it as PNG into a
 * stream the caller supplies. Deriving from MarshalByRefObject lets calls cross an
 * application-domain boundary by reference.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using WcfService;
using Path = System.IO.Path;

namespace BriteZa.SmartUi
{
    internal class ApplicationProxy : MarshalByRefObject
    {
        public ApplicationProxy()
        {
            var app = System.Windows.Application.Current;
        }

        /// <inheritdoc cref="CommandService.CopyImageToStream(Uri, Size, Stream)"/>
        public Stream CopyImageToStream(Uri uri, Size desired, Stream stream)
        {
            try
            {
                var frame = BitmapFrame.Create(uri);

                // Each axis scales on its own, so aspect ratio is not kept; a 64x32 source asked
                // for 16x16 gives factors 0.25 and 0.5.
                var scaled = new TransformedBitmap(frame, new System.Windows.Media.ScaleTransform(
                    (double)desired.Width / frame.PixelWidth, (double)desired.Height / frame.PixelHeight));

                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(scaled));
                encoder.Save(stream);

                // The caller's stream comes back after the PNG is written to it, while any failure
                // returns null instead.
                return stream;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
