/*
 * Plain data holder carrying an action ID, display text, description text and image together.
 */
using System.Drawing;

namespace BriteZa.SmartUi
{
    internal class AssignButtonActionArgs
    {
        public string ActionID { get; set; }
        public string Text { get; set; }
        public string DescriptionText { get; set; }
        public Image Image { get; set; }
    }
}
