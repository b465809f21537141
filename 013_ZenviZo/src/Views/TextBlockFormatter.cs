using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System;
using System.Xml;
using System.IO;

namespace ZenviZo.Views
{
    /// <summary>
    /// A helper class used to allow text to be displayed in a TextBlock control
    /// where the Text holds inline markup.
    /// </summary>
    public class TextBlockFormatter
    {
        // Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text", typeof(string), typeof(TextBlockFormatter),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure, TextPropertyChanged));

        /// <summary>
        /// Sets the string to assign to the text block.
        /// </summary>
        /// <param name="textBlock">The TextBlock to which to assign the text</param>
        /// <param name="value">The text to assign to the TextBlock</param>
        public static void SetText(DependencyObject textBlock, string value)
        {
            textBlock.SetValue(TextProperty, value);
        }

        /// <summary>
        /// Gets the value of the text to be formatted for the Text Block.
        /// </summary>
        /// <param name="textBlock">The TextBlock object to apply formatting to.</param>
        public static string GetText(DependencyObject textBlock)
        {
            return textBlock.GetValue(TextProperty) as string;
        }

        /// <summary>
        /// Event handler used to handle the parsing of the specified.
        /// text to be displayed on the Text Block.
        /// </summary>
        /// <param name="obj">The source of the event.</param>
        /// <param name="e">Additional details about the event.</param>
        private static void TextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Used only as an attached property on TextBlock; on any other element the value
            // change throws.
            if (obj is not TextBlock textBlock)
            {
                throw new ArgumentException("Argument is not a TextBlock.");
            }

            var text = (e.NewValue as string) ?? string.Empty;

            // Set space attribute so that spaces are not collapsed  
            text = "<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" + text + "</Span>";
            // Cleared before parsing, so a parse failure leaves the TextBlock empty rather than
            // showing the old text.
            textBlock.Inlines.Clear();

            try
            {
                using var reader = XmlReader.Create(new StringReader(text));
                var span = XamlReader.Load(reader) as Span;
                textBlock.Inlines.Add(span);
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
