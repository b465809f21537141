/*
 * Declares a tree view contract with events for node selection and expansion, each paired with a
 * method taking its event args, plus lookup and selection of nodes by name, stepping the
 * selection, filtering, sorting and arranging.
 */
using System;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// The public members of CustomTreeView, which CommandTreeView forwards to the tree it wraps.
    /// </summary>
    public interface ITreeView
    {
        event EventHandler<NodeSelectedEventArgs> NodeSelected;
        event EventHandler<NodeExpandedEventArgs> NodeExpanded;

        CustomTreeNode SelectedNode { get; set; }
        int RealHeight { get; }
        CustomTreeNodeCollection Nodes { get; set; }

        bool ApplyFilter(string filter);
        void ArrangeNodes();
        void Clear();
        CustomTreeNode FindNode(string name);
        CustomTreeNode GetParentNode(CustomTreeNode node);
        void OnNodeExpanded(NodeExpandedEventArgs e);
        void OnNodeSelected(NodeSelectedEventArgs e);
        void SelectFirstNode();
        void SelectNext();
        /// <summary>
        /// Selecting by name returns a bool, while FindNode returns the node itself.
        /// </summary>
        bool SelectNode(string name);
        void SelectPrevious();
        void SortAll();
    }
}
