/*
 * Carries the text and the optional image stream of a profile's info line.
 */
using System.IO;

namespace BriteZa
{
	public class InfoLineData
	{
		public string Text { get; set; }

		public Stream ImageStream { get; set; }
	}
}
