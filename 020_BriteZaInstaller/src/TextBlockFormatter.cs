using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace BriteZa.Installer
{
    /// <summary>
    /// Форматирование текстового блока.
    /// Позволяет задавать в Run-элементах Text-свойство содержащее теги форматирования
    /// </summary>
    public class TextBlockFormatter
    {
        /// <summary>
        /// AffectsMeasure triggers a relayout whenever the formatted text changes.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(TextBlockFormatter),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure, new PropertyChangedCallback(TextPropertyChanged)));

        public static void SetText(DependencyObject textBlock, string value)
        {
            textBlock.SetValue(TextProperty, value);
        }

        public static string GetText(DependencyObject textBlock)
        {
            return textBlock.GetValue(TextProperty) as string;
        }

        /// <summary>
        /// The text is parsed as XAML, so it must be well-formed markup, for example "a
        /// &lt;Bold&gt;b&lt;/Bold&gt;". Malformed markup leaves the TextBlock empty.
        /// </summary>
        private static void TextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // This property may only be attached to a TextBlock.
            if (!(obj is TextBlock textBlock))
            {
                throw new ArgumentException("Argument is not a TextBlock.");
            }

            string text = e.NewValue as string ?? string.Empty;
            // Format some text; can use your own formatting of other tags here
            text = "<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" + text + "</Span>";

            // Existing inlines are cleared first so repeated changes replace the content instead
            // of appending to it.
            textBlock.Inlines.Clear();
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(text)))
                {
                    Span span = XamlReader.Load(reader) as Span;
                    textBlock.Inlines.Add(span);
                }
            }
            catch (XmlException)
            {
            }
            catch (XamlParseException)
            {
            }
        }

    }
}
