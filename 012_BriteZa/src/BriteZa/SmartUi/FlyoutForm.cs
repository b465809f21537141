/*
 * Shows a borderless popup that lists a CustomTreeView inside panel1. It scrolls the tree by
 * moving the tree's Top to zero or a negative offset, so that panel1 clips it. Every scroll path
 * reports that offset to customScrollBar1 through SetScrollValues(-Top, panel height, tree
 * height), and the bar's ScrollModified writes it back. Keyboard handlers change the selection and
 * then call CheckSelectionVisibility or raise NodeExpanded to keep nodes in view. In function
 * selection mode a search box filters the tree, the bottom 7-pixel strip becomes a resize edge,
 * and the height is saved on deactivation and restored on activation. Losing activation always
 * hides the form.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteZa.Win32;
using Point = System.Drawing.Point;

namespace BriteZa.SmartUi
{
    public partial class FlyoutForm : Form_ExStyle
    {
        /// <summary>
        /// Both pens are shared by every instance and are not disposed here. The first draws the
        /// outline from borderPolygon; the second frames the search box and draws the bottom
        /// separator.
        /// </summary>
        private static Pen activeBorderPen = new Pen(Color.FromArgb(102, 102, 102));
        private static Pen searchFilterPen = new Pen(Color.FromArgb(217, 217, 217));

        // Height of the search filter area shown in function selection mode
        private const int functionSelectionPanelSize = 30;

        public bool FunctionSelection
        {
            get { return functionSelection; }
            set
            {
                // The change applies only when the value really changes, so the 30-pixel shift is
                // never added twice. For example, turning the mode on moves panel1 from Top 16,
                // Height 148 to Top 46, Height 118, which makes room for the search box. Turning
                // it off undoes that.
                if (functionSelection != value)
                {
                    int delta = value ? functionSelectionPanelSize : -functionSelectionPanelSize;

                    panel1.Top += delta;
                    panel1.Height -= delta;
                    DoubleBuffered = value;
                    functionSelection = value;

                    searchFilter.Enabled = value;
                    searchFilter.Visible = value;
                    MagnifyingGlass.Visible = value;
                }
            }
        }

        /// <summary>
        /// Holds the selection captured when the form activates. customTree_Leave puts it back, and
        /// deactivation clears it.
        /// </summary>
        private CustomTreeNode firstSelectedNode = null;

        /// <summary>
        /// The tree of nodes the flyout lists.
        /// </summary>
        public CustomTreeView TreeView => customTree;

        /// <summary>
        /// Pixels scrolled per wheel line. flyoutForm_MouseWheel multiplies it by the system's
        /// lines-per-notch setting.
        /// </summary>
        private const int wheelStep = 22;
        private bool functionSelection = false;

        // Offset of customTree to borderPolygon top
        private const int treeViewOffsetY = 58;

        // Bounding polygon for drawing the border
        private Point[] borderPolygon = null;

        /// <summary>
        /// This hides, rather than overrides, Control.Hide, which is not virtual. Only calls made
        /// through a FlyoutForm reference clear Owner first; calls through a Form or Control
        /// reference skip that step.
        /// </summary>
        public void Hide()
        {
            Owner = null;
            base.Hide();
        }

        public void ClearSearchFilter()
        {
            if (functionSelection)
            {
                // Clearing the text raises TextChanged when there was text. That re-runs the
                // filter with an empty string and hides NoMatchLabel.
                searchFilter.Clear();
            }
        }

        // Scroll the tree to show the selected node
        public void ScrollToSelection()
        {
            // Acts only when the tree is taller than the panel. The candidate offset places the
            // row above the selected node at the panel top; if that would leave blank space below
            // the tree, the tree is bottom-aligned instead. For example, with panel 148, tree 400
            // and a node at 220 with height 22: -220+22+400 = 202 is not below 148, so Top = -198.
            // With the node at 300 the sum is 122, so Top = 148-400 = -252.
            if ((customTree.SelectedNode != null) && (customTree.Height > panel1.ClientSize.Height))
            {
                if (-customTree.SelectedNode.Bounds.Top + customTree.SelectedNode.Bounds.Height + customTree.Height < panel1.ClientSize.Height)
                {
                    customTree.Top = panel1.ClientSize.Height - customTree.Height;
                }
                else
                {
                    customTree.Top = -customTree.SelectedNode.Bounds.Top + customTree.SelectedNode.Bounds.Height;
                }
                customScrollBar1.SetScrollValues(-customTree.Top, panel1.ClientSize.Height, customTree.Height);
            }
        }

        public void SetRegion()
        {
            GraphicsPath path = new GraphicsPath();

            // Builds an outline with a left-pointing notch. The left edge runs at x = 9 except for
            // a tip at (-1, 14), which lies outside the client area; the other points follow the
            // client rectangle.
            borderPolygon = new Point[]
                {
                    new Point(9, 0),
                    new Point(9, 8),
                    new Point(-1, 14),
                    new Point(9, 20),

                    new Point(9, ClientSize.Height),
                    new Point(ClientSize.Width, ClientSize.Height),
                    new Point(ClientSize.Width, 0)
                };

            path.AddPolygon(borderPolygon);
            
            // The window is clipped to this shape, so the area left of x = 9 outside the notch is
            // not shown.
            Region = new Region(path);

            // After the region is set, the points are pulled one pixel inward along the notch,
            // bottom and right edges. This makes the outline drawn by OnPaint fall on pixels
            // inside the region; a point on x = Width or y = Height would lie outside it.
            borderPolygon[1].Y += 1;
            borderPolygon[2].X += 1;
            borderPolygon[3].Y -= 1;
            borderPolygon[4].Y -= 1;
            borderPolygon[5].Y -= 1;
            borderPolygon[5].X -= 1;
            borderPolygon[6].X -= 1;
        }

        /// <summary>
        /// Rebuilds the tooltip entries from customTree.Nodes downward. AddTooltip decides which
        /// nodes get one.
        /// </summary>
        public void AddTooltips()
        {
            if (tooltip == null)
                tooltip = new FlatTooltip();
            else
                tooltip.RemoveAll();

            AddTooltip(customTree.Nodes);
        }

        public FlyoutForm()
            : base(WindowExStyles.TopMost)
        {
            InitializeComponent();

            tooltip = new FlatTooltip();
            tooltip.Owner = this;
        }

        #region Private functions

        private void customTree_NodeExpanded(object sender, NodeExpandedEventArgs e)
        {
            // e.Top and e.Bottom span the expanded category and its last visible child, in tree
            // coordinates. Nothing moves unless that span ends below the visible panel.
            if (customTree.Top + e.Bottom > panel1.ClientSize.Height)
            {
                // A block taller than the panel is shown from its first row; a shorter block is
                // bottom-aligned. For example, with panel 148 and tree Top 0: Top 100, Bottom 300
                // gives Top = -100, while Top 100, Bottom 200 gives Top = 148 - 200 = -52.
                if (e.Bottom - e.Top > panel1.ClientSize.Height)
                {
                    customTree.Top = -e.Top;
                }
                else
                {
                    customTree.Top = panel1.ClientSize.Height - e.Bottom;
                }
                customScrollBar1.SetScrollValues(-customTree.Top, panel1.ClientSize.Height, customTree.Height);
            }
        }

        private FlatTooltip tooltip;

        private void AddTooltip(CustomTreeNodeCollection collection)
        {
            foreach (CustomTreeNode current in collection)
            {
                // A category with children gets no tooltip of its own; instead its children are
                // visited recursively. Leaves and empty categories go to the else branch.
                if (current is CategoryNode category && category.Count > 0)
                {
                    AddTooltip(category);
                }
                else
                {
                    // DescriptionText is used when it has text; otherwise the node's display Text
                    // is reused.
                    string tooltipText = String.IsNullOrEmpty(current.DescriptionText) ? current.Text : current.DescriptionText;
                    tooltip.SetToolTip(current, tooltipText);
                }
            }
        }

        private void CheckSelectionVisibility()
        {
            // Does nothing when there is no selection, when the selected node reports
            // CollapseHidden, or when the whole tree fits in the panel.
            if ((customTree.SelectedNode != null) &&
                (!customTree.SelectedNode.CollapseHidden) && 
                (customTree.Height > panel1.ClientSize.Height))
            {
                // Scrolls by the least amount needed. A node above the panel top gets its top
                // aligned to the panel top, and a node below the panel bottom gets its bottom
                // aligned to the panel bottom. For example, with tree Top -100 and node Bounds
                // 60..82: -100+60 < 0, so Top = -60.
                if (customTree.Top + customTree.SelectedNode.Bounds.Top < 0)
                {
                    customTree.Top = -customTree.SelectedNode.Bounds.Top;
                    customScrollBar1.SetScrollValues(-customTree.Top, panel1.ClientSize.Height, customTree.Height);
                }
                else if (customTree.Top + customTree.SelectedNode.Bounds.Bottom > panel1.ClientSize.Height)
                {
                    customTree.Top = -customTree.SelectedNode.Bounds.Bottom + panel1.ClientSize.Height;
                    customScrollBar1.SetScrollValues(-customTree.Top, panel1.ClientSize.Height, customTree.Height);
                }
            }
        }

        private void customScrollBar1_ScrollModified(object sender, ScrollEventArgs e)
        {
            // The bar's value is the tree's pixel offset, so the tree moves up by that many pixels
            // inside panel1.
            customTree.Top = -e.NewValue;
        }

        private void flyoutForm_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel input is ignored while the tree fits, because customTree_SizeChanged hides the
            // scroll bar then.
            if (customScrollBar1.Visible)
            {
                int[] scrollLines = new int[] { 0 };

                // The one-element array is pinned so SystemParametersInfo can write the
                // lines-per-notch value through a fixed address. The handle is freed in finally
                // even if the call throws.
                System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(scrollLines, System.Runtime.InteropServices.GCHandleType.Pinned);
                bool success;
                try
                {
                    success = NativeMethods.SystemParametersInfo(
                        NativeMethods.SPI_GETWHEELSCROLLLINES,
                        0,
                        handle.AddrOfPinnedObject(),
                        0);
                }
                finally
                {
                    handle.Free();
                }

                // A failed query ends the handler with an exception, and no scroll happens.
                if (!success)
                {
                    throw new Exception("Failed to get scroll lines number");
                }
                // For example, 3 lines per notch gives 3 * 22 = 66 pixels. A negative Delta (wheel
                // turned toward the user) passes +66, and a positive Delta passes -66.
                scrollLines[0] = scrollLines[0] * wheelStep;
                customScrollBar1.MouseWheelRotated(e.Delta < 0 ? scrollLines[0] : -scrollLines[0]);
            }
        }

        private void searchFilter_TextChanged(object sender, EventArgs e)
        {
            bool matchedItemFound = customTree.ApplyFilter(searchFilter.Text);
            // ApplyFilter reports whether any node matched. The message appears only for a
            // non-empty filter with no matches, so an empty box never shows it.
            NoMatchLabel.Visible = !matchedItemFound && !String.IsNullOrEmpty(searchFilter.Text);
        }

        private void FlyoutForm_SizeChanged(object sender, EventArgs e)
        {
            // The first size change after construction fixes the current size as MinimumSize.
            // WndProc's double-click snap uses it, and it also sets the tree's minimum height. For
            // example, a 172-pixel-tall form gives the tree a minimum height of 172 - 58 = 114.
            if (MinimumSize.IsEmpty)
            {
                MinimumSize = Size;
                customTree.MinimumSize = new Size(panel1.Width, MinimumSize.Height - treeViewOffsetY);
            }

            // The region and border points depend on ClientSize, so both are rebuilt and the form
            // is repainted on every resize.
            SetRegion();
            Refresh();
        }

        private void Flyout_Activate(object sender, EventArgs e)
        {
            if (functionSelection)
            {
                // Restores the height saved by Flyout_Deactivate. A stored value of 0 or less
                // leaves the current height unchanged.
                if ((Properties.Settings.Default.FlyoutPanelHeight > 0) && (this.Height != Properties.Settings.Default.FlyoutPanelHeight))
                    Height = Properties.Settings.Default.FlyoutPanelHeight;
                searchFilter.Focus();
            }
            firstSelectedNode = customTree.SelectedNode;
        }

        // Store the panel height and hide the form when it is deactivated
        private void Flyout_Deactivate(object sender, EventArgs e)
        {
            if (functionSelection)
            {
                // The resized height is persisted only in function selection mode, and
                // Flyout_Activate reads it back.
                Properties.Settings.Default.FlyoutPanelHeight = Height;
                Properties.Settings.Default.Save();
            }
            firstSelectedNode = null;

            // Calls this class's Hide, so Owner is cleared as well.
            Hide();
        }

        private void panel_SizeChanged(object sender, EventArgs e)
        {
        }

        private void customTree_SizeChanged(object sender, EventArgs e)
        {
            // The tree grows to RealHeight only when that exceeds its minimum height; otherwise it
            // keeps its current height.
            if (customTree.RealHeight > customTree.MinimumSize.Height)
            {
                customTree.Height = customTree.RealHeight;
            }

            if (customTree.Height > panel1.ClientSize.Height)
            {
                customScrollBar1.Visible = true;
                // If the tree has shrunk while scrolled, its bottom can sit above the panel
                // bottom; pulling it down removes the gap. For example, with panel 148, a tree of
                // 300 at Top -200 has Bottom 100, so Top becomes 148 - 300 = -152.
                if (customTree.Bottom < panel1.ClientSize.Height)
                {
                    customTree.Top = panel1.ClientSize.Height - customTree.Height;
                }
                customScrollBar1.SetScrollValues(-customTree.Top, panel1.ClientSize.Height, customTree.Height);
            }
            else
            {
                // A tree that fits is pinned to the panel top and the scroll bar is hidden, which
                // also turns off wheel scrolling.
                customTree.Top = panel1.ClientRectangle.Top;
                customScrollBar1.Visible = false;
            }           
        }

        private void customTree_Enter(object sender, System.EventArgs e)
        {
            if (functionSelection)
            {
                // Entering the tree in function selection mode, for example with Down from the
                // search box, selects the first node; it is then scrolled into view.
                customTree.SelectFirstNode();
            }
            CheckSelectionVisibility();
        }

        private void customTree_Leave(object sender, System.EventArgs e)
        {
            // Browsing with the arrow keys is undone when focus leaves. The selection goes back to
            // the node captured in Flyout_Activate, or to null after deactivation.
            customTree.SelectedNode = firstSelectedNode;
        }

        private void customTree_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Return:
                    // Marking these as input keys keeps WinForms from using them for dialog
                    // navigation, so they reach customTree_KeyDown.
                    e.IsInputKey = true;
                    break;
            }
        }

        private void customTree_KeyDown(object sender, KeyEventArgs e)
        {
            CustomTreeNode selectedNode = customTree.SelectedNode;
            // Without a selection only Up and Down are handled, since Left, Right and Return act
            // on the selected node.
            if ((selectedNode == null) && ((e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Right) || (e.KeyCode == Keys.Return)))
                return;
            switch (e.KeyCode)
            {
                case Keys.Down:                    
                    customTree.SelectNext();
                    CheckSelectionVisibility();
                    break;
                case Keys.Up:
                    customTree.SelectPrevious();
                    CheckSelectionVisibility();
                    break;
                case Keys.Left:
                    // Left on a leaf or an empty category moves to its parent (stopping at a root
                    // node) and then collapses that parent if it is expanded. On a category with
                    // children, Left only collapses it, and does nothing if it is already
                    // collapsed.
                    if (!(selectedNode is CategoryNode leftCategory && leftCategory.Count > 0))
                    {
                        CustomTreeNode parent = customTree.GetParentNode(selectedNode);
                        if (parent == null)
                            break;
                        customTree.SelectedNode = parent;
                        selectedNode = customTree.SelectedNode;
                    }
                    if ((selectedNode is CategoryNode collapsing && collapsing.Count > 0) && (collapsing.IsExpanded))
                    {
                        collapsing.Collapse();
                        customTree.ArrangeNodes();
                    }
                    break;
                case Keys.Right:
                    // Right only expands a collapsed category that has children; on any other node
                    // it does nothing.
                    if ((selectedNode is CategoryNode expanding && expanding.Count > 0) && (!expanding.IsExpanded))
                    {
                        expanding.Expand();
                        customTree.ArrangeNodes();
                        // ArrangeNodes runs first so that the category's Top and its last visible
                        // child's Bottom are read after re-layout. Raising NodeExpanded lets
                        // customTree_NodeExpanded scroll the new block into view. With no visible
                        // child, the category's own Bottom is used.
                        customTree.OnNodeExpanded(new NodeExpandedEventArgs(expanding.Top, expanding.GetLastVisibleNode()?.Bottom ?? expanding.Bottom));
                        customTree.SelectNext();
                        CheckSelectionVisibility();
                    }
                    break;
                case Keys.Return:                   
                    // Return toggles a category that has children, using the same steps as Right
                    // and Left.
                    if (selectedNode is CategoryNode category && category.Count > 0)
                    {
                        if (!category.IsExpanded)
                        {
                            category.Expand();
                            customTree.ArrangeNodes();
                            customTree.OnNodeExpanded(new NodeExpandedEventArgs(category.Top, category.GetLastVisibleNode()?.Bottom ?? category.Bottom));
                            customTree.SelectNext();
                            CheckSelectionVisibility();
                        }
                        else
                        {
                            category.Collapse();
                            customTree.ArrangeNodes();
                        }
                    }
                    else
                    {
                        // On a leaf or empty category, Return raises NodeSelected with
                        // NodeAction.None unless the node reports CollapseHidden.
                        if(!selectedNode.CollapseHidden)
                            customTree.OnNodeSelected(new NodeSelectedEventArgs(customTree.SelectedNode, NodeSelectedEventArgs.NodeAction.None));
                    }
                    break;
            }
        }

        private void searchFilter_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    // Only Down is marked as an input key. KeyDown then moves focus into the tree,
                    // which raises customTree_Enter.
                    e.IsInputKey = true;
                    break;
            }
        }

        private void searchFilter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                customTree.Select();
            }
        }

        private void FlyoutForm_VisibleChanged(object sender, EventArgs e)
        {
            Enabled = false;
            Enabled = true;
        }
        #endregion

        #region Override functions

        protected override void WndProc(ref Message m)
        {
            // Only in function selection mode do the bottom 7 pixels act as a resize edge on this
            // borderless form.
            if (functionSelection && ((m.Msg == NativeMethods.WM_NCLBUTTONDBLCLK) || (m.Msg == NativeMethods.WM_NCHITTEST)))
            {
                // LParam packs the screen cursor position, with x in the low word and y in the
                // high word, which Point(int) unpacks.
                Point clientPoint = this.PointToClient(new Point(m.LParam.ToInt32()));
                // For example, a 172-pixel-tall form gives a strip from y = 165 to 171 across the
                // full width.
                Rectangle sizingAreaRect = new Rectangle(0, Size.Height - 7, Size.Width, 7);
                if (sizingAreaRect.Contains(clientPoint))
                {
                    // Double-clicking the strip snaps the form back to MinimumSize.Height. The
                    // message still goes on to base.WndProc afterwards.
                    if ((m.Msg == NativeMethods.WM_NCLBUTTONDBLCLK) && (this.Height != MinimumSize.Height))
                    {
                        Height = MinimumSize.Height;
                    }
                    else if (m.Msg == NativeMethods.WM_NCHITTEST)
                    {
                        // Answering HTBOTTOM makes Windows treat the strip as a bottom sizing
                        // border, so dragging it resizes the height. Returning here skips the
                        // default hit test.
                        m.Result = (IntPtr)NativeMethods.HTBOTTOM;
                        return;
                    }
                }
            }
            base.WndProc(ref m);
        }        

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (borderPolygon != null)
            {
                // Border surrounds everything but SearchFilter textbox
                e.Graphics.DrawPolygon(activeBorderPen, borderPolygon);
            }

            if (functionSelection)
            {
                // With the designer layout (box at 28,19, size 168x15; magnifier right edge 212)
                // the frame is x 25, y 16, width 212 - 28 + 7 = 191, height 15 + 6 = 21, so it
                // ends 4 pixels past the magnifier.
                Rectangle searchFilterBounds = new Rectangle(searchFilter.Left - 3, searchFilter.Top - 3, MagnifyingGlass.Right - searchFilter.Left + 7, searchFilter.Height + 6);

                e.Graphics.DrawRectangle(searchFilterPen, searchFilterBounds);

                // Draws a separator 8 pixels above the bottom, just above the sizing strip that
                // WndProc handles.
                e.Graphics.DrawLine(searchFilterPen, 10, Height - 8, Width - 2, Height - 8);

                // Draws the resize grip near the horizontal middle, inside the sizing strip.
                e.Graphics.DrawImage(Resource.SmartUI_Button_resize_handle_icon, Width / 2 - 2, Height - 5);
            }
        }
        #endregion
    }
}
