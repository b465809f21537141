/*
 * A text box that draws its own one-pixel border and provides inner padding by setting the native
 * control's formatting rectangle. The base is always kept borderless and multiline. The public
 * Multiline is a separate flag that only decides whether Return is swallowed and whether wheel
 * messages go to the parent. ApplyPadding pushes Padding to the handle; the creation, font, size
 * and padding-change hooks call it again whenever QueryPadding reads back a different value. After
 * each paint, the border is drawn in the system active-border colour while focused and in
 * BorderColor otherwise.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriteZa.Win32;

namespace BriteZa.SmartUi {
    public class FlatTextBox : TextBox {
        private IContainer components = null;
        /// <summary>
        /// Only None or FixedSingle are accepted. The base stays None; this value only decides
        /// whether WndProc draws a border.
        /// </summary>
        private BorderStyle borderStyle = BorderStyle.FixedSingle;

        public FlatTextBox() {
            this.InitializeComponent();

            this.SuspendLayout();
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // The base border is turned off so only the drawn border shows. AutoSize is turned off
            // so the height can be set freely.
            base.BorderStyle = BorderStyle.None;
            base.Multiline = true;
            this.AutoSize = false;

            this.ResumeLayout(false);
        }

        public System.Drawing.Color BorderColor { get; set; }

        /// <summary>
        /// Other styles throw NotSupportedException, and BorderStyleChanged is raised only on a
        /// real change.
        /// </summary>
        [DefaultValue(BorderStyle.FixedSingle)]
        public new BorderStyle BorderStyle {
            get { return this.borderStyle; }
            set {
                if (this.borderStyle != value) {
                    if (value != BorderStyle.None && value != BorderStyle.FixedSingle) {
                        throw new NotSupportedException();
                    }

                    this.borderStyle = value;
                    this.OnBorderStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Set on pointer enter and leave; nothing in this class reads it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsMouseOver { get; set; }

        /// <summary>
        /// Hides the base property and defaults to false, so the box behaves as single-line for
        /// Return and the mouse wheel.
        /// </summary>
        public new bool Multiline { get; set; }

        [Category("Layout")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new Padding Padding {
            get { return base.Padding; }
            set { base.Padding = value; }
        }

        /// <summary>
        /// The handle exists from this point, so the padding can now be applied; earlier calls to
        /// ApplyPadding do nothing.
        /// </summary>
        protected override void OnCreateControl() {
            base.OnCreateControl();
            this.ApplyPadding();
        }

        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);

            // The padding is resent only when the rectangle read back differs from Padding.
            if (this.QueryPadding() != this.Padding) {
                this.ApplyPadding();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            // In single-line mode Return is swallowed, so the multiline base never gets a line
            // break.
            if (!this.Multiline && e.KeyCode == Keys.Return) {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }

            base.OnKeyDown(e);
        }

        protected override void OnMouseEnter(EventArgs e) {
            this.IsMouseOver = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e) {
            this.IsMouseOver = false;
            base.OnMouseLeave(e);
        }

        protected override void OnPaddingChanged(EventArgs e) {
            if (this.QueryPadding() != this.Padding) {
                this.ApplyPadding();
            }

            base.OnPaddingChanged(e);
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);

            if (this.QueryPadding() != this.Padding) {
                this.ApplyPadding();
            }
        }

        /// <summary>
        /// Wheel messages are diverted. On paint, the border is drawn after the base has painted,
        /// so it lies on top.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if (m.Msg == (int)WM.MouseWheel) {
                this.WmMouseWheel(ref m);
            } else {
                base.WndProc(ref m);

                if (m.Msg == (int)WM.Paint && BorderStyle != BorderStyle.None) {
                    System.Drawing.Color color;

                    if (this.Focused) {
                        // Converts the WPF system colour to a System.Drawing colour channel by
                        // channel.
                        System.Windows.Media.Color activeBorderColor = System.Windows.SystemColors.ActiveBorderColor;
                        color = System.Drawing.Color.FromArgb(activeBorderColor.A, activeBorderColor.R, activeBorderColor.G,
                           activeBorderColor.B);
                    } else {
                        color = this.BorderColor;
                    }

                    // Drawn on the client area, with Width − 1 and Height − 1 so the right and
                    // bottom lines stay visible.
                    using (Graphics g = this.CreateGraphics()) {
                        using (Pen pen = new Pen(color)) {
                            g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a Rect from Padding and the control size; for example, Padding (4, 2, 4, 2) on a
        /// 100×24 box gives Rect(4, 2, 96, 22). It sends the rectangle in an unmanaged buffer with
        /// 0xB3 and then 0xB2, and frees the buffer in finally. The value read back is discarded.
        /// </summary>
        private void ApplyPadding() {
            if (this.IsHandleCreated) {
                Rect rect = new Rect(this.Padding.Left, this.Padding.Top,
                   this.Width - this.Padding.Right, this.Height - this.Padding.Bottom);

                IntPtr rectPtr = Marshal.AllocHGlobal(Marshal.SizeOf(rect));

                try {
                    Marshal.StructureToPtr(rect, rectPtr, false);
                    BriteZa.Win32.User32.NativeMethods.SendMessage(this.Handle, 0xB3, IntPtr.Zero, rectPtr);
                    BriteZa.Win32.User32.NativeMethods.SendMessage(this.Handle, 0xB2, IntPtr.Zero, rectPtr);
                    var _ = Marshal.PtrToStructure<Rect>(rectPtr);
                } finally {
                    Marshal.FreeHGlobal(rectPtr);
                }
            }
        }

        /// <summary>
        /// Reads the rectangle sent back by 0xB2. Left and top become the padding directly; right
        /// is Width − Left − Right and bottom is Height − Top − Bottom. Without a handle it returns
        /// Padding.Empty.
        /// </summary>
        private Padding QueryPadding() {
            if (this.IsHandleCreated) {
                IntPtr rectPtr = Marshal.AllocHGlobal(Marshal.SizeOf<Rect>());

                try {
                    BriteZa.Win32.User32.NativeMethods.SendMessage(this.Handle, 0xB2, IntPtr.Zero, rectPtr);
                    Rect rect = Marshal.PtrToStructure<Rect>(rectPtr);
                    return new Padding(rect.Left, rect.Top, this.Width - rect.Left - rect.Right,
                       this.Height - rect.Top - rect.Bottom);
                } finally {
                    Marshal.FreeHGlobal(rectPtr);
                }
            }

            return Padding.Empty;
        }

        /// <summary>
        /// In single-line mode with a parent, the wheel message is sent to the parent and its
        /// result is returned, so the parent gets to act on the wheel instead of the text box.
        /// Otherwise the base handles it.
        /// </summary>
        private void WmMouseWheel(ref Message m) {
            if (!this.Multiline) {
                Control parent = this.Parent;
                if (parent != null) {
                    m.HWnd = parent.Handle;
                    m.Result = BriteZa.Win32.User32.NativeMethods.SendMessage(m.HWnd, m.Msg, m.WParam, m.LParam);
                    return;
                }
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// components is never assigned in this class, so only the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
