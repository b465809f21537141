using System;

namespace BriteZa
{
	/// <summary>
	/// Format provider for XPath queries: {0:V} writes the argument as an XPath string literal,
	/// quoted so that any ' or " in it stays part of the value.
	/// </summary>
	public class XPathCustomFormatter : IFormatProvider, ICustomFormatter
	{
		public object GetFormat(Type formatType)
		{
			return formatType == typeof(ICustomFormatter) ? this : null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			string value = arg?.ToString() ?? string.Empty;
			if (format != "V")
			{
				return arg is IFormattable formattable ? formattable.ToString(format, null) : value;
			}

			if (!value.Contains("'"))
			{
				return "'" + value + "'";
			}
			if (!value.Contains("\""))
			{
				return "\"" + value + "\"";
			}
			// Both quote kinds: join the pieces between single quotes with concat().
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}
	}
}
