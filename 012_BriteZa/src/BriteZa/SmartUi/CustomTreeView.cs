namespace BriteZa.SmartUi
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Threading;

    /// <summary>
    /// A custom tree view that displays custom tree nodes.
    /// </summary>
    public class CustomTreeView : Control, ITreeView
    {
        /// <summary>
        /// Collection of visible nodes.
        /// </summary>
        private readonly List<CustomTreeNode> visibleNodes = new List<CustomTreeNode>();

        /// <summary>
        /// Current filter, used to show only nodes with a Text that matches this value.
        /// </summary>
        private string filter;

        /// <summary>
        /// Revision number, used to abort any long-running algorithms in case the tree is cleared
        /// while the algorithm is running.
        /// </summary>
        private volatile int revision;

        /// <summary>
        /// The node that is displayed at the top of the visible part of the tree.
        /// </summary>
        private CustomTreeNode firstVisibleNode;

        /// <summary>
        /// The node that is displayed at the bottom of the visible part of the tree.
        /// </summary>
        private CustomTreeNode lastVisibleNode;

        /// <summary>
        /// The screen location of the top-left corner of the tree (taking into account its scroll position).
        /// </summary>
        private Point screenLocation = Point.Empty;

        /// <summary>
        /// The currently selected node.
        /// </summary>
        private CustomTreeNode selectedNode;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomTreeView"/> class.
        /// </summary>
        public CustomTreeView()
        {
            // Nodes must be non-null from here on, because Clear, FindNode, ApplyFilter and
            // SortAll use it without checking.
            InitializeComponent();
            this.BackColor = Color.White;
            this.Nodes = new CustomTreeNodeCollection { Owner = this };
        }

        /// <summary>
        /// Occurs when a node has been selected.
        /// </summary>
        public event EventHandler<NodeSelectedEventArgs> NodeSelected;

        /// <summary>
        /// Occurs when a node has been expanded.
        /// </summary>
        public event EventHandler<NodeExpandedEventArgs> NodeExpanded;

        /// <summary>
        /// Gets or sets the selected node.
        /// </summary>
        public CustomTreeNode SelectedNode
        {
            get
            {
                return this.selectedNode;
            }

            set
            {
                // The old node loses its IsSelected flag before the new one gets it, so this
                // setter leaves at most one node flagged; assigning null only deselects.
                if (this.selectedNode != null)
                {
                    this.selectedNode.IsSelected = false;
                }

                this.selectedNode = value;

                if (this.selectedNode != null)
                {
                    this.selectedNode.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Gets the real height of the tree.
        /// </summary>
        public int RealHeight
        {
            get
            {
                // An empty or fully filtered tree reports 0; otherwise this is the bottom of the
                // lowest node that was laid out.
                if (this.lastVisibleNode == null)
                {
                    return 0;
                }
                else
                {
                    return this.lastVisibleNode.Bottom;
                }
            }
        }

        /// <summary>
        /// Gets or sets the nodes of the tree.
        /// </summary>
        public CustomTreeNodeCollection Nodes { get; set; }

        /// <summary>
        /// Signals that a node has been selected.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        public void OnNodeSelected(NodeSelectedEventArgs e)
        {
            this.NodeSelected?.Invoke(this, e);
        }

        /// <summary>
        /// Signals that a node has been expanded.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        public void OnNodeExpanded(NodeExpandedEventArgs e)
        {
            this.NodeExpanded?.Invoke(this, e);
        }

        /// <summary>
        /// Arranges the nodes, i.e. determines the visible nodes and their locations.
        /// </summary>
        public void ArrangeNodes()
        {
            // Bumping the revision makes any display batch still queued from an earlier pass
            // return without touching Controls.
            this.revision++;
            // Parent must already be set. Its screen origin is what ArrangeChildren uses to cap
            // how far down nodes are laid out.
            this.screenLocation = this.Parent.PointToScreen(Point.Empty);

            try
            {
                // Message 11 is sent to the parent with false here and with true in the finally
                // block, so the parent is not redrawn while its children are rebuilt, even if
                // arranging throws.
                NativeMethods.SendMessage(this.Parent.Handle, 11, false, 0);
                this.SuspendLayout();
                this.Visible = false;

                int top = 0;
                this.visibleNodes.Clear();
                // All node controls are removed; DoDisplayVisibleNodes adds back only those in
                // visibleNodes.
                this.Controls.Clear();
                this.ArrangeChildren(this.Nodes, ref top);

                // visibleNodes is filled in top-to-bottom order, so its first and last entries are
                // the top and bottom nodes.
                if (this.visibleNodes.Count > 0)
                {
                    this.firstVisibleNode = this.visibleNodes[0];
                    this.lastVisibleNode = this.visibleNodes[this.visibleNodes.Count - 1];
                }
                else
                {
                    this.firstVisibleNode = null;
                    this.lastVisibleNode = null;
                }

                this.Height = this.lastVisibleNode != null ? this.lastVisibleNode.Bounds.Bottom : 0;
                // Display can finish after this method returns, because large lists are added in
                // timed batches on the dispatcher.
                this.DisplayVisibleNodes();
            }
            finally
            {
                this.Visible = true;
                this.ResumeLayout();
                NativeMethods.SendMessage(this.Parent.Handle, 11, true, 0);
                this.Parent.Refresh();
            }
        }

        /// <summary>
        /// Selects the first node.
        /// </summary>
        public void SelectFirstNode()
        {
            if (this.firstVisibleNode != null)
            {
                this.SelectedNode = this.firstVisibleNode;
            }
        }

        /// <summary>
        /// Gets the parent node of <paramref name="node"/>, if any.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The parent node, or <c>null</c> if this node is a top level node.</returns>
        public CustomTreeNode GetParentNode(CustomTreeNode node)
        {
            return node.ParentCollection?.Parent;
        }

        /// <summary>
        /// Selects the next node.
        /// </summary>
        public void SelectNext()
        {
            if (this.SelectedNode != null)
            {
                // IndexOf gives -1 for a node that is not laid out, which becomes 0 here and is
                // rejected by index > 0. At the last node nothing changes; there is no
                // wrap-around.
                var index = this.visibleNodes.IndexOf(this.SelectedNode) + 1;

                if (index > 0 && index < this.visibleNodes.Count)
                {
                    this.SelectedNode = this.visibleNodes[index];
                }
            }
        }

        /// <summary>
        /// Selects the previous node.
        /// </summary>
        public void SelectPrevious()
        {
            if (this.SelectedNode != null)
            {
                var index = this.visibleNodes.IndexOf(this.SelectedNode) - 1;

                // A node that is not laid out gives -2, and the first node gives -1; both are
                // rejected, so there is no wrap-around.
                if (index >= 0 && index < this.visibleNodes.Count)
                {
                    this.SelectedNode = this.visibleNodes[index];
                }
            }
        }

        /// <summary>
        /// Finds the node with the given name.
        /// </summary>
        /// <param name="name">Name of the node.</param>
        /// <returns>The node with the given name, or <c>null</c> if not found.</returns>
        public CustomTreeNode FindNode(string name)
        {
            return this.FindNode(name, this.Nodes);
        }

        /// <summary>
        /// Applies the given filter.
        /// </summary>
        /// <param name="filter">Filter text.</param>
        /// <returns><c>true</c> if any nodes are visible, or <c>false</c> if no nodes are visible.</returns>
        public bool ApplyFilter(string filter)
        {
            // A null filter throws here. Lowering both sides makes the match a case-insensitive
            // substring test. An empty filter matches every leaf and collapses the categories.
            this.filter = filter.ToLower();
            this.FilterChildren(this.Nodes);
            this.ArrangeNodes();
            // The result depends on ArrangeNodes having just recomputed lastVisibleNode.
            return this.lastVisibleNode != null;
        }

        /// <summary>
        /// Clears this tree view.
        /// </summary>
        public void Clear()
        {
            // Bumping the revision stops any batch of DoDisplayVisibleNodes that is still queued
            // from adding controls after the clear.
            this.revision++;
            this.firstVisibleNode = null;
            this.lastVisibleNode = null;
            this.selectedNode = null;
            this.visibleNodes.Clear();
            this.Nodes.Clear();
            this.Controls.Clear();
        }

        /// <summary>
        /// Selects the node with the given name, if any, and displays it in the center of the visible part of the tree.
        /// </summary>
        /// <param name="name">Name of the node to select.</param>
        /// <returns><c>true</c> if the node was found, or <c>false</c> otherwise.</returns>
        public bool SelectNode(string name)
        {
            // FindAndSelect also collapses every expanded category and marks the ancestors of the
            // match with ContainsSelection, so the tree is arranged afresh afterwards.
            var result = this.FindAndSelect(name, this.Nodes);

            if (!result)
            {
                this.SelectedNode = null;
            }

            this.ArrangeNodes();
            return result;
        }

        /// <summary>
        /// Sorts all nodes and sub-nodes whose <see cref="CustomTreeNode.SortCommand"/> is not equal to "false".
        /// </summary>
        public void SortAll()
        {
            this.SortChildren(this.Nodes);
        }

        /// <summary>
        /// Overrides the <see cref="Control.OnParentChanged"/> method.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }

        /// <summary>
        /// Arranges the children nodes of <paramref name="nodes"/>, and updates <paramref name="top"/> to the end of the
        /// visible range.
        /// </summary>
        /// <param name="nodes">Collection of nodes whose children should be laid out.</param>
        /// <param name="top">Current top position.</param>
        private void ArrangeChildren(CustomTreeNodeCollection nodes, ref int top)
        {
            // Nodes are laid out only while top stays below 32767 minus the screen Y of the
            // parent. For example, a parent at screen Y 200 gives a limit of 32567. Nodes past the
            // limit stay hidden and are not added to visibleNodes.
            const int MaxTop = Int16.MaxValue;
            var bottom = MaxTop - this.screenLocation.Y;

            foreach (CustomTreeNode node in nodes)
            {
                // Every node is hidden first; DoDisplayVisibleNodes shows again only the ones
                // added to visibleNodes.
                node.Visible = false;
                bool isExpanded = false;
                var category = node as CategoryNode;

                // Spacing: an expanded category takes its height + 5 before its children and + 9
                // after them, a collapsed one takes its height + 1, and a leaf takes its height +
                // 1. For example, an expanded category of height 30 at 0 with one child of height
                // 20 puts the child at 35 and the next sibling at 65.
                if (top < bottom && !node.Hidden)
                {
                    node.Top = top;
                    this.visibleNodes.Add(node);

                    if (category?.Count > 0)
                    {
                        if (category.IsExpanded)
                        {
                            top += category.Height + 5;
                            isExpanded = true;
                        }
                        else
                        {
                            top += category.Height + 1;
                        }
                    }
                    else
                    {
                        top += node.Height + 1;
                    }
                }

                // This recursion runs even when the category itself was skipped, so its children
                // still get Visible reset. Each child's own Hidden decides whether it is placed.
                if (category?.Count > 0)
                {
                    this.ArrangeChildren(category, ref top);
                }

                // The 9 is added only when the category was placed and expanded.
                if (isExpanded)
                {
                    top += 9;
                }
            }
        }

        /// <summary>
        /// Recursively finds a node by name.
        /// </summary>
        /// <param name="name">Name to search for.</param>
        /// <param name="nodes">Collection of nodes.</param>
        /// <returns>The node with the given name, or <c>null</c> if not found.</returns>
        private CustomTreeNode FindNode(string name, CustomTreeNodeCollection nodes)
        {
            // Search is depth-first in collection order and returns the first match; a category
            // can match by its own name.
            foreach (var node in nodes)
            {
                if (node.Name == name)
                {
                    return node;
                }

                var category = node as CategoryNode;

                if (category?.Count > 0)
                {
                    var result = this.FindNode(name, category);

                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Recursively finds a node by name, and selects it.
        /// </summary>
        /// <param name="name">Name to search for.</param>
        /// <param name="nodes">Collection of nodes.</param>
        /// <returns><c>true</c> if a node with the given name was found, or <c>false</c> otherwise.</returns>
        private bool FindAndSelect(string name, CustomTreeNodeCollection nodes)
        {
            bool result = false;

            foreach (var node in nodes)
            {
                var category = node as CategoryNode;

                // A category with children is never selected itself. ContainsSelection is set on
                // each ancestor of a match, and result accumulates across siblings.
                if (category != null && category.Count > 0)
                {
                    result |= category.ContainsSelection = this.FindAndSelect(name, category);

                    // Every expanded category is collapsed, including those that hold the match.
                    if (category.IsExpanded)
                    {
                        category.Collapse();
                    }
                }
                else if (node.Name == name)
                {
                    this.SelectedNode = node;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Recursively filters all children.
        /// </summary>
        /// <param name="nodes">Collection of nodes to filter.</param>
        /// <returns><c>true</c> if no nodes match the filter, or <c>false</c> if any nodes match the filter.</returns>
        private bool FilterChildren(CustomTreeNodeCollection nodes)
        {
            // 1 means nothing in this collection matched yet; any match sets it to 0, and the
            // method returns true only when nothing matched.
            int FilterNotMatched = 1;

            foreach (var node in nodes)
            {
                var category = node as CategoryNode;

                if (category?.Count > 0)
                {
                    // Children are filtered first, so a category is hidden exactly when no
                    // descendant matches. The category's own Text is not tested.
                    category.FilterHidden = this.FilterChildren(category);

                    // With no filter, categories fold back. With a filter, categories that are not
                    // hidden are opened so their matches show.
                    if (string.IsNullOrEmpty(this.filter) && category.IsExpanded)
                    {
                        category.Collapse();
                    }

                    if (!string.IsNullOrEmpty(this.filter) && !category.Hidden && !category.IsExpanded)
                    {
                        category.Expand();
                    }

                    if (!category.FilterHidden)
                    {
                        Interlocked.Exchange(ref FilterNotMatched, 0);
                    }
                }
                else if (node.Text.ToLower().Contains(this.filter))
                {
                    node.FilterHidden = false;
                    Interlocked.Exchange(ref FilterNotMatched, 0);
                }
                else
                {
                    node.FilterHidden = true;
                }
            }

            return FilterNotMatched != 0;
        }

        /// <summary>
        /// Recursively sorts all nodes and sub-nodes whose <see cref="CustomTreeNode.SortCommand"/> is not equal to
        /// "false".
        /// </summary>
        /// <param name="nodes">Collection of nodes to sort.</param>
        private void SortChildren(CustomTreeNodeCollection nodes)
        {
            // The given collection is always sorted. A category whose SortCommand is exactly
            // "false" keeps its children's order, and sorting does not descend below it.
            nodes.Sort();

            foreach (var node in nodes)
            {
                var category = node as CategoryNode;

                if (category?.Count > 0 && category.SortCommand != "false")
                {
                    this.SortChildren(category);
                }
            }
        }

        /// <summary>
        /// Displays the visible nodes.
        /// </summary>
        private void DisplayVisibleNodes()
        {
            this.DisplayVisibleNodes(0, this.revision);
        }

        /// <summary>
        /// Displays the visible nodes.
        /// </summary>
        /// <param name="index">Current index in the <see cref="visibleNodes"/> list.</param>
        /// <param name="revision">Revision number.</param>
        private void DisplayVisibleNodes(int index, int revision)
        {
            // A queued batch whose revision is older than the current one is dropped.
            if (revision != this.revision)
            {
                return;
            }

            try
            {
                NativeMethods.SendMessage(this.Parent.Handle, 11, false, 0);
                this.SuspendLayout();
                this.Visible = false;
                this.DoDisplayVisibleNodes(index, revision);
            }
            finally
            {
                this.Visible = true;
                this.ResumeLayout();
                NativeMethods.SendMessage(this.Parent.Handle, 11, true, 0);
                // Invalidate with children and then Update paints the parent and its nodes right
                // away, after redraw is turned back on.
                this.Parent.Invalidate(true);
                this.Parent.Update();
            }
        }

        /// <summary>
        /// Adds all visible nodes as child controls in an idle loop.
        /// </summary>
        /// <param name="startIndex">Current index in the <see cref="visibleNodes"/> list.</param>
        /// <param name="revision">Revision number.</param>
        private void DoDisplayVisibleNodes(int startIndex, int revision)
        {
            if (revision != this.revision)
            {
                return;
            }

            var startTime = DateTime.UtcNow;
            // Each batch adds nodes for at most about 100 ms before yielding.
            var maxTime = new TimeSpan(TimeSpan.TicksPerMillisecond * 100);

            for (int i = startIndex; i < this.visibleNodes.Count; ++i)
            {
                // The clock is checked only at every 100th index, and never at a batch's first
                // index, so each batch makes progress. For example, a batch from 0 can yield at
                // 100, 200 and so on.
                if (i % 100 == 0 && i > startIndex && DateTime.UtcNow - startTime > maxTime)
                {
                    // The lambda captures i, which keeps its value because the method returns at
                    // once. Background priority lets input and rendering run between batches, and
                    // the revision is passed along so that a Clear or a new arrange cancels the
                    // batch.
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => this.DisplayVisibleNodes(i, revision)));
                    return;
                }

                var node = this.visibleNodes[i];

                // Adding only when absent keeps a node from being added twice when its batch runs
                // again.
                if (!this.Controls.Contains(node))
                {
                    this.Controls.Add(node);
                }

                node.Visible = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // These references are dropped on both the disposing and the finalizer paths.
            this.selectedNode = null;
            this.firstVisibleNode = null;
            this.lastVisibleNode = null;

            if (disposing)
            {
                this.components?.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
