/*
 * Collapsible category header for the custom tree view that holds its child nodes and draws a
 * folder icon at its left and an expand arrow at its right. Because the child collection's Parent
 * is this node, children sit 5 pixels right of the header and follow it when it moves. Expanding
 * or collapsing sets each child's CollapseHidden flag and swaps both icons. On a click it also
 * asks the parent CustomTreeView to rearrange its rows, so the node expects that view as its
 * Parent. When sorted, categories named Driver come first and AppCommand second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    class CategoryNode : CustomTreeNode, IEnumerable<CustomTreeNode>
    {
        /// <summary>
        /// Sort reorders children only when this is exactly "true"; any other text, such as "True"
        /// or "false", keeps insertion order.
        /// </summary>
        public string SortCommand { get; set; } = "true";

        private readonly PictureBoxEx picture;
        private readonly PictureBox arrowPicture;
        /// <summary>
        /// Starts expanded, so Add gives new children CollapseHidden false until the first
        /// collapse.
        /// </summary>
        private bool isExpanded = true;

        public CategoryNode()
            : base(NodeState.Category)
        {
            // Height is set before the pictures below exist, so OnSizeChanged may run with them
            // still null and checks for that.
            Font = new Font("Tahoma", 14, FontStyle.Regular, GraphicsUnit.Pixel);
            Height = 31;
            // Add folder icon
            picture = new PictureBoxEx
            {
                Size = Resource.folder_closed.Size,
                Image = IsExpanded ? Resource.folder_closed : Resource.folder_open
            };
            // Both icons forward hover and click to the node, so pointing at or clicking an icon
            // acts like doing so on the header itself.
            picture.MouseEnter += Picture_MouseEnter;
            picture.MouseLeave += Picture_MouseLeave;
            picture.MouseClick += Picture_MouseClick;
            Controls.Add(picture);

            // Add arrow icon
            arrowPicture = new PictureBox
            {
                Size = Resource.SmartUI_Button_ArrowUp.Size,
                Image = IsExpanded ? Resource.SmartUI_Button_ArrowUp : Resource.SmartUI_Button_ArrowDown
            };
            arrowPicture.MouseEnter += Picture_MouseEnter;
            arrowPicture.MouseLeave += Picture_MouseLeave;
            arrowPicture.MouseClick += Picture_MouseClick;
            Controls.Add(arrowPicture);

            // Giving the collection this node as Parent makes Add and Insert indent children from
            // this header's Left.
            Nodes = new CustomTreeNodeCollection { Parent = this };
        }

        public int Count { get { return Nodes.Count; } }

        public bool IsExpanded
        {
            get { return isExpanded; }
            // Private so the expanded state changes only through Expand, Collapse or a click; each
            // change also refreshes the arrow and folder images.
            private set
            {
                isExpanded = value;
                SetArrowImage();
                picture.Image = IsExpanded ? Resource.folder_open : Resource.folder_closed;
            }
        }

        public override bool CollapseHidden
        {
            set
            {
                // Children follow only while expanded: in a collapsed category they already carry
                // CollapseHidden true, so when an outer category opens again this category's own
                // children stay hidden until it is expanded itself.
                if (CollapseHidden != value)
                {
                    base.CollapseHidden = value;
                    if (IsExpanded)
                    {
                        foreach (var child in Nodes)
                        {
                            child.CollapseHidden = value;
                        }
                    }
                }
            }
        }

        public override bool Hidden
        {
            set
            {
                // Unlike CollapseHidden, Hidden reaches every child whatever the expanded state.
                if (Hidden != value)
                {
                    base.Hidden = value;
                    foreach (var node in Nodes)
                    {
                        node.Hidden = value;
                    }
                }
            }
        }

        public override bool IsSelected
        {
            set
            {
                if (base.IsSelected != value)
                {
                    base.IsSelected = value;
                    SetArrowImage();
                }
            }
        }

        public bool ContainsSelection { get; set; }

        /// <summary>
        /// Declared with new rather than override, so the cascade runs only when Left is set
        /// through a CategoryNode reference; the loop casts each child so nested categories pass
        /// the shift down, e.g. header at 10, child at 15, grandchild at 20.
        /// </summary>
        public new Int32 Left
        {
            get { return base.Left; }
            set
            {
                base.Left = value;
                foreach (var node in Nodes)
                {
                    CategoryNode categoryNode = node as CategoryNode;
                    if (categoryNode != null)
                    {
                        categoryNode.Left = Left + Nodes.Indent;
                    }
                    else
                    {
                        node.Left = Left + Nodes.Indent;
                    }
                }
            }
        }

        public FlatTooltip Tooltip { get; set; }
        public override string Hint
        {
            get { return null; }
        }

        protected CustomTreeNodeCollection Nodes { get; private set; }

        /// <summary>
        /// Looks at direct children only and returns the first whose Name matches, or null;
        /// CustomTreeNodeCollection.Find(string) searches nested categories too.
        /// </summary>
        public CustomTreeNode this[string key]
        {
            get
            {
                return Nodes?.Find(node => node.Name == key);
            }
        }

        public static implicit operator CustomTreeNodeCollection(CategoryNode c)
        {
            return c.Nodes;
        }

        /// <summary>
        /// Driver ranks before every other category and AppCommand before all but Driver; e.g.
        /// Driver against AppCommand returns -1, AppCommand against Tools returns -1, and two
        /// Driver categories or any non-category node fall through to the base comparison.
        /// </summary>
        public override int CompareTo(CustomTreeNode node)
        {
            if (node is CategoryNode categoryNode)
            {
                if (Name == "Driver" && categoryNode.Name != "Driver")
                {
                    return -1;
                }
                else if (Name != "Driver" && categoryNode.Name == "Driver")
                {
                    return 1;
                }
                else if (Name == "AppCommand" && categoryNode.Name != "AppCommand")
                {
                    return -1;
                }
                else if (Name != "AppCommand" && categoryNode.Name == "AppCommand")
                {
                    return 1;
                }
            }
            return base.CompareTo(node);
        }

        /// <summary>
        /// Add the specified item.
        /// </summary>
        /// <param name="item">The item to add</param>
        public void Add(CustomTreeNode item)
        {
            // A child added to a collapsed category starts hidden, and a nested category inherits
            // the tooltip so the children it receives later get their hints registered too.
            item.CollapseHidden = !IsExpanded;
            Nodes.Add(item);
            Tooltip?.SetToolTip(item, item.Hint);
            if (item is CategoryNode cat)
            {
                cat.Tooltip = Tooltip;
            }
        }

        /// <summary>
        /// Insert the node at the specified index.
        /// </summary>
        /// <param name="index">The index to insert the new node at</param>
        /// <param name="item">The new node</param>
        public void Insert(int index, CustomTreeNode item)
        {
            item.CollapseHidden = !IsExpanded;
            Nodes.Insert(index, item);
            Tooltip?.SetToolTip(item, item.Hint);
            if (item is CategoryNode cat)
            {
                cat.Tooltip = Tooltip;
            }
        }

        /// <summary>
        /// Remove the specified node.
        /// </summary>
        public void Remove(CustomTreeNode item)
        {
            // Also removes the node from the tooltip, mirroring the registration done in Add and
            // Insert.
            Nodes.Remove(item);
            Tooltip?.Remove(item);
        }

        /// <summary>
        /// Does nothing when already collapsed; unlike the click handler it does not call
        /// ArrangeNodes on the view.
        /// </summary>
        public void Collapse()
        {
            if (IsExpanded)
            {
                Nodes.HideCollapsed();
                IsExpanded = false;
            }
        }

        public void Expand()
        {
            if (!IsExpanded)
            {
                Nodes.ShowExpanded();
                IsExpanded = true;
            }
        }

        public CustomTreeNode Find(Predicate<CustomTreeNode> match)
        {
            return Nodes.Find(match);
        }

        public void Sort()
        {
            if (SortCommand == "true")
            {
                Nodes.Sort();
            }
        }

        /// <summary>
        /// Keeps the last child that is not hidden, descending into expanded categories so the
        /// result is the final row of this branch; e.g. children A, B (hidden), C (expanded, ending
        /// in C2) give C2, while a collapsed category counts as one row.
        /// </summary>
        public CustomTreeNode GetLastVisibleNode()
        {
            CustomTreeNode visibleNode = null;
            foreach (CustomTreeNode node in Nodes)
            {
                if (!node.Hidden)
                {
                    if (node is CategoryNode category && category.IsExpanded)
                    {
                        visibleNode = category.GetLastVisibleNode();
                    }
                    else
                    {
                        visibleNode = node;
                    }
                }
            }
            return visibleNode;
        }

        public IEnumerator<CustomTreeNode> GetEnumerator()
        {
            return ((IEnumerable<CustomTreeNode>)Nodes).GetEnumerator();
        }

        public bool Contains(string key)
        {
            return Nodes.Exists(node => node.Name == key);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<CustomTreeNode>)Nodes).GetEnumerator();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Nodes.Owner = Parent;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Centering example: height 31 and an image 16 high give Top (31 - 16) / 2 = 7 with
            // integer division.
            if (arrowPicture != null)
            {
                // Right justify arrow image, vertically center it
                arrowPicture.Left = ClientRectangle.Right - arrowPicture.Width - 7;
                arrowPicture.Top = ClientRectangle.Top + ((ClientRectangle.Height - arrowPicture.Height) / 2);
            }

            if (picture != null)
            {
                // Left justify folder image, vertically center it
                picture.Left = 5;
                picture.Top = ClientRectangle.Top + ((ClientRectangle.Height - picture.Height) / 2);
            }
        }

        protected override void OnNodeMouseClick(CustomTreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // Children are shown or hidden before the flag flips; the folder image set here
            // matches what the IsExpanded setter sets next.
            if (IsExpanded)
            {
                Nodes.HideCollapsed();
                arrowPicture.Image = Resource.SmartUI_Button_ArrowDown_hover;
                picture.Image = Resource.folder_closed;
            }
            else
            {
                Nodes.ShowExpanded();
                arrowPicture.Image = Resource.SmartUI_Button_ArrowUp_hover;
                picture.Image = Resource.folder_open;
            }
            // The setter runs SetArrowImage, which picks the arrow again from selection and hover,
            // so the hover arrow set above remains only when one of those holds.
            IsExpanded = !IsExpanded;
            if (Count > 0)
            {
                ((CustomTreeView)Parent).ArrangeNodes();
                if (IsExpanded)
                {
                    // The notice spans from this header's Top to the Bottom of its last visible
                    // descendant, covering the whole opened branch.
                    CustomTreeNode lastVisibleNode = GetLastVisibleNode();
                    if (lastVisibleNode != null)
                    {
                        ((CustomTreeView)Parent).OnNodeExpanded(new NodeExpandedEventArgs(Top, lastVisibleNode.Bottom));
                    }
                }
            }
        }

        protected override void OnMouseOver(EventArgs e)
        {
            base.OnMouseOver(e);
            SetArrowImage();
        }

        protected override void OnMouseOut(EventArgs e)
        {
            base.OnMouseOut(e);
            SetArrowImage();
        }

        protected override void DrawString(Graphics graphics)
        {
            // Text runs between a 26-pixel left margin, kept clear for the folder at x = 5, and
            // the arrow; e.g. width 200 with a 16-pixel arrow puts the arrow at Left 177, giving
            // rightMargin 27 and a text width of 200 - 26 - 27 = 147.
            Int32 rightMargin = ClientRectangle.Width - arrowPicture.Left + 4;
            Int32 leftMargin = 26;
            Rectangle rectangle = new Rectangle(ClientRectangle.Left + leftMargin, ClientRectangle.Top,
                ClientRectangle.Width - leftMargin - rightMargin, ClientRectangle.Height);
            if (ContainsSelection || IsMouseOver)
            {
                graphics.DrawString(Text, new Font(Font, FontStyle.Bold), new SolidBrush(ForeColor), rectangle, StringFormat);
            }
            else
            {
                graphics.DrawString(Text, Font, new SolidBrush(ForeColor), rectangle, StringFormat);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Draw divider line at the bottom of the node
            e.Graphics.DrawLine(DividerPen, new Point(ClientRectangle.Left, ClientRectangle.Bottom - 1),
                new Point(ClientRectangle.Right, ClientRectangle.Bottom - 1));

            // Probes the parent 20 pixels right of and 15 pixels above this header's top-left,
            // skipping invisible controls; only a non-category node found there gets a divider
            // drawn along this header's top.
            var child = ((CustomTreeView)Parent).GetChildAtPoint(
                Location + new Size(20, -15), GetChildAtPointSkip.Invisible);

            if (child != null && child is CustomTreeNode && !(child is CategoryNode))
            {
                // Draw divider line at the top of the node
                e.Graphics.DrawLine(DividerPen,
                    new Point(ClientRectangle.Left, ClientRectangle.Top),
                    new Point(ClientRectangle.Right, ClientRectangle.Top));
            }
        }



        /// <summary>
        /// Hover arrows show while selected or under the mouse; direction follows IsExpanded, up
        /// when open and down when closed.
        /// </summary>
        private void SetArrowImage()
        {
            if (IsSelected || IsMouseOver)
            {
                arrowPicture.Image = IsExpanded ? Resource.SmartUI_Button_ArrowUp_hover : Resource.SmartUI_Button_ArrowDown_hover;
            }
            else
            {
                arrowPicture.Image = IsExpanded ? Resource.SmartUI_Button_ArrowUp : Resource.SmartUI_Button_ArrowDown;
            }
        }

        private void Picture_MouseEnter(object sender, EventArgs e)
        {
            Child_MouseEnter(sender, e);
        }

        private void Picture_MouseLeave(object sender, EventArgs e)
        {
            Child_MouseLeave(sender, e);
        }

        /// <summary>
        /// Raises the node's own mouse click so clicking an icon goes through the same handling as
        /// clicking the header.
        /// </summary>
        private void Picture_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(e);
        }
    }
}
