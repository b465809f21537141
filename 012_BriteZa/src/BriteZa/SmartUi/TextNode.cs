/*
 * Creates a CustomTreeNode in Text state and sets TextPadding[0] and [3] to 2.
 */
namespace BriteZa.SmartUi
{
    internal class TextNode : CustomTreeNode
    {
        public TextNode() : base(NodeState.Text)
        {
            TextPadding[0] = TextPadding[3] = 2;
        }
    }
}
