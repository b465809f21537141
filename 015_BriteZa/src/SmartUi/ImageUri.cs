using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace BriteZa.SmartUi {
  /// <summary>
  /// Image source that loads only file URIs; any other scheme gives null.
  /// </summary>
  public class ImageUri : ImageSource {
    private Uri uri;

    public ImageUri(Uri uri) {
      this.uri = uri;
    }

    #region Load
    protected override ImageData Load() {
      if (this.uri.IsFile) {
        // Unescapes the path unless the URI was built from an already escaped string, so %20
        // becomes a space.
        var filename = !this.uri.UserEscaped ? Uri.UnescapeDataString(this.uri.AbsolutePath) : this.uri.AbsolutePath;
        if (!File.Exists(filename)) {
          // A missing file throws instead of returning null.
          throw new FileNotFoundException("File does not exist: " + filename, filename);
        }
        return this.ImageFromFile(filename);
      }
      return null;
    }
    #endregion

    #region Dispose
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
      if (!disposing)
        return;

      this.uri = null;
    }
    #endregion
  }
}
