/*
 * Mouse click data that also names the clicked tree node; the wheel delta passed to the base is
 * always zero.
 */
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class CustomTreeNodeMouseClickEventArgs : MouseEventArgs
    {
        public CustomTreeNodeMouseClickEventArgs(CustomTreeNode node, MouseButtons button, int clicks, int x, int y) :
            base(button, clicks, x, y, 0)
        {
            Node = node;
        }

        public CustomTreeNode Node { get; private set; }
    }
}
