/*
 * Empty abstract base for sequence items; its protected constructor allows only subclasses.
 */
namespace BriteZa.SmartUi
{
    internal abstract class SequenceItem
    {
        protected SequenceItem()
        {
        }
    }
}
