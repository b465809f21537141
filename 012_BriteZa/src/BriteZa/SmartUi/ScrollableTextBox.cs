/*
 * A RichTextBox that copies its vertical scroll position onto an external VScrollBar and insets
 * its text area by Padding, using EM_SETRECT. When the content is resized, the code sets the bar's
 * range from the new content height and calls SyncScrollBar with autoScroll, which scrolls to the
 * bottom if the view runs past the end. OnVScroll calls SyncScrollBar again without autoScroll.
 * Mouse-wheel messages go to the parent window while all the content fits in the client area. The
 * padding can be applied only once a handle exists, so it is set in OnCreateControl and again
 * after font changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriteZa.Win32;
using BriteZa.Win32.User32;

namespace BriteZa.SmartUi
{
    internal class ScrollableTextBox : RichTextBox
    {
        /// <summary>
        /// Latest content bounds reported by OnContentsResized, starting as the client rectangle.
        /// The wheel handler uses it to tell whether the content overflows.
        /// </summary>
        private Rectangle contentsRectangle;
        private VScrollBar verticalScrollBar;


        public ScrollableTextBox()
        {
            contentsRectangle = ClientRectangle;
        }


        [Category("Layout")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new Padding Padding
        {
            get => base.Padding;
            set => base.Padding = value;
        }

        public VScrollBar VerticalScrollBar
        {
            get => verticalScrollBar;
            set
            {
                // The old bar is unlinked with SetScrollableControl(null) before the new one is
                // linked, so only one bar points at this box.
                if (verticalScrollBar != value)
                {
                    verticalScrollBar?.SetScrollableControl(null);
                    verticalScrollBar = value;
                    verticalScrollBar?.SetScrollableControl(this);
                }
            }
        }


        protected override void OnContentsResized(ContentsResizedEventArgs e)
        {
            base.OnContentsResized(e);
            contentsRectangle = e.NewRectangle;

            if (VerticalScrollBar != null)
            {
                // Empty text hides the bar and leaves its range unchanged.
                if (!Lines.Any())
                    VerticalScrollBar.Visible = false;
                else
                {
                    // Maximum is at least the visible height minus the vertical padding. Example:
                    // client height 200 and padding 10+10 give 180; with content 150 high, the
                    // range (180) is not greater than LargeChange (180).
                    VerticalScrollBar.Maximum = Math.Max(e.NewRectangle.Height, ClientSize.Height - Padding.Vertical);
                    VerticalScrollBar.Minimum = 0;
                    VerticalScrollBar.SmallChange = FontHeight;
                    VerticalScrollBar.LargeChange = ClientSize.Height - Padding.Vertical;
                    SyncScrollBar(autoScroll: true);
                }
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // EM_SETRECT needs a window handle, and ApplyPadding does nothing before one exists,
            // so the padding is applied here.
            ApplyPadding();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // A font change can reset the formatting rectangle. The code reads it back and sends
            // the padding again only if it differs.
            var padding = QueryPadding();
            if (padding != base.Padding)
                ApplyPadding();
        }

        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            SyncScrollBar();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == (int)WM.MouseWheel)
                WmMouseWheel(ref m);
            else
                base.WndProc(ref m);
        }

        protected void SyncScrollBar(bool autoScroll = false)
        {
            if (VerticalScrollBar != null)
            {
                // Character 0 moves up as the content scrolls, so its Y position gives the offset.
                // Example: Padding.Top 4 with character 0 at y -96 gives Value 100.
                var point = this.GetPositionFromCharIndex(0);
                VerticalScrollBar.Value = base.Padding.Top - point.Y;
                var scrollableRangeHeight = VerticalScrollBar.Maximum - VerticalScrollBar.Minimum;
                // The bar is shown when the range is more than one page, or while the view is
                // scrolled away from the top.
                VerticalScrollBar.Visible = scrollableRangeHeight > VerticalScrollBar.LargeChange || VerticalScrollBar.Value > 0;

                // Example: range 500, LargeChange 180 and Value 400 give 580 > 500, so the box
                // scrolls to position 320, which is the last full page.
                if (autoScroll && VerticalScrollBar.Value + VerticalScrollBar.LargeChange > scrollableRangeHeight)
                    ScrollToPosition(scrollableRangeHeight - VerticalScrollBar.LargeChange);
            }
        }

        protected void ScrollToPosition(int pos)
        {
            // Sends three WM_VSCROLL messages in order: ThumbTrack and ThumbPosition at pos, then
            // EndScroll with position 0.
            VScrollBar.SB scroll = new()
            {
                Pos = pos,
                Type = ScrollEventType.ThumbTrack,
            };
            _ = NativeMethods.SendMessage(Handle, WM.VScroll, (IntPtr)scroll, IntPtr.Zero);

            scroll.Type = ScrollEventType.ThumbPosition;
            _ = NativeMethods.SendMessage(Handle, WM.VScroll, (IntPtr)scroll, IntPtr.Zero);

            scroll.Type = ScrollEventType.EndScroll;
            scroll.Pos = 0;
            _ = NativeMethods.SendMessage(Handle, WM.VScroll, (IntPtr)scroll, IntPtr.Zero);
        }


        private void ApplyPadding()
        {
            if (IsHandleCreated)
            {
                // Left and top are insets, and right and bottom are coordinates. Example: Width
                // 300, Height 100 and Padding 5 on all sides give (5, 5, 295, 95).
                var padding = new Rect(Padding.Left, Padding.Top,
                                       Width - Padding.Right, Height - Padding.Bottom);

                // Unmanaged buffer for lParam, freed in finally even if SendMessage throws.
                var lParam = Marshal.AllocHGlobal(Marshal.SizeOf(padding));
                try
                {
                    Marshal.StructureToPtr(padding, lParam, false);
                    _ = NativeMethods.SendMessage(Handle, (WM)EM.SETRECT, IntPtr.Zero, lParam);
                }
                finally
                {
                    Marshal.FreeHGlobal(lParam);
                }
            }
        }

        private Padding QueryPadding()
        {
            if (IsHandleCreated)
            {
                var lParam = Marshal.AllocHGlobal(Marshal.SizeOf<Rect>());
                try
                {
                    _ = NativeMethods.SendMessage(Handle, (WM)EM.GETRECT, IntPtr.Zero, lParam);
                    // Reads back the rectangle that EM_GETRECT wrote into the buffer.
                    Rect padding = Marshal.PtrToStructure<Rect>(lParam);

                    return new Padding(padding.Left, padding.Top,
                                       Width - padding.Left - padding.Right,
                                       Height - padding.Top - padding.Bottom);
                }
                finally
                {
                    Marshal.FreeHGlobal(lParam);
                }
            }

            // Without a handle the result is Padding.Empty.
            return Padding.Empty;
        }

        private void WmMouseWheel(ref Message m)
        {
            //
            // No need to show or use the scroll bars when the textbox content is not
            // scrollable.
            //
            if (ClientSize.Height >= contentsRectangle.Size.Height)
            {
                var parent = Parent;
                if (parent != null)
                {
                    // The message is passed on with the parent's handle, so the parent gets the
                    // wheel input instead of this box.
                    m.HWnd = parent.Handle;
                    DefWndProc(ref m);
                    return;
                }
            }

            // The content overflows, so the box scrolls itself as usual.
            base.WndProc(ref m);
        }
    }
}
