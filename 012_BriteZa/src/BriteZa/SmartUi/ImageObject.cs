using System.Drawing;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Image source around an image already in memory.
    /// </summary>
    public class ImageObject : ImageSource
    {
        private readonly Image image;

        public ImageObject(Image image)
        {
            this.image = image;
        }

        protected override ImageData Load() => image == null ? null : new ImageData { Image = image };
    }
}
