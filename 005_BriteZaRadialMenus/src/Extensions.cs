using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BriteZa.RadialMenus
{
	public static class VisualTreeExtensions
	{
		/// <summary>
		/// Every descendant of type T in the visual tree, depth first.
		/// </summary>
		public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				if (child is T found)
				{
					yield return found;
				}
				foreach (T descendant in child.FindVisualChildren<T>())
				{
					yield return descendant;
				}
			}
		}
	}

	namespace TextBlockExtensions
	{
		public static class TextBlockExtension
		{
			/// <summary>
			/// True when the text needs more width than the text block has after layout.
			/// </summary>
			public static bool IsTextTrimmed(this TextBlock textBlock)
			{
				textBlock.UpdateLayout();
				var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
				var text = new FormattedText(textBlock.Text, CultureInfo.CurrentCulture, textBlock.FlowDirection, typeface,
					textBlock.FontSize, textBlock.Foreground, VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);
				return text.Width > textBlock.ActualWidth;
			}
		}
	}
}
