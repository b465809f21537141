using System;
using System.Drawing;
using System.IO;

namespace BriteZa.SmartUi {
  /// <summary>
  /// Holds a loaded image and an optional backing stream; disposing releases both exactly once.
  /// </summary>
  public class ImageData : IDisposable {
    private bool disposed; // to detect redundant calls

    public Image Image { get; set; }

    public bool IsMetaData { get; set; }

    public MemoryStream Stream { get; set; }

    /// <summary>
    /// A null ImageData converts to a null Image.
    /// </summary>
    public static implicit operator Image(ImageData imageData) => imageData?.Image;

    public void Dispose() {
      // Dispose of unmanaged resources.
      Dispose(true);
      // Suppress finalization.
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      if (disposed) return;

      if (disposing) {
        Image?.Dispose();
        Stream?.Dispose();
      }
      disposed = true;
    }
  }
}
