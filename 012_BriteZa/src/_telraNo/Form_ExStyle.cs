/*
 * A Form whose extended window styles are fixed at construction from a small allowed set and
 * merged into CreateParams when the handle is created. It can be shown without activation and can
 * raise itself without activating. It also has a modal mode: for forms with a minimise box, this
 * mode disables the owner and runs a nested DispatcherFrame loop instead of calling ShowDialog.
 * ShowModal creates the frame and FormClosing ends it by cancelling the close. ShowModal then
 * restores the owner and hides the form, so a form shown this way is hidden rather than closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Threading;

namespace _telraNo
{
    public class Form_ExStyle :System.Windows.Forms.Form
    {
        private int ExStyle;
        private DispatcherFrame frame = null;
        private bool showWithoutActivation = false;
        private bool enableRedraw = true;

        public Form_ExStyle(int exStyle)
        {
            // Masks the request to the five supported bits. For example, WS_EX_NOACTIVATE |
            // WS_EX_TOPMOST passes unchanged, while any other bit makes the masked value differ
            // from the argument and throws below.
            ExStyle = exStyle & (NativeMethods.WS_EX_COMPOSITED | NativeMethods.WS_EX_NOACTIVATE
                                | NativeMethods.WS_EX_TRANSPARENT | NativeMethods.WS_EX_TOOLWINDOW
                                | NativeMethods.WS_EX_TOPMOST);
            
            if (ExStyle != exStyle)
                throw new ArgumentOutOfRangeException("Unknown extended style");
            
            // ShowWithoutActivation reads this flag, so a no-activate form is shown without taking
            // focus.
            showWithoutActivation = ((ExStyle & NativeMethods.WS_EX_NOACTIVATE) != 0);

            // WS_EX_TOPMOST is also applied through the Form property, which keeps TopMost in step
            // with the style.
            TopMost = ((ExStyle & NativeMethods.WS_EX_TOPMOST) != 0);
            Activated += new EventHandler(Form_ExStyle_Activated);
            FormClosing += new FormClosingEventHandler(FormClosingEventHandler);
        }

        private Form_ExStyle() : this(0)
        {
        }

        /// <summary>
        /// Sends WM_SETREDRAW only when the value changes. Reading Handle creates the window if it
        /// does not exist yet. Turning redraw back on does not invalidate here, so callers must
        /// repaint themselves.
        /// </summary>
        public bool EnableRedraw
        {
            get { return this.enableRedraw; }
            set
            {
                if (enableRedraw != value)
                {
                    enableRedraw = value; // do this before the msg loop
                    NativeMethods.SendMessage(Handle, NativeMethods.WM_SETREDRAW, value, 0);
                }
            }
        }

        /// <summary>
        /// Hides Form.Hide instead of overriding it, so it runs only when called through a
        /// Form_ExStyle reference. Hiding a form that is already hidden does nothing.
        /// </summary>
        public new void Hide()
        {
            if (!Visible)
                return;
            
            ResetForegroundWindow();
            
            // The owner is detached during base.Hide and reattached afterwards, so the ownership
            // link survives the hide.
            System.Windows.Forms.Form owner = Owner;
            Owner = null;
            base.Hide();
            Owner = owner;
        }

        public void ShowModal(System.Windows.Forms.Form owner)
        {
            System.Windows.Forms.CreateParams cp = CreateParams;

            // A form without a minimise box takes the ordinary ShowDialog path. frame stays null
            // there, so FormClosing lets that close proceed normally.
            if (!MinimizeBox && 0 == (cp.ClassStyle & NativeMethods.WS_MINIMIZEBOX))
            {
                ShowDialog(owner);
            }
            else
            {
                // Otherwise modality is emulated: the owner is disabled and the form is shown as
                // owned. A nested dispatcher loop then pumps messages until FormClosing sets
                // Continue to false. owner must be non-null on this path.
                this.frame = new DispatcherFrame();
                bool ownerEnabled = owner.Enabled;
                owner.Enabled = false;
                // CenterParent is replaced by Manual with a computed location. For example, an
                // owner at (100, 50) sized 800×600 and a 400×300 form give (300, 200).
                // StartPosition stays Manual afterwards.
                if (StartPosition == System.Windows.Forms.FormStartPosition.CenterParent)
                {
                    this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                    this.Location = new System.Drawing.Point((owner.Location.X) +
                                    (owner.Width - this.Width) / 2,
                                    (owner.Location.Y) +
                                    (owner.Height - this.Height) / 2);
                }
                Show(owner);
                // Blocks here until the frame ends. The owner's previous Enabled state is then
                // restored before the form is hidden.
                Dispatcher.PushFrame(this.frame);
                owner.Enabled = ownerEnabled;
                Hide();
            }
        }

        protected override bool ShowWithoutActivation
        {
            get { return this.showWithoutActivation || base.ShowWithoutActivation; }
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                System.Windows.Forms.CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= ExStyle;
                return createParams;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        private void Form_ExStyle_Activated(object sender, System.EventArgs e)
        {
            // For a no-activate form that is not topmost, toggling TopMost brings it to the front
            // of the normal z-order without leaving it topmost.
            if (!this.TopMost)
                if ((ExStyle & NativeMethods.WS_EX_NOACTIVATE) != 0)
                {
                    TopMost = true;  // Move above TOPMOST
                    TopMost = false; // Drop back to NOTOPMOST
                }
        }

        private void ResetForegroundWindow()
        {
        }
        private void FormClosingEventHandler(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // While a nested frame runs, the close is cancelled and the frame is ended, so
            // ShowModal resumes and hides the form. Clearing frame lets a later close go through.
            if (frame != null)
            {
                e.Cancel = true;
                frame.Continue = false;
            }
            frame = null;

            ResetForegroundWindow();
        }
    }
}
