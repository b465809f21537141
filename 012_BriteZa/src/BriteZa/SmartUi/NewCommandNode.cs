using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
  /// <summary>
  /// Custom tree node for the 'New...' nodes of the custom tree view.
  /// </summary>
  internal class NewCommandNode : CustomTreeNode
  {
    /// <summary>
    /// Styles the 'New...' entries in bold 12-pixel Tahoma with a blue foreground, so they stand
    /// apart from ordinary nodes.
    /// </summary>
    public NewCommandNode() : base(NodeState.NewCommand)
    {
      Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Pixel);

      ForeColor = Color.FromArgb(0, 170, 230);
    }

    //--------------------------- NodeType ------------------------------//

    /// <summary>
    /// This command is used by the create a new node.  The owner node assigns the method based on its type.
    /// </summary>
    public Func<Form, CommandFlyoutForm, CustomTreeNode> New { get; set; }

    protected override void OnNodeMouseClick(CustomTreeNodeMouseClickEventArgs e)
    {
      if (e.Button != MouseButtons.Left)
      {
        return;
      }

      // This assumes the node's Parent is the CustomTreeView itself. Otherwise the cast yields
      // null and the call throws.
      CustomTreeView customTreeView = Parent as CustomTreeView;
      customTreeView.OnNodeSelected(new NodeSelectedEventArgs(this, NodeSelectedEventArgs.NodeAction.New));
    }
  }

  /// <summary>
  /// Carries the vertical extent, top and bottom, of an expanded node.
  /// </summary>
  public class NodeExpandedEventArgs : EventArgs
  {
    public NodeExpandedEventArgs(int top, int bottom)
    {
      Top = top;
      Bottom = bottom;
    }

    public int Top { get; private set; }
    public int Bottom { get; private set; }
  }

}
