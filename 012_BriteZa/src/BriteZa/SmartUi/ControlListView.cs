/*
 * Hosts item controls as a vertical list whose scrolling is done by shifting the child windows
 * with ScrollWindowEx, tracking the offset in a private display rectangle and mirroring it onto an
 * optional external VScrollBar. Items enter and leave through the nested Collection, which adds
 * them to Controls, links each one back to the list and reports changes through CollectionChanged.
 * The list keeps one selected index that Insert, Remove, item clicks and Clear adjust, and it
 * raises SelectionChanged when that index changes. A hidden one-pixel label, placed by the nested
 * DropHint, marks the row where a dragged item would land.
 */
namespace BriteZa.SmartUi
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class ControlListView : UserControl
    {
        private readonly ControlListView.Collection collection;
        private VScrollBar verticalScrollBar;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label dropHint;
        /// <summary>
        /// -1 means no selection; otherwise it is a position in Items, and Insert and Remove move
        /// it so it keeps pointing at the same item.
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// Stays all zero, and so IsEmpty, until SetDisplayRectLocation or SetDisplayRectangleSize
        /// writes to it; X and Y hold the scroll offset and are kept between the minimum set by
        /// content size and zero.
        /// </summary>
        private Rectangle displayRectangle = Rectangle.Empty;

        public ControlListView()
        {
            this.InitializeComponent();
            // The binding makes the insertion line as wide as the list and keeps it that wide when
            // the list is resized.
            this.dropHint.DataBindings.Add("Width", this, "Width");
            // dropHint must already exist here, because the DropHint wrapper reads and moves that
            // label.
            this.InsertionMark = new ControlListView.DropHint(this);
            this.collection = new ControlListView.Collection(this);
        }

        public event EventHandler SelectionChanged;

        /// <summary>
        /// While the private rectangle is empty, the base value is used; once set, it is returned
        /// deflated by Padding, so every scroll computation sees the padded area.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                if (!this.displayRectangle.IsEmpty)
                {
                    var newDisplayRect = this.displayRectangle;
                    newDisplayRect.Deflate(this.Padding);
                    return newDisplayRect;
                }
                else
                    return base.DisplayRectangle;
            }
        }

        public ControlListView.Collection Items
        {
            get
            {
                return this.collection;
            }
        }

        public ControlListView.DropHint InsertionMark { get; private set; }

        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }
            // Goes through SelectItem(int), which ignores -1 and ignores out-of-range checks, so
            // this setter cannot clear a selection and needs a valid Items position.
            set
            {
                if (this.selectedIndex != value)
                {
                    this.SelectItem(value);
                }
            }
        }

        /// <summary>
        /// Resolves the stored index against Items on each read, so it depends on Insert and Remove
        /// having kept selectedIndex in step.
        /// </summary>
        public ControlListViewItem SelectedItem
        {
            get
            {
                if (this.selectedIndex == -1)
                {
                    return null;
                }
                else
                    return this.Items[this.selectedIndex];
            }
            // Goes through SelectItem(ControlListViewItem), which marks the new item and clears
            // IsSelected on the previous one.
            set
            {
                this.SelectItem(value);
            }
        }

        public VScrollBar VerticalScrollBar
        {
            get
            {
                return this.verticalScrollBar;
            }
            // The old bar is detached and the new one attached with SetScrollableControl, then
            // SyncScrollBar copies the current offset and sizes onto it; null detaches without
            // attaching anything.
            set
            {
                if (this.verticalScrollBar != value)
                {
                    this.verticalScrollBar?.SetScrollableControl(null);
                    this.verticalScrollBar = value;
                    this.verticalScrollBar?.SetScrollableControl(this);
                    this.SyncScrollBar();
                }
            }
        }

        /// <summary>
        /// Returns the first item whose Bounds, in this control's client coordinates, contain
        /// point, or null; searchDirection is not read, so the result depends only on the point.
        /// </summary>
        public ControlListViewItem FindNearestItem(SearchDirectionHint searchDirection, Point point)
        {
            ControlListViewItem nearestItem = null;
            foreach (ControlListViewItem candidate in this.Items)
            {
                if (candidate.Bounds.Contains(point))
                {
                    nearestItem = candidate;
                    break;
                }
            }
            return nearestItem;
        }

        public virtual void Insert(int index, ControlListViewItem item)
        {
            this.SuspendLayout();
            // The selected item is captured before the collection reorders, so that selection
            // follows the item rather than its position.
            var selectedItem = this.SelectedItem;
            this.collection.Insert(index, item);
            if (selectedItem != null)
            {
                // Example: with item 2 selected, inserting a new item at 0 moves it to 3, and
                // selectedIndex becomes 3 with no SelectionChanged event.
                this.selectedIndex = this.Items.IndexOf(selectedItem);
            }
            this.ResumeLayout(false);
        }

        public virtual void Remove(ControlListViewItem item)
        {
            this.SuspendLayout();
            // Selection is cleared and announced before the item leaves the collection, while
            // IndexOf can still find it. Remaining indices shift down, and selectedIndex shifts
            // with them.
            int removedIndex = this.Items.IndexOf(item);
            if (this.selectedIndex > -1 && removedIndex == this.selectedIndex)
            {
                this.selectedIndex = -1;
                this.SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
            this.Items.Remove(item);
            // Example: removing index 1 while index 3 is selected leaves the same item selected at
            // index 2; removing an item after the selection changes nothing.
            if (removedIndex > -1 && removedIndex < this.selectedIndex)
            {
                --this.selectedIndex;
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The Y from ScrollToControl is added to the current top, and SetDisplayRectLocation then
        /// clamps the result into the scrollable range before the bar is synced.
        /// </summary>
        public void ScrollItemIntoView(ControlListViewItem item)
        {
            Point point = this.ScrollToControl(item);
            this.SetDisplayRectLocation(0, this.DisplayRectangle.Top + point.Y);
            this.SyncScrollBar();
        }

        /// <summary>
        /// The position in Items, or -1 for an item that is not in the list or for null.
        /// </summary>
        internal int GetDisplayIndex(ControlListViewItem item)
        {
            return this.Items.IndexOf(item);
        }

        /// <summary>
        /// Called from ControlListViewItem.OnClick; it sets selectedIndex and raises
        /// SelectionChanged, but unlike SelectItem it sets IsSelected on neither the old item nor
        /// the new one.
        /// </summary>
        internal void NotifyListItemClicked(ControlListViewItem item, MouseEventArgs mevent)
        {
            int index = this.Items.IndexOf(item);
            if (index != -1 && index != this.selectedIndex)
            {
                this.selectedIndex = index;
                this.SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// When the content now fits the client height, the offset snaps back to the top; the bar
        /// is always resynced because LargeChange tracks the client height.
        /// </summary>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            if (this.DisplayRectangle.Size.Height <= this.ClientSize.Height)
            {
                this.SetDisplayRectLocation(0, 0);
            }
            this.SyncScrollBar();
            base.OnClientSizeChanged(e);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            if (se.ScrollOrientation == ScrollOrientation.VerticalScroll)
            {
                switch (se.Type)
                {
                    // Thumb events carry the new bar position in NewValue, and the content moves
                    // up by that amount; for example, NewValue 120 gives display Y -120.
                    case ScrollEventType.ThumbPosition:
                    case ScrollEventType.ThumbTrack:
                        this.SetDisplayRectLocation(0, -se.NewValue);
                        break;
                    case ScrollEventType.EndScroll:
                        break;
                    // Line and page steps read the bar's current Value instead; this path needs
                    // VerticalScrollBar to be non-null.
                    default:
                        this.SetDisplayRectLocation(0, -this.VerticalScrollBar.Value);
                        break;
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Only with an external bar attached is WM_VSCROLL routed through WmVScroll; otherwise
            // default handling applies.
            if (m.Msg == NativeMethods.WM_VSCROLL && this.VerticalScrollBar != null)
            {
                this.WmVScroll(ref m);
            }
            else
                base.WndProc(ref m);
        }

        /// <summary>
        /// Clamps x and y into [client size minus display size, 0], stores them and moves the child
        /// windows by the difference from the old offset.
        /// </summary>
        protected void SetDisplayRectLocation(int x, int y)
        {
            int x2 = 0, y2 = 0;
            var clientRect = this.ClientRectangle;
            var displayRect = this.DisplayRectangle;
            // Both minimums are at most zero; if the content is smaller than the client area, only
            // 0 is allowed.
            var minX = Math.Min(clientRect.Width - displayRect.Width, 0);
            var minY = Math.Min(clientRect.Height - displayRect.Height, 0);
            if (x > 0)
            {
                x = 0;
            }
            if (y > 0)
            {
                y = 0;
            }
            if (x < minX)
            {
                x = minX;
            }
            if (y < minY)
            {
                y = minY;
            }
            // Example: client height 300 and display height 800 give minY -500; a request for -600
            // becomes -500, and from an old Y of -100 the children move by -400.
            if (this.displayRectangle.X != x)
            {
                x2 = x - this.displayRectangle.X;
            }
            if (this.displayRectangle.Y != y)
            {
                y2 = y - this.displayRectangle.Y;
            }
            this.displayRectangle.X = x;
            this.displayRectangle.Y = y;
            if (x2 != 0 || y2 != 0)
            {
                if (this.IsHandleCreated)
                {
                    // The offset is stored even before the handle exists; the window scroll is
                    // skipped then, and children are placed from the stored offset later.
                    var win32Rect = Win32.Rect.FromXYWH(clientRect.X, clientRect.Y, clientRect.Width, clientRect.Height);
                    var zero = default(Win32.Rect);
                    NativeMethods.ScrollWindowEx(new HandleRef(this, this.Handle), x2, y2, IntPtr.Zero, ref win32Rect, new HandleRef(null, IntPtr.Zero), ref zero, Win32.SWX.ScrollChildren | Win32.SWX.Invalidate | Win32.SWX.Erase);
                }
            }
        }

        /// <summary>
        /// After the size changes, the current offset is clamped again: content that fits snaps to
        /// the top, and otherwise an offset that is now too deep is pulled back into range.
        /// </summary>
        protected void SetDisplayRectangleSize(int width, int height)
        {
            this.displayRectangle.Width = width;
            this.displayRectangle.Height = height;
            if (this.DisplayRectangle.Height <= this.ClientSize.Height)
            {
                this.SetDisplayRectLocation(0, 0);
            }
            else
            {
                this.SetDisplayRectLocation(this.displayRectangle.X, this.displayRectangle.Y);
            }
            this.SyncScrollBar();
        }

        /// <summary>
        /// index must be -1 or a valid position in Items; -1 and the current index are ignored, and
        /// the event fires only after both IsSelected flags are updated.
        /// </summary>
        private void SelectItem(int index)
        {
            if (index != -1 && index != this.selectedIndex)
            {
                ControlListViewItem controlListViewItem;
                // selectedIndex is set to -1 while the old item's flag is cleared, and only then
                // moves to the new index.
                if (this.selectedIndex != -1)
                {
                    controlListViewItem = this.Items[this.selectedIndex];
                    this.selectedIndex = -1;
                    controlListViewItem.IsSelected = false;
                }
                this.selectedIndex = index;
                controlListViewItem = this.Items[this.selectedIndex];
                controlListViewItem.IsSelected = true;
                this.SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// IndexOf returns -1 for null or for an item that is not in the list, so assigning such a
        /// value to SelectedItem leaves the selection unchanged.
        /// </summary>
        private void SelectItem(ControlListViewItem item)
        {
            int index = this.Items.IndexOf(item);
            if (index != -1 && index != this.selectedIndex)
            {
                if (this.selectedIndex != -1)
                {
                    this.Items[this.selectedIndex].IsSelected = false;
                }
                item.IsSelected = true;
                this.selectedIndex = index;
                this.SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The item's flag is always cleared, but selectedIndex is reset and SelectionChanged
        /// raised only when this item is the selected one.
        /// </summary>
        private void UnselectItem(ControlListViewItem item)
        {
            item.IsSelected = false;
            if (this.selectedIndex == -1)
            {
                return;
            }
            int index = this.Items.IndexOf(item);
            if (index != -1 && index == this.selectedIndex)
            {
                this.selectedIndex = -1;
                this.SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Maps the offset onto the bar: Value is the scrolled distance, Maximum is the content
        /// height and LargeChange is one client height.
        /// </summary>
        private void SyncScrollBar()
        {
            if (this.verticalScrollBar != null)
            {
                this.verticalScrollBar.SuspendLayout();
                this.verticalScrollBar.Minimum = 0;
                // Example: display height 800, client height 300 and top -200 give Value 200,
                // Maximum 800 and LargeChange 300, so the bar is shown.
                this.verticalScrollBar.Value = Math.Max(-this.DisplayRectangle.Top, 0);
                this.verticalScrollBar.LargeChange = this.ClientSize.Height;
                this.verticalScrollBar.Maximum = Math.Max(this.DisplayRectangle.Height, 0);
                // The bar is visible only when the content is taller than one page, so with
                // content that fits it is hidden.
                this.verticalScrollBar.Visible = this.verticalScrollBar.Maximum - this.verticalScrollBar.Minimum > this.verticalScrollBar.LargeChange;
                this.verticalScrollBar.ResumeLayout(false);
            }
        }

        /// <summary>
        /// The WParam is read as VScrollBar.SB, default processing runs, and then its Type and Pos
        /// reach OnScroll as a vertical ScrollEventArgs.
        /// </summary>
        private void WmVScroll(ref Message m)
        {
            VScrollBar.SB sb = (VScrollBar.SB)m.WParam;
            this.DefWndProc(ref m);
            this.OnScroll(new ScrollEventArgs(sb.Type, sb.Pos, ScrollOrientation.VerticalScroll));
        }

        /// <summary>
        /// Returns the index of the first item whose Bounds contain location, or -1 when none does.
        /// </summary>
        private int ItemFromPoint(Point location)
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i].Bounds.Contains(location))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A press on the insertion line is handled as a press on the list itself.
        /// </summary>
        private void DropHint_MouseDown(object sender, MouseEventArgs e) => this.OnMouseDown(e);

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The hint label is added to Controls first; Collection.Insert counts on it sitting before
        /// all items in the child order.
        /// </summary>
        private void InitializeComponent()
        {
            this.dropHint = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.dropHint.AutoSize = false;
            this.dropHint.Size = new Size(0, 1);
            this.dropHint.BackColor = System.Drawing.Color.FromArgb(0, 170, 230);
            this.dropHint.Location = new Point(0, 0);
            this.dropHint.Name = "dropHint";
            this.dropHint.MouseDown += this.DropHint_MouseDown;
            this.dropHint.Visible = false;
            this.AllowDrop = true;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.dropHint);
            this.Name = "ControlListView";
            this.Size = new Size(0, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Keeps the item list, the child Controls and each item's host link in step, and raises
        /// CollectionChanged for add, move and remove, and a Reset for Clear.
        /// </summary>
        public class Collection : IList, ICollection, IEnumerable
        {
            private readonly ControlListView parent;
            /// <summary>
            /// The ordered item list; Controls holds the same items in addition to the hint label.
            /// </summary>
            private readonly System.Collections.Generic.List<ControlListViewItem> collection = new System.Collections.Generic.List<ControlListViewItem>();

            internal Collection(ControlListView parent)
            {
                this.parent = parent;
            }

            public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

            // Explicit interface implementations
            bool IList.IsFixedSize
            {
                get
                {
                    return false;
                }
            }

            // Explicit interface implementations
            object IList.this[int index]
            {
                // Reads go through the typed indexer; the setter below rejects all writes, so
                // items change only through Add, Insert and Remove.
                get
                {
                    return this[index];
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public virtual int Count
            {
                get
                {
                    return this.collection.Count;
                }
            }

            public virtual bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            bool ICollection.IsSynchronized
            {
                get
                {
                    return ((ICollection)this.collection).IsSynchronized;
                }
            }

            object ICollection.SyncRoot
            {
                get
                {
                    return ((ICollection)this.collection).SyncRoot;
                }
            }

            public virtual ControlListViewItem this[int index]
            {
                get
                {
                    return this.collection[index];
                }
            }

            /// <summary>
            /// array must be a ControlListViewItem[], because the cast throws for any other array
            /// type.
            /// </summary>
            public void CopyTo(Array array, int index)
            {
                this.collection.CopyTo((ControlListViewItem[])array, index);
            }

            /// <summary>
            /// The count before the add is the new item's index, and that index is returned, passed
            /// to Host and reported in the Add event.
            /// </summary>
            public virtual int Add(ControlListViewItem item)
            {
                int count = this.collection.Count;
                this.collection.Add(item);
                this.parent.Controls.Add(item);
                item.Host(this.parent, count);
                this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                  System.Collections.Specialized.NotifyCollectionChangedAction.Add, item, count));
                return count;
            }

            int IList.Add(object value)
            {
                if (value is ControlListViewItem)
                {
                    return this.Add((ControlListViewItem)value);
                }
                throw new ArgumentException("Bad ControlListViewItem", "value");
            }

            /// <summary>
            /// IsReadOnly is always false, so this throws no exception; SelectionChanged is raised
            /// only if something was selected.
            /// </summary>
            public virtual void Clear()
            {
                if (this.IsReadOnly)
                {
                    throw new NotSupportedException();
                }
                foreach (ControlListViewItem item in this.collection)
                {
                    this.parent.Controls.Remove(item);
                    // Items are removed from Controls and unhosted one by one, and a single
                    // Reset event is raised once the list is empty.
                    item.UnHost(0);
                }
                this.collection.Clear();
                if (this.parent.selectedIndex != -1)
                {
                    this.parent.selectedIndex = -1;
                    this.parent.SelectionChanged?.Invoke(this.parent, EventArgs.Empty);
                }
                this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                  System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            }

            bool IList.Contains(object value)
            {
                return this.collection.Contains(value as ControlListViewItem);
            }

            /// <summary>
            /// Values that are not ControlListViewItem become null and so give -1.
            /// </summary>
            public virtual int IndexOf(object value)
            {
                return this.collection.IndexOf(value as ControlListViewItem);
            }

            /// <summary>
            /// For an item not yet in the list, this is an insert; for an item already present, it
            /// is a move reported as a Move event.
            /// </summary>
            public virtual void Insert(int index, ControlListViewItem item)
            {
                System.Collections.Specialized.NotifyCollectionChangedEventArgs e;
                int oldIndex = this.IndexOf(item);
                if (oldIndex == -1)
                {
                    this.collection.Insert(index, item);
                    this.parent.Controls.Add(item);
                    e = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                      System.Collections.Specialized.NotifyCollectionChangedAction.Add, item, index);
                }
                else
                {
                    // When an item moves forward, its removal shifts the later items down by one;
                    // for example, in a,X,b,c,d moving X from 1 to 4 inserts it at 3, giving
                    // a,b,c,X,d.
                    if (oldIndex < index)
                    {
                        --index;
                    }
                    // A target equal to the item's current position or the next one is a no-op and
                    // raises no event.
                    if (oldIndex == index)
                    {
                        return;
                    }
                    this.collection.RemoveAt(oldIndex);
                    this.collection.Insert(index, item);
                    e = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                      System.Collections.Specialized.NotifyCollectionChangedAction.Move, item, oldIndex, index);
                }
                // The child order is offset by one for the hint label added first in
                // InitializeComponent.
                this.parent.Controls.SetChildIndex(item, index + 1);
                item.Host(this.parent, index);
                this.OnCollectionChanged(e);
            }

            void IList.Insert(int index, object value)
            {
                if (value is ControlListViewItem)
                {
                    this.Insert(index, (ControlListViewItem)value);
                    return;
                }
                throw new ArgumentException("Bad ControlListViewItem", "value");
            }

            /// <summary>
            /// Items that are not present are ignored, and no event is raised; the Remove event
            /// carries no index.
            /// </summary>
            public virtual void Remove(ControlListViewItem item)
            {
                if (this.collection.Contains(item))
                {
                    this.collection.Remove(item);
                    this.parent.Controls.Remove(item);
                    item.UnHost(-1);
                    this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                      System.Collections.Specialized.NotifyCollectionChangedAction.Remove, item));
                }
            }

            void IList.Remove(object value)
            {
                if (value is ControlListViewItem)
                {
                    this.Remove((ControlListViewItem)value);
                    return;
                }
                throw new ArgumentException("Bad ControlListViewItem", "value");
            }

            /// <summary>
            /// An index out of range throws from the list indexer before anything is removed.
            /// </summary>
            void IList.RemoveAt(int index)
            {
                ControlListViewItem controlListViewItem = this.collection[index];
                this.Remove(controlListViewItem);
            }

            /// <summary>
            /// Enumerates the inner List directly, so changing the collection during a foreach
            /// throws InvalidOperationException.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return this.collection.GetEnumerator();
            }

            protected void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                this.CollectionChanged?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Exposes the private hint label: Index chooses the item, and AppearsAfterItem chooses
        /// that item's top edge or its bottom edge.
        /// </summary>
        public class DropHint
        {
            private readonly ControlListView listview;
            /// <summary>
            /// Starts at 0; -1 hides the line, and a value equal to Items.Count places it after the
            /// last item.
            /// </summary>
            private int index;
            private bool appearsAfterItem;

            internal DropHint(ControlListView listview)
            {
                this.listview = listview;
            }

            /// <summary>
            /// Like Color and Index, a change repositions the label only once the list has a
            /// handle.
            /// </summary>
            public bool AppearsAfterItem
            {
                get
                {
                    return this.appearsAfterItem;
                }
                set
                {
                    if (this.appearsAfterItem != value)
                    {
                        this.appearsAfterItem = value;
                        if (this.listview.IsHandleCreated)
                        {
                            this.UpdateListView();
                        }
                    }
                }
            }

            public Rectangle Bounds
            {
                get
                {
                    return this.listview.dropHint.Bounds;
                }
            }

            public System.Drawing.Color Color
            {
                get
                {
                    return this.listview.dropHint.BackColor;
                }
                set
                {
                    if (this.listview.dropHint.BackColor != value)
                    {
                        this.listview.dropHint.BackColor = value;
                        if (this.listview.IsHandleCreated)
                        {
                            this.UpdateListView();
                        }
                    }
                }
            }

            public int Index
            {
                get
                {
                    return this.index;
                }
                set
                {
                    if (this.index != value)
                    {
                        this.index = value;
                        if (this.listview.IsHandleCreated)
                        {
                            this.UpdateListView();
                        }
                    }
                }
            }

            /// <summary>
            /// Gives the index of the item under point, or -1 when the point is over no item.
            /// </summary>
            public int NearestIndex(Point point)
            {
                return this.listview.GetDisplayIndex(this.listview.FindNearestItem(SearchDirectionHint.Up, point));
            }

            private void UpdateListView()
            {
                // Visibility is updated before the empty-list return, so with no items the label
                // can show or hide but keeps its old position.
                this.listview.dropHint.Visible = this.Index != -1;
                if (this.listview.Items.Count == 0)
                {
                    return;
                }
                bool appearsAfterItem = this.AppearsAfterItem;
                ControlListViewItem controlListViewItem;
                if (this.Index == this.listview.Items.Count)
                {
                    appearsAfterItem = true;
                    // Index equal to Count is forced to draw after the last item. An empty list
                    // returns early above, so an item always exists here.
                    controlListViewItem = this.listview.Items[Math.Max(this.listview.Items.Count - 1, 0)];
                }
                else
                {
                    // Index -1 hides the line but still positions it at item 0 through Math.Max;
                    // an index beyond Count throws from the indexer.
                    controlListViewItem = this.listview.Items[Math.Max(this.Index, 0)];
                }
                // Example: an item with Top 48 and Height 24 puts the line at 71 when after and at
                // 48 when before.
                this.listview.dropHint.Top = appearsAfterItem ? controlListViewItem.Bottom - 1 : controlListViewItem.Top;
            }
        }
    }
}
