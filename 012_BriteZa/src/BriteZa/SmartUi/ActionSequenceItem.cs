/*
 * An action ID with a pause value, as one sequence step.
 */
namespace BriteZa.SmartUi
{
    internal class ActionSequenceItem : SequenceItem
    {
        public string ActionID { get; set; }
        public int Pause { get; set; }
    } 
}
