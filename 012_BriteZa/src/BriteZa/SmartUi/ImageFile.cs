namespace BriteZa.SmartUi
{
    /// <summary>
    /// Image source that loads a picture file, or the first icon of an exe or dll; index picks a
    /// tile of an image strip.
    /// </summary>
    public class ImageFile : ImageSource
    {
        private readonly string filename;

        public ImageFile(string filename, int index = 0) : base(index)
        {
            this.filename = filename;
        }

        protected override ImageData Load() => ImageFromFile(filename);
    }
}
