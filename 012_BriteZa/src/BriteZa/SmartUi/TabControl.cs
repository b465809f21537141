/*
 * A Panel-based tab control. Each TabPage is a hidden child panel placed at DisplayRectangle,
 * below a one-pixel underline, and each page has a TabLabel in a row across the top. tabPages and
 * tabLabels are parallel lists that always share indexes. Clicking a label sets SelectedIndex:
 * that page is shown, the previous page is hidden, the label colours are swapped, the
 * UnderlineArrow moves under the chosen label and Selected is raised. Pages come in through
 * TabPages.Insert, which sets the inserting flag, or by being added to Controls, where
 * OnControlAdded appends them. OnLayout measures each label's text and lays out the labels and
 * pages again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static System.Windows.Forms.TextFormatFlags;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Implements a minimal tab control with its <i>look &amp; feel</i> suitable for
    /// dark background user-interfaces.
    /// </summary>
    public class TabControl : Panel
    {
        #region Data members

        /// <summary>
        /// Used only by Dispose.
        /// </summary>
        private IContainer? components;
        private UnderlineArrow underlineArrow;
        private Label underline;
        private readonly TabPageCollection tabCollection;
        /// <summary>
        /// One label per page, at the same index as its page in tabPages.
        /// </summary>
        private readonly List<Label> tabLabels = new(4);
        // tabPages is expected to contain a maximum of 4 entries and be based on list
        private readonly List<TabPage> tabPages = new(4);
        /// <summary>
        /// Set while Insert adds the page to Controls, so OnControlAdded does not insert the same
        /// page a second time.
        /// </summary>
        private bool inserting;
        /// <summary>
        /// -1 means no tab is selected.
        /// </summary>
        private int selectedIndex = -1;

        #endregion Data members
        #region Events

        public event TabControlEventHandler? Selected;

        #endregion Events
        #region Constructors

        public TabControl()
        {
            tabCollection = new TabPageCollection(this);
            InitializeComponent();
        }

        #endregion Constructors
        #region Properties

        /// <summary>
        /// Starts at the underline's location, moved down by the underline's height, and keeps the
        /// client size. Example: underline at y 26 with height 1 gives Y 27.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                var result = ClientRectangle;
                result.Location = underline.Location;
                result.Y += underline.Height;
                return result;
            }
        }

        /// <summary>
        /// Only Height is read here; it sets the label height and the underline position.
        /// </summary>
        public Size ItemSize { get; set; } = new Size(int.MaxValue, 20);

        public Color InactiveForeColor { get; set; }

        /// <summary>
        /// X is the horizontal gap on each side of a label, so labels are spaced 2 * X apart.
        /// </summary>
        public Point Padding { get; set; } = new Point(6, 3);

        public int TabCount => tabPages.Count;

        public TabPageCollection TabPages => tabCollection;

        /// <summary>
        /// Gets or sets the active tab.
        /// </summary>
        [DefaultValue(-1)]
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                // value must index an existing page, because the list indexers are used without a
                // bounds check.
                if (selectedIndex != value)
                {
                    SuspendLayout();
                    tabPages[value].Visible = true;
                    var label = tabLabels[value];
                    label.ForeColor = ForeColor;
                    underlineArrow.Width = label.Width;
                    // The arrow overlaps the underline by one pixel. Example: underline top 26 and
                    // arrow height 6 put the arrow at label Y + 21.
                    var arrowOrigin = label.Location + new Size(0, underline.Top - underlineArrow.Height + 1);
                    underlineArrow.Left = arrowOrigin.X;
                    underlineArrow.Top = arrowOrigin.Y;

                    // The previous page is hidden only after the new one is shown.
                    if (selectedIndex > -1)
                    {
                        tabLabels[selectedIndex].ForeColor = InactiveForeColor;
                        tabPages[selectedIndex].Visible = false;
                    }

                    selectedIndex = value;
                    ResumeLayout(false);

                    OnSelected(new TabControlEventArgs(SelectedTab, SelectedIndex, TabControlAction.Selected));
                }
            }
        }

        public TabPage? SelectedTab
        {
            get
            {
                if (SelectedIndex == -1)
                    return null;

                return tabPages[SelectedIndex];
            }
            // A page that is not in the list gives IndexOf -1, which then goes to the
            // SelectedIndex setter.
            set => SelectedIndex = tabPages.IndexOf(value);
        }

        #endregion Properties
        #region Methods

        public void SelectTab(int index)
        {
            var tabPage = GetTabPage(index);
            // GetTabPage indexes the list directly, so an invalid index throws before the null
            // check.
            if (tabPage != null)
                SelectedTab = tabPage;
        }

        internal TabPage? GetTabPage(int index) => tabPages[index];

        internal void Insert(int index, TabPage tabPage)
        {
            try
            {
                inserting = true;
                // Controls.Add triggers OnControlAdded, which sees inserting and skips the page.
                // finally clears the flag even if InsertItem throws.
                Controls.Add(tabPage);
                InsertItem(index, tabPage);
            }
            finally
            {
                inserting = false;
            }

            Invalidate();
        }

        internal void RemoveTabPage(int index)
        {
            if (index < 0 || index >= tabPages.Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            // The label and the page are removed at the same index, so the two lists stay aligned.
            Controls.Remove(tabLabels[index]);
            tabLabels.RemoveAt(index);

            Controls.Remove(tabPages[index]);
            tabPages.RemoveAt(index);

            Invalidate();
        }

        internal void SetTabPage(int index, TabPage tabPage)
        {
            if (index < 0 || index >= tabPages.Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            // Replaces only the list entry; Controls and the label are left as they are.
            tabPages[index] = tabPage;
        }

        internal void UpdateTab(TabPage tabPage)
        {
            // Called from the TabPage.Text setter. A page that is not in the list gives -1, and
            // SetTabPage then throws ArgumentOutOfRangeException.
            var index = tabPages.IndexOf(tabPage);
            SetTabPage(index, tabPage);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // Pages added through Insert are handled by Insert itself.
            if (inserting) return;

            if (e.Control is TabPage tabPage)
            {
                // A TabPage added straight to Controls is appended at the end.
                var index = tabPages.Count;
                InsertItem(index, tabPage);
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // The underline sits below the label row and the arrow. Example: 20 + 6 = 26.
            underline.Location = new Point(0, ItemSize.Height + underlineArrow.Height);
            underline.Width = Width;

            using Graphics g = CreateGraphics();
            var labelOrigin = new Point(0, 0);
            // Example: the default Padding (6, 3) gives a 12-pixel gap between labels.
            var padding = 2 * Padding.X;
            for (var i = 0; i < tabPages.Count; i += 1)
            {
                var label = tabLabels[i];
                label.Location = labelOrigin;
                label.Text = tabPages[i].Text;
                label.Font = Font;
                const TextFormatFlags flags = SingleLine | VerticalCenter | NoPadding;
                // The text is measured on an unbounded size without padding, and the height is
                // then forced to ItemSize.Height. Example: a 48-wide label puts the next label at
                // X 60.
                var labelSize = TextRenderer.MeasureText(g, label.Text, Font, new Size(int.MaxValue, int.MaxValue), flags);
                labelSize.Height = ItemSize.Height;

                label.Size = labelSize;
                labelOrigin.X += labelSize.Width + padding;

                // Label positions may have changed, so the selected label is coloured again and
                // the arrow is moved again, as the SelectedIndex setter does.
                if (i == SelectedIndex)
                {
                    label.ForeColor = ForeColor;
                    underlineArrow.Location = label.Location + new Size(0, underline.Top - underlineArrow.Height + 1);
                    underlineArrow.Width = label.Width;
                }
                else
                {
                    label.ForeColor = InactiveForeColor;
                }
            }


            // Every page, hidden ones included, is resized to the display area.
            var rect = DisplayRectangle;
            foreach (var tabPage in tabPages)
            {
                tabPage.Location = rect.Location;
                tabPage.Size = rect.Size;
            }
        }

        protected virtual void OnSelected(TabControlEventArgs e) => Selected?.Invoke(this, e);

        protected override void WndProc(ref Message m)
        {
            // Returns -1 for non-client hit tests, the HTTRANSPARENT value, so mouse input falls
            // through to the window underneath.
            if (m.Msg == NativeMethods.WM_NCHITTEST)
                m.Result = (IntPtr)(-1);
            else
                base.WndProc(ref m);
        }

        private void InsertItem(int index, TabPage tabPage)
        {
            // index may equal TabCount, which appends the page.
            if (index < 0 || index > TabCount)
                throw new ArgumentOutOfRangeException(nameof(index));

            if (tabPage == null)
                throw new ArgumentNullException(nameof(tabPage));

            var rect = DisplayRectangle;
            tabPage.Location = rect.Location;
            tabPage.Size = rect.Size;
            // New pages start hidden; a page is shown only when it is selected.
            tabPage.Visible = false;
            tabPages.Insert(index, tabPage);

            var label = new TabLabel(this);
            label.Click += Label_Click;
            tabLabels.Insert(index, label);
            Controls.Add(label);
            Controls.SetChildIndex(tabPage, index);

            // An insert at or before the selection shifts it. Example: selected 1, insert at 0,
            // and the setter gets 2, so the same page stays selected and Selected is raised again.
            if (index <= SelectedIndex)
                SelectedIndex += 1;
        }

        private void Label_Click(object? sender, EventArgs e)
        {
            // A label's position in tabLabels equals its page's index.
            if (sender is TabLabel label)
                SelectedIndex = tabLabels.IndexOf(label);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                tabPages.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows.Forms.Designer generated code

        private void InitializeComponent()
        {
            underlineArrow = new UnderlineArrow();
            underline = new Label();
            SuspendLayout();

            underlineArrow.BackColor = Color.Transparent;
            underlineArrow.Location = new Point(0, 20);
            underlineArrow.Name = "underlineArrow";
            underlineArrow.Size = new Size(0, 6);
            underlineArrow.TabIndex = 0;

            underline.BackColor = Color.FromArgb(217, 217, 217);
            underline.Location = new Point(0, 26);
            underline.Name = "underline";
            underline.Size = new Size(200, 1);
            underline.TabIndex = 1;


            Controls.Add(underlineArrow);
            Controls.Add(underline);
            Size = new Size(200, 100);

            ResumeLayout(false);
        }

        #endregion Windows.Forms.Designer generated code

        #endregion Methods
        #region Classes

        private class TabLabel : NoPaddingLabel
        {
            private readonly TabControl owner;

            /// <summary>
            /// The label starts in the owner's inactive colour, with a hand cursor.
            /// </summary>
            public TabLabel(TabControl owner)
            {
                this.owner = owner ?? throw new ArgumentNullException(nameof(owner));

                AutoSize = true;
                Cursor = Cursors.Hand;
                ForeColor = this.owner.InactiveForeColor;
                TextAlign = ContentAlignment.MiddleLeft;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    DataBindings.Clear();

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// IList view over the owner's lists. Indexing, Add, IndexOf and Insert work. Clear,
        /// Contains, CopyTo, GetEnumerator, Remove and RemoveAt throw NotSupportedException.
        /// </summary>
        public class TabPageCollection : IList
        {
            #region Data members

            private readonly TabControl owner;

            #endregion Data members
            #region Constructors

            public TabPageCollection(TabControl owner)
            {
                this.owner = owner ?? throw new ArgumentNullException(nameof(owner));
            }
            #endregion Constructors

            #region Properties

            public bool IsReadOnly => false;

            public bool IsFixedSize => false;

            public int Count => owner.TabCount;

            public object SyncRoot => this;

            public bool IsSynchronized => false;

            public virtual TabPage? this[int index]
            {
                get => owner.GetTabPage(index);
                // The setter replaces only the list entry, through SetTabPage.
                set => owner.SetTabPage(index, value);
            }

            object? IList.this[int index]
            {
                get => this[index];
                set
                {
                    if (value is TabPage tabPage)
                        this[index] = tabPage;
                    else
                        throw new ArgumentException(nameof(value));
                }
            }

            #endregion Properties
            #region Methods

            public void Add(TabPage value)
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                // Goes through Controls, so OnControlAdded appends the page at the end.
                owner.Controls.Add(value);
            }

            int IList.Add(object? value)
            {
                if (value is TabPage tabPage)
                {
                    Add(tabPage);
                    // After Add the page is last, so this returns Count - 1.
                    return IndexOf(tabPage);
                }
                throw new ArgumentException(nameof(value));
            }

            public void Clear() => throw new NotSupportedException();

            bool IList.Contains(object? value) => throw new NotSupportedException();

            public void CopyTo(Array array, int index) => throw new NotSupportedException();

            public IEnumerator GetEnumerator() => throw new NotSupportedException();

            public int IndexOf(TabPage page)
            {
                if (page == null)
                    throw new ArgumentNullException("value");

                for (var i = 0; i < Count; i += 1)
                {
                    if (this[i] == page)
                        return i;
                }
                return -1;
            }

            int IList.IndexOf(object? value)
            {
                if (value is TabPage tabPage)
                    return IndexOf(tabPage);

                return -1;
            }

            /// <summary>
            /// Goes through the owner's Insert, which uses the inserting flag.
            /// </summary>
            public void Insert(int index, TabPage? tabPage) => owner.Insert(index, tabPage);

            void IList.Insert(int index, object? value)
            {
                if (value is TabPage tabPage)
                    Insert(index, tabPage);
                else
                    throw new ArgumentException(nameof(value));
            }

            void IList.Remove(object? value) => throw new NotSupportedException();

            public void RemoveAt(int index) => throw new NotSupportedException();

            #endregion Methods
        }
        #endregion Classes
    }
}
