using System.Xml;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Image source read from an Image element as SiImage.ToXPath writes it: Type "Glyph" with
    /// FontFamily and Glyphs, or Type "Data" with base64 Data.
    /// </summary>
    public class ImageXPath : ImageSource
    {
        private readonly XmlNode xmlNode;
        private readonly string xpath;

        public ImageXPath(XmlNode xmlNode, string xpath = ".")
        {
            this.xmlNode = xmlNode;
            this.xpath = xpath;
        }

        protected override ImageData Load()
        {
            XmlNode image = xmlNode.SelectSingleNode(xpath);
            if (image.Attributes?["Type"]?.Value == "Glyph")
            {
                using (var glyph = new ImageGlyph(image["FontFamily"].InnerText, image["Glyphs"].InnerText, System.Windows.Media.Colors.Black) { DesiredSize = DesiredSize })
                {
                    return new ImageData { Image = (System.Drawing.Image)glyph.Image.Image.Clone() };
                }
            }
            var data = image["Data"].InnerText.ToCharArray();
            return ImageFromArray(System.Convert.FromBase64CharArray(data, 0, data.Length));
        }
    }
}
