/*
 * Stream search that SvgImage uses to skip any header before the <svg element.
 */
using System.IO;

namespace BriteZa.SVG
{
	public static class Stream
	{
		public static long Find(this System.IO.Stream haystack, string needle)
		{
			int b, i = 0;
			while ((b = haystack.ReadByte()) != -1)
			{
				if (b == needle[i++])
				{
					if (i == needle.Length)
					{
						// Returns where the match starts. For example, searching "ab<svg" for
						// "<svg" from position 0, the match ends at position 6 and the result is
						// 2. The stream is left just past the match.
						return haystack.Position - needle.Length;
					}
				}
				else
				{
					i = b == needle[0] ? 1 : 0;
				}
			}
			return -1;
		}
	}
}
