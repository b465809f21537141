/*
 * Wraps a CustomTreeView and passes every ITreeView member on to it, so the wrapper holds almost
 * no state of its own. Each call goes through a cast to ITreeView, which reaches the control's
 * interface implementation even where that implementation is explicit. Event handlers are attached
 * directly on the wrapped control, so the control raises them. The only state kept here is the
 * XmlProfiles list. An implicit conversion lets the wrapper stand in wherever the raw control is
 * expected.
 */
using System;

namespace BriteZa.SmartUi
{
    internal class CommandTreeView : ITreeView
    {
        /// <summary>
        /// Backing field for XmlProfiles; nothing in this class passes it on to the wrapped
        /// control.
        /// </summary>
        ProfileInheritanceList xmlProfiles;

        /// <summary>
        /// The argument is stored without a null check; with a null control every forwarding member
        /// throws NullReferenceException.
        /// </summary>
        public CommandTreeView(CustomTreeView treeview)
        {
            TreeView = treeview;
        }

        /// <summary>
        /// Returns the wrapped control, so a CommandTreeView can be passed to code that takes a
        /// CustomTreeView; converting a null wrapper throws NullReferenceException.
        /// </summary>
        public static implicit operator CustomTreeView(CommandTreeView treeView) => treeView.TreeView;

        public event EventHandler<NodeSelectedEventArgs> NodeSelected
        {
            // The handler is stored on the wrapped control itself, so removing it through the
            // wrapper or through the control has the same effect.
            add => ((ITreeView)TreeView).NodeSelected += value;
            remove => ((ITreeView)TreeView).NodeSelected -= value;
        }

        public event EventHandler<NodeExpandedEventArgs> NodeExpanded
        {
            add => ((ITreeView)TreeView).NodeExpanded += value;
            remove => ((ITreeView)TreeView).NodeExpanded -= value;
        }

        public ProfileInheritanceList XmlProfiles
        {
            get => xmlProfiles;
            set
            {
                if (xmlProfiles != value)
                {
                    xmlProfiles = value;
                }
            }
        }

        /// <summary>
        /// Only the constructor assigns this, so the wrapper stays bound to one control for its
        /// whole life.
        /// </summary>
        public CustomTreeView TreeView { get; private set; }

        /// <summary>
        /// Reads and writes both go to the control, so selection changes made here raise the
        /// control's own NodeSelected handling.
        /// </summary>
        public CustomTreeNode SelectedNode { get => ((ITreeView)TreeView).SelectedNode; set => ((ITreeView)TreeView).SelectedNode = value; }
        public int RealHeight => ((ITreeView)TreeView).RealHeight;
        public CustomTreeNodeCollection Nodes { get => ((ITreeView)TreeView).Nodes; set => ((ITreeView)TreeView).Nodes = value; }

        public bool ApplyFilter(string filter)
        {
            return ((ITreeView)TreeView).ApplyFilter(filter);
        }

        public void ArrangeNodes()
        {
            ((ITreeView)TreeView).ArrangeNodes();
        }

        public void Clear()
        {
            ((ITreeView)TreeView).Clear();
        }

        public CustomTreeNode FindNode(string name)
        {
            return ((ITreeView)TreeView).FindNode(name);
        }

        public CustomTreeNode GetParentNode(CustomTreeNode node)
        {
            return ((ITreeView)TreeView).GetParentNode(node);
        }

        public void OnNodeExpanded(NodeExpandedEventArgs e)
        {
            ((ITreeView)TreeView).OnNodeExpanded(e);
        }

        public void OnNodeSelected(NodeSelectedEventArgs e)
        {
            ((ITreeView)TreeView).OnNodeSelected(e);
        }

        public void SelectFirstNode()
        {
            ((ITreeView)TreeView).SelectFirstNode();
        }

        public void SelectNext()
        {
            ((ITreeView)TreeView).SelectNext();
        }

        public bool SelectNode(string name)
        {
            return ((ITreeView)TreeView).SelectNode(name);
        }

        public void SelectPrevious()
        {
            ((ITreeView)TreeView).SelectPrevious();
        }

        public void SortAll()
        {
            ((ITreeView)TreeView).SortAll();
        }
    }
}
