/*
 * Sequence step that carries only a pause length in milliseconds.
 */
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
	class PauseSequenceItem : SequenceItem
	{
		public int MilliSeconds { get; set; }
	}
}
