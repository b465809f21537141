/*
 * Lays out a tree of CustomTreeNode child controls top to bottom, hosting only nodes whose Hidden,
 * CollapseHidden and FilterHidden flags are all clear. ArrangeNodes walks Nodes depth-first
 * through ArrangeChildren, gives each shown node a Top offset and rebuilds the flat visibleNodes
 * list. That list then drives selection stepping, parent lookup and the batched display in
 * DisplayVisibleNodes. SelectNode and ApplyFilter first change node flags and expansion, then call
 * ArrangeNodes, so any flag change needs a layout pass afterwards. The revision counter ties each
 * pass to its deferred display batches, so batches from an older pass stop.
 */
namespace _telraNo
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Threading;
    using System.Windows.Forms;

    public class CustomTreeView : Control
    {
        /// <summary>
        /// Bumped by every ArrangeNodes call; display batches capture the value and return early
        /// once a newer pass has started.
        /// </summary>
        private volatile int revision = 0;

        /// <summary>
        /// Shown nodes in depth-first, top-to-bottom order, rebuilt on each layout pass;
        /// SelectNext, SelectPrevious and GetParentNode rely on this order.
        /// </summary>
        private List<CustomTreeNode> visibleNodes = new List<CustomTreeNode>();
        /// <summary>
        /// Lowercased text from ApplyFilter; FilterChildren tests leaf text against it.
        /// </summary>
        private string filter;
        /// <summary>
        /// Target name stored by SelectNode for FindAndSelect to compare against leaf names.
        /// </summary>
        private string name;
        private CustomTreeNode selectedNode = null;
        private int windowHeight;
        
        /// <summary>
        /// Screen position of the parent's client origin, taken in ArrangeNodes and used to cap
        /// layout offsets in ArrangeChildren.
        /// </summary>
        private Point screenLocation = Point.Empty;

        /// <summary>
        /// Ends of visibleNodes after the last pass, both null when nothing is shown; the last one
        /// also sets Height and RealHeight.
        /// </summary>
        private CustomTreeNode firstVisibleNode;
        private CustomTreeNode lastVisibleNode;

        public CustomTreeNodeCollection Nodes;

        public event CommandSelectEventHandler CommandSelected;
        public event ExpandEventHandler NodeExpanded;

        private System.ComponentModel.IContainer components = null;

        public CustomTreeNode SelectedNode
        {
            get
            {
                return selectedNode;
            }

            set
            {
                // Clears the flag on the old node before marking the new one, so at most one node
                // set through here is flagged; assigning null only deselects.
                if (selectedNode != null)
                    selectedNode.IsSelected = false;
                selectedNode = value;
                if (selectedNode != null)
                    selectedNode.IsSelected = true;
            }
        }
        public int RealHeight
        {
            get
            {
                if (lastVisibleNode != null)
                    return lastVisibleNode.Bottom;
                else
                    return 0;
            }
        }

        public CustomTreeView()
        {
            InitializeComponent();
            this.BackColor = Color.White;

            this.Nodes = new CustomTreeNodeCollection();
            this.Nodes.Owner = this;
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
        }

        #region Public methods
        
        /// <summary>
        /// Raises CommandSelected with this view as sender; does nothing when there are no
        /// subscribers.
        /// </summary>
        public void SelectCommand(CommandSelectEventArgs e)
        {
            if (this.CommandSelected != null)
            {
                this.CommandSelected(this, e);
            }
        }

        /// <summary>
        /// Raises NodeExpanded with this view as sender; does nothing when there are no
        /// subscribers.
        /// </summary>
        public void ScrollExpandedContent(ExpandEventArgs e)
        {
            if (this.NodeExpanded != null)
            {
                this.NodeExpanded(this, e);
            }
        }

        /// <summary>
        /// Spacing rules: a leaf advances top by Height + 1, a collapsed parent by Height, an
        /// expanded parent by Height + 5 before its children and 9 more after its subtree. Example:
        /// an expanded parent of height 30 at 0 puts its first child at 35, and a leaf of height 20
        /// under it at 35 leaves top at 56, then 65 after the subtree.
        /// </summary>
        private void ArrangeChildren(CustomTreeNodeCollection nodes, ref int top)
        {
            // Limit is 32767 minus the parent's screen Y, e.g. 32567 for a parent at screen Y 200;
            // nodes reached at or past it stay hidden and are not listed.
            int maxHeight = short.MaxValue - screenLocation.Y;
            foreach (CustomTreeNode node in nodes)
            {
                // Every node starts hidden, so only nodes that pass the checks below end up shown
                // by DisplayVisibleNodes.
                node.Visible = false;
                bool moveDown = false;

                if (top < maxHeight) //da ne bi doticao visinu integer-a.
                {
				    if (!node.Hidden && !node.CollapseHidden && !node.FilterHidden)
				    {
                        node.Top = top;
                        visibleNodes.Add(node);

					    if (node.Nodes.Count > 0)
					    {
						    if (node.IsExpanded)
						    {
							    top += node.Height + 5;
							    moveDown = true;
						    }
						    else
						    {
							    //Da bi level 1 cvorovi imali manji razmak kad nisu ekspandovani
							    top += node.Height;							    
						    }
					    }
					    else
					    {
						    top += node.Height + 1;
					    }
				    }
                }

                // Recurses even when this node was not placed, so every descendant is hidden and
                // only descendants with clear flags are placed.
                if(node.Nodes.Count>0)
				   ArrangeChildren(node.Nodes, ref top);
                
                // Only set when this node was placed and expanded, which adds the gap below its
                // whole subtree.
                if(moveDown)
                    top += 9;
            }
        }

        //ovde se izrade crtaju svi canvasi
        public void ArrangeNodes()
        {
            // Invalidates any display batch still queued from an earlier pass.
            this.revision++;

            //ekvivalent od this.Location ali za je kompletan ekran tj. visine ekrana.
            screenLocation = Parent.PointToScreen(Point.Empty);

            // Expects Parent to be set. Parent redraw, layout and this control's visibility are
            // turned off while children are moved, and the finally block restores all three and
            // refreshes even if layout throws.
            try
            {
                //iskljuci crtanje u parentu
                NativeMethods.SendMessage(Parent.Handle, NativeMethods.WM_SETREDRAW, false, 0);
                this.SuspendLayout();
                this.Visible = false;
                
                int top = 0;
                // Cleared before the walk so the list holds only nodes placed in this pass.
                this.visibleNodes.Clear();
                this.ArrangeChildren(this. Nodes, ref top);

                
                if (this.visibleNodes.Count > 0)
                {
                    this.firstVisibleNode = this.visibleNodes[0];
                    this.lastVisibleNode = this.visibleNodes[this.visibleNodes.Count- 1];
                }
                else
                {
                    this.firstVisibleNode = null;
                    this.lastVisibleNode = null;
                }

                //max y pos je napunjen tj ovo je visina "ekrana"
                this.Height = lastVisibleNode != null ? lastVisibleNode.Bounds.Bottom : 0;
                // May show only part of the list before returning and queue the rest.
                this.DisplayVisibleNodes();
            }
            finally
            {
                this.Visible = true;
                this.ResumeLayout();
                //opet ukljuci crtanje u parentu
                NativeMethods.SendMessage(Parent.Handle, NativeMethods.WM_SETREDRAW, true, 0);
                Parent.Refresh();
            }
        }

        public void SelectFirstNode()
        {
            if (this.firstVisibleNode != null)
            {
                this.SelectedNode = this.firstVisibleNode;
            }
        }

        /// <summary>
        /// Scans back from the node for the first entry one level up; in depth-first order anything
        /// in between is deeper or a sibling. Example: list A(0), B(1), C(2), D(1): for D the scan
        /// passes C and B and returns A. Returns null for level 0 or for a node not in the list.
        /// </summary>
        public CustomTreeNode GetParentNode(CustomTreeNode node)
        {
            if (this.visibleNodes.Contains(node) && node.Level > 0)
            {
                int parentLevel = node.Level - 1;
                int index = this.visibleNodes.IndexOf(node);

                for (int i = index - 1; i >= 0; i--)
                {
                    if (this.visibleNodes[i].Level == parentLevel)
                    {
                        return visibleNodes[i];
                    }
                }
            }

            return null;
        }

        public void SelectNext()
        {
            if (SelectedNode != null)
            {
                // IndexOf gives -1 for a node not in the list, so the index becomes 0 and the
                // check below leaves the selection as it is; at the last node nothing changes.
                int nextNodeIndex = this.visibleNodes.IndexOf(SelectedNode) + 1;
                if (nextNodeIndex > 0 && nextNodeIndex < visibleNodes.Count)
                {
                    SelectedNode = visibleNodes[nextNodeIndex];
                }
            }
        }
        public void SelectPrevious()
        {
            if (SelectedNode != null)
            {

                // At the first node, or for a node not in the list (-1 - 1 = -2), the check fails
                // and the selection stays.
                int prevNodeIndex = this.visibleNodes.IndexOf(SelectedNode) - 1;
                if (prevNodeIndex >= 0 && prevNodeIndex < visibleNodes.Count)
                {
                    SelectedNode = visibleNodes[prevNodeIndex];
                }
            }
        }

        public CustomTreeNode FindNode(string name)
        {
            return FindNode(name, Nodes);
        }

        /// <summary>
        /// Depth-first pre-order search by Name over all nodes, hidden ones included; returns the
        /// first match or null.
        /// </summary>
        public CustomTreeNode FindNode(string name, CustomTreeNodeCollection nodes)
        {
            foreach (CustomTreeNode node in nodes)
            {
                if (node.Name == name)
                    return node;
                if (node.Nodes.Count > 0)
                {
                    CustomTreeNode res = FindNode(name, node.Nodes);
                    if (res != null)
                        return res;
                }
            }

            return null;
        }

        /// <summary>
        /// Marks each parent with whether its subtree holds the match and collapses every expanded
        /// parent. Each matching leaf overwrites SelectedNode, so with duplicate names the last one
        /// visited in depth-first order stays selected.
        /// </summary>
        private bool FindAndSelect(CustomTreeNodeCollection nodes)
        {
            bool found = false;
            foreach (CustomTreeNode node in nodes)
            {
                if (node.Nodes.Count > 0)
                {
                    // The recursive result is stored on the node and then ORed into found, so one
                    // match anywhere below makes the whole branch report true.
                    found |= node.containsSelection = FindAndSelect(node.Nodes);
                    if (node.IsExpanded)
                    {
                        CustomTreeNode.HideCollapsed(node.Nodes);
                        node.IsExpanded = false;
                    }
                }
                else
                {
                    if (node.Name == this.name)
                    {
                        SelectedNode = node;
                        found = true;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Selection is cleared when no leaf matches, and the tree is laid out again either way
        /// because FindAndSelect collapsed parents.
        /// </summary>
        public bool SelectNode(string name)
        {
            this.name = name;
            bool found = this.FindAndSelect(this.Nodes);

            if (!found)
            {
                this.SelectedNode = null;
            }

            this.ArrangeNodes();
            return found;
        }

        /// <summary>
        /// Returns true when every node in the collection ends up filter-hidden, and for an empty
        /// collection; the counter starts at 1 for that case and drops to 0 once any node stays
        /// visible. A parent is filter-hidden exactly when all its children are.
        /// </summary>
        private bool FilterChildren(CustomTreeNodeCollection Nodes)
        {
            int filterHiddenNodesCount = 1;//Za false;
            foreach (CustomTreeNode node in Nodes)
            {
                if (node.Nodes.Count > 0)
                {
                    node.FilterHidden = this.FilterChildren(node.Nodes);

                    //ovde node.FilterHidden ce biti false ako node nije skriven
                    if (string.IsNullOrEmpty(filter) && node.IsExpanded)
                    {
                        CustomTreeNode.HideCollapsed(node.Nodes);
                        node.IsExpanded = false;
                    }
                    if (!string.IsNullOrEmpty(filter) && !node.Hidden && !node.FilterHidden && !node.IsExpanded)
                    {
                        CustomTreeNode.ShowExpanded(node.Nodes);
                        node.IsExpanded = true;
                    }
                    if (node.FilterHidden == false)
                    {
                        Interlocked.Exchange(ref filterHiddenNodesCount, 0);
                    }
                }
                else
                {
                    // With an empty filter Contains("") is true, so every leaf stays visible.
                    // Example: filter "ab" keeps "Tab" and hides "X".
                    if (node.Text.ToLower().Contains(filter))
                    {
                        node.FilterHidden = false;
                        Interlocked.Exchange(ref filterHiddenNodesCount, 0);
                    }
                    else
                    {
                        node.FilterHidden = true;
                    }
                }
            }

            return filterHiddenNodesCount != 0;
        }

        /// <summary>
        /// The argument must not be null because it is lowercased at once. Returns true when at
        /// least one node is shown after filtering.
        /// </summary>
        public bool ApplyFilter(string filter)
        {
            this.filter = filter.ToLower();

            var time = DateTime.UtcNow;
            this.FilterChildren(this.Nodes);
            var span = DateTime.UtcNow - time;


            time = DateTime.UtcNow;
            this.ArrangeNodes();
            span = DateTime.UtcNow - time;

            return this.lastVisibleNode != null;
        }

        /// <summary>
        /// Empties the node collection and removes every hosted child control.
        /// </summary>
        public void Clear()
        {
            Nodes.Clear();
            this.Controls.Clear();
        }

        /// <summary>
        /// Sorts each level in place; a node whose SortCommand is the string "false" is still
        /// ordered among its siblings, but its children keep their order.
        /// </summary>
        private void sortChildren(CustomTreeNodeCollection nodes)
        {
            nodes.Sort();

            foreach (CustomTreeNode node in nodes)
            {
                if (node.Nodes.Count > 0 && node.SortCommand != "false")
                {
                    this.sortChildren(node.Nodes);
                }
            }
        }

        public void SortAll()
        {
            this.sortChildren(Nodes);
        }
        #endregion

        #region Private methods

        private void DisplayVisibleNodes()
        {
            DisplayVisibleNodes(0, revision);
        }

        /// <summary>
        /// Adds each node to Controls once and shows it, starting at startIndex. Every 100 nodes
        /// past the start it checks elapsed time, and past 100 ms (1,000,000 ticks) it queues the
        /// rest at Background priority on the current dispatcher and returns, letting other queued
        /// work run between batches.
        /// </summary>
        private void DisplayVisibleNodes(int startIndex, int revision)
        {
            if (revision != this.revision)
                return;

            var startTime = DateTime.UtcNow;
            var time = new TimeSpan(1000000);
            for (int index = startIndex; index < this.visibleNodes.Count; index++)
            {
                if (index % 100 == 0 && index>startIndex)
                {
                    var endTime = DateTime.UtcNow;
                    if (endTime - startTime > time)
                    {
                       // The callback checks the revision again and runs the next batch with
                       // redraw off, as ArrangeNodes does; it returns right after queuing, so the
                       // captured index is where the next batch resumes.
                       System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                       {
                            if (revision != this.revision)
                                return;
                            try
                            {
                                //iskljuci crtanje u parentu
                                NativeMethods.SendMessage(Parent.Handle, NativeMethods.WM_SETREDRAW, false, 0);
                                this.SuspendLayout();
                                this.Visible = false;
                                DisplayVisibleNodes(index, revision);
                            }
                            finally
                            {
                                this.Visible = true;
                                this.ResumeLayout();
                                //opet ukljuci crtanje u parentu
                                NativeMethods.SendMessage(Parent.Handle, NativeMethods.WM_SETREDRAW, true, 0);
                                Parent.Refresh();
                            }
                        }));
                        return;
                    }
                }
                CustomTreeNode node = this.visibleNodes[index];
                if (!this.Controls.Contains(node))
                {
                    this.Controls.Add(node);
                }

                node.Visible = true;
            }
        }

        #endregion


        #region Public Api
        public void SetWindowHeight(int windowHeight)
        {
            this.windowHeight = windowHeight;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
