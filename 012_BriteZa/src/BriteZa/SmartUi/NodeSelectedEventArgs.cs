using System;

namespace BriteZa.SmartUi
{
  /// <summary>
  /// Tells listeners which tree node was acted on and which action was requested.
  /// </summary>
  public class NodeSelectedEventArgs : EventArgs
  {
    /// <summary>
    /// Node action for button binding: None = no action, New = create a new node, Edit = open node for editing, Delete = delete the node.
    /// </summary>
    public enum NodeAction
    {
      None,
      New,
      Edit,
      Delete
    }

    public NodeSelectedEventArgs(CustomTreeNode node, NodeAction state)
    {
      Node = node;
      State = state;
    }

    public CustomTreeNode Node { get; private set; }
    public NodeAction State { get; private set; }
  }

}
