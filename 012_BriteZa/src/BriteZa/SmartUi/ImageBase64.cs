using System;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Image source that decodes base64 text holding an icon or a picture file.
    /// </summary>
    public class ImageBase64 : ImageSource
    {
        private readonly char[] base64;

        public ImageBase64(char[] base64, int index = 0) : base(index)
        {
            this.base64 = base64;
        }

        protected override ImageData Load() => ImageFromArray(Convert.FromBase64CharArray(base64, 0, base64.Length));
    }
}
