/*
 * Gives each row of a ControlListView a back-reference to its list, set by Host and cleared by
 * UnHost, and reports clicks to that list so it can update its selection. Index is computed live
 * from the list, and a protected hover flag gives subclasses a change callback.
 */
namespace BriteZa.SmartUi
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class ControlListViewItem : UserControl
    {
        private bool isMouseOver = false;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// A cache written by Host and by the Index getter; Index itself is computed from the list
        /// on every read.
        /// </summary>
        private int lastIndex = -1;

        public ControlListViewItem()
        {
            this.InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        [System.ComponentModel.Browsable(false)]
        public ControlListView ControlListView { get; private set; }

        [System.ComponentModel.Browsable(false)]
        public int Index
        {
            get
            {
                if (this.ControlListView != null)
                {
                    // Asking the list on each read keeps Index correct after moves made through
                    // Collection.Insert.
                    this.lastIndex = this.ControlListView.GetDisplayIndex(this);
                    return this.lastIndex;
                }
                return -1;
            }
        }

        public bool IsSelected { get; set; }

        protected bool IsMouseOver
        {
            get
            {
                return this.isMouseOver;
            }
            set
            {
                if (this.isMouseOver != value)
                {
                    this.isMouseOver = value;
                    this.OnMouseOverChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Control.DoDragDrop is not virtual, so this runs only through a ControlListViewItem
        /// reference; it clears hover before the modal drag loop starts.
        /// </summary>
        public DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            this.IsMouseOver = false;
            return base.DoDragDrop(data, allowedEffects);
        }

        internal void Host(ControlListView parent, int index)
        {
            this.ControlListView = parent;
            this.lastIndex = index;
        }

        /// <summary>
        /// Without the back-reference, Index returns -1 and clicks no longer reach the list.
        /// </summary>
        internal void UnHost(int displayIndex)
        {
            this.ControlListView = null;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // e is passed on as MouseEventArgs, which is null when the click did not come from a
            // mouse.
            this.ControlListView?.NotifyListItemClicked(this, e as MouseEventArgs);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.IsMouseOver = true;
        }

        /// <summary>
        /// Leave also fires when the pointer moves onto a child control, so hover stays on while
        /// the pointer is inside the part of the item that the parent's client area shows; a parent
        /// is required.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            var rect = this.RectangleToScreen(this.ClientRectangle);
            var parent = this.Parent;
            rect = Rectangle.Intersect(rect, parent.RectangleToScreen(parent.ClientRectangle));
            if (!rect.Contains(MousePosition))
            {
                this.IsMouseOver = false;
            }
        }

        protected virtual void OnMouseOverChanged(EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }
}
