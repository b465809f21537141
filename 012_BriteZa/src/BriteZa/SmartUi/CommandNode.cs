/*
 * Regular-command tree row whose edit icon is switched off; delete still follows ReadOnly.
 */
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    class CommandNode : CommandAttributeNode
    {
        public CommandNode()
            : base(NodeState.RegularCommand)
        {
            Editable = false;
        }
    }
}
