/*
 * Tree row for an application extension command, identified by its CommandId string.
 */
using System;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    class ApplicationCommandNode : CustomTreeNode
    {
        public ApplicationCommandNode()
            : base(NodeState.AppExtCommand)
        {
        }

        public String CommandId { get; set; }
    }
}
