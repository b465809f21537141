/*
 * Lets XAML declare a colour as Foreground blended with Background, computed by the Blend
 * extension when markup loads.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media;

namespace BriteZa.VirtualLCD
{
	public class ColorExtension : MarkupExtension
	{
		public Color Foreground { get; set; }
		public Color Background { get; set; }

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return Foreground.Blend(Background);
		}
	}
}
