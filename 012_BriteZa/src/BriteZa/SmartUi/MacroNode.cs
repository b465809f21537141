namespace BriteZa.SmartUi
{
  /// <summary>
  /// Macro node for an action/command node (a child node under the "SmartUiGroup" group node).
  /// </summary>
  internal class MacroNode : CommandAttributeNode
  {
    /// <summary>
    /// Fixes the node's state to Macro; everything else is inherited.
    /// </summary>
    public MacroNode()
      : base(NodeState.Macro)
    {
    }
  }
}
