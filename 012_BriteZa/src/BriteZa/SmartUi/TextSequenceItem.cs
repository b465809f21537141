/*
 * Sequence item that carries a text string and an integer pause.
 */
namespace BriteZa.SmartUi
{
    internal class TextSequenceItem : SequenceItem
    {
        #region Properties

        public string Text { get; set; }
        public int Pause { get; set; }


        #endregion Properties
    }
}
