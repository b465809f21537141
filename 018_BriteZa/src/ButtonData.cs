using System.IO;

namespace BriteZa
{
	/// <summary>
	/// One button assignment of a profile: its virtual key, label, action and optional image.
	/// </summary>
	public class ButtonData
	{
		public string V3DK { get; set; }
		public string VKey => V3DK;
		public string Text { get; set; }
		public string ActionID { get; set; }
		public Stream ImageStream { get; set; }
	}
}
