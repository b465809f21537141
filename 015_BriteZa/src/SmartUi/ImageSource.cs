using System;
using System.Drawing;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using BriteZa.Win32;
using BriteZa.Win32.User32;

namespace BriteZa.SmartUi {
  /// <summary>
  /// Lazily loaded image source; Load supplies raw data and GetImage picks one tile when an index
  /// is given.
  /// </summary>
  public abstract class ImageSource : IDisposable {
    private readonly int index = -1;
    private bool disposed;
    /// <summary>
    /// Default size 16x16; changing it drops the cached image so the next access reloads at the new
    /// size.
    /// </summary>
    private Size desiredSize = new Size(16, 16);
    private ImageData imageData;

    /// <summary>
    /// Data and Object accessors
    /// </summary>
    public ImageData Image {
      get {
        if (disposed) throw new ObjectDisposedException("ImageSource is already disposed");

        if (this.imageData == null) {
          var loadedData = this.Load();
          if (loadedData != null) {
            // The index is applied after loading; a result with no image is disposed and not
            // cached, so the next access tries again.
            loadedData.Image = this.GetImage(loadedData.Image, this.index);
            if (loadedData.Image != null) {
              this.imageData = loadedData;
            } else {
              loadedData.Dispose();
            }
          }
        }
        return this.imageData;
      }
      set {
        if (disposed) throw new ObjectDisposedException("ImageSource is already disposed");
        this.imageData = value;
      }
    }

    public Size DesiredSize { get { return this.desiredSize; } set { if (value != this.desiredSize) { this.desiredSize = value; this.imageData = null; } } }

    protected ImageSource() { }

    protected ImageSource(int index) { this.index = index; }

    #region Load
    protected abstract ImageData Load();

    protected virtual ImageData ImageFromFile(string filename) {
      Image image;
      var ext = Path.GetExtension(filename).ToLower();
      if (ext == ".exe" || ext == ".dll") {
        var hMod = new IntPtr[] { IntPtr.Zero };
        try {
          // Extracts only the first icon at DesiredSize; the handle is always destroyed in
          // finally, because the bitmap is a copy.
          var result = NativeMethods.PrivateExtractIcons(filename, 0, DesiredSize.Width, DesiredSize.Height, hMod, out _, 1, LR.DefaultColor);
          if (result > 0) {
            using (var icon = Icon.FromHandle(hMod[0])) {
              image = icon.ToBitmap();
              return new ImageData { Image = image };
            }
          }
        } catch (Exception) {
        } finally {
          if (hMod[0] != IntPtr.Zero) {
            NativeMethods.DestroyIcon(hMod[0]);
          }
        }
      } else {
        using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read)) {
          image = SVG.Image.FromStream(stream, DesiredSize);
          return new ImageData { Image = image };
        }
      }
      return null;
    }

    protected virtual ImageData ImageFromArray(byte[] array) {
      const int IconHeader = 0x00010000;
      //HACK: just check the first four bytes to see if we have an Icon
      try {
        // Reads the first four bytes; arrays shorter than four bytes throw ArgumentException,
        // which the catch below also covers.
        if (BitConverter.ToInt32(array, 0) == IconHeader) {
          using (System.IO.MemoryStream ms = new System.IO.MemoryStream(array)) {
            Icon icon = new Icon(ms, DesiredSize);
            return new ImageData { Image = icon.ToBitmap() };
          }
        }
      } catch (ArgumentException) {
        //The Icon constructor will throw an exception if we have an old style icon (which we don't support)
        //so we'll just fall through and try loading the array as an  image
      }

      //If we got this far then we probably didn't have an icon so we'll just assume we've got an image
      using (MemoryStream ms = new MemoryStream(array)) {
        Image image = SVG.Image.FromStream(ms, DesiredSize);
        return new ImageData{Image = image};
      }
    }
    #endregion

    #region Image Source
    // We get an image from a file or a resource.  We store a reference to
    // the image in the cache.  Before we use the image we call GetImage
    // to convert the image into the correct format.  This lets us support
    // our funky single image/multiple icon format without having to inefficiently
    // store all the subicons in memory.
    protected virtual Image GetImage(Image src, int index) {
      Image img = src;
      if (src == null || index < 0)
        return img;

      // Number of square tiles across a strip, rounded up; e.g. 48x16 gives (48+15)/16 = 3 tiles.
      var tileCount = (src.Width + src.Height - 1) / src.Height;
      if (tileCount > index) {
        PixelFormat pixelFormat = (src as Bitmap).PixelFormat;

        if (tileCount > 1) {
          // Each tile is Height x Height, cut from x = index * Height.
          img = new Bitmap(src.Height, src.Height, (pixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : pixelFormat);
          using (var g = Graphics.FromImage(img)) {
            g.DrawImage(src, new RectangleF(0, 0, img.Width, img.Height), new RectangleF(this.index * img.Width, 0, img.Width, img.Height), GraphicsUnit.Pixel);
          }
        }

        // Formats with an alpha channel are kept; the others get a transparent color key
        try {
          // Formats in these cases are left as they are; the rest get one color made transparent.
          switch (pixelFormat) {
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Alpha:
            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.PAlpha:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format64bppPArgb:
            case PixelFormat.Canonical:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format64bppArgb:
              break;
            default:
              // Get the transparent color
              GetTransparent gt = GetTransparentColor;
              (img as Bitmap).MakeTransparent(gt());
              break;
          }
        } catch (Exception) {
        }
        return img;
      }


      // Reached when the index is at or past the tile count.
      throw new IndexOutOfRangeException("Image index out of range");

      // Locals
      System.Drawing.Color GetTransparentColor() {
        // Magenta is used as the color key when any pixel has it; otherwise the top-left pixel is
        // used.
        var transparent = System.Drawing.Color.FromArgb(System.Drawing.Color.Magenta.ToArgb());
        for (var x = 0; x < img.Width; ++x) {
          for (var y = 0; y < img.Height; ++y) {
            if ((img as Bitmap).GetPixel(x, y) == transparent) {
              return transparent;
            }
          }
        }
        // if not found, return the first pixel color
        transparent = (img as Bitmap).GetPixel(0, 0);
        return transparent;
      }
    }

    private delegate System.Drawing.Color GetTransparent();
    #endregion

    #region Dispose
    /// <inheritdoc />
    public void Dispose() {
      // Dispose of unmanaged resources.
      Dispose(true);
      // Suppress finalization.
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      if (this.disposed) return;

      if (disposing) {
        this.imageData?.Dispose();
      }
      this.disposed = true;
    }
    #endregion

  }
}
