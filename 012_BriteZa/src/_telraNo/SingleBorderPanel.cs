using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System;
using _telraNo;

namespace _dorbeTo
{
    public class SingleBorderPanel : Form_ExStyle
    {
        private Size? mouseGrabOffset = null;
        private FormStartPosition m_startPosition;
        /// <summary>
        /// derived classes will call base(int wsExStyles)
        /// </summary>
        public SingleBorderPanel() : this(0)
        { }

        #region Border Paint
        private bool isActivated = false;

        private Pen activeBorderPen = new Pen(Color.FromArgb(0x66, 0x66, 0x66));
        private Pen inactiveBorderPen = new Pen(Color.FromArgb(0xd9, 0xd9, 0xd9));
        #endregion

        /// <summary>
        /// The extended style 0x02000000 is added to whatever the derived class passes.
        /// </summary>
        public SingleBorderPanel(int exstyle) : base(exstyle | 0x02000000) {
            EnabledChanged += SingleBorderPanel_EnabledChanged;
            Resize += ResizeEventHandler;
            // ShowWithoutActivation is read here, so a derived override applies to this check.
            // When it returns true, no activation handlers are attached and OnPaint always treats
            // the border as active.
            if (!ShowWithoutActivation)
            {
                Activated += SingleBorderPanel_Activated;
                Deactivate += SingleBorderPanel_Deactivate;
            }
            // This keeps the start position reported by StartPosition in step with the base value
            // from construction on.
            m_startPosition = base.StartPosition;
        }

        private void SingleBorderPanel_EnabledChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void SingleBorderPanel_Activated(object sender, EventArgs e)
        {
            isActivated = true;
            Invalidate();
        }

        private void SingleBorderPanel_Deactivate(object sender, EventArgs e)
        {
            isActivated = false;
            Invalidate();
        }
        protected void BaseMouseDown(Object sender, MouseEventArgs e)
        {
            Control s_control = sender as Control;
            if (e.Button == MouseButtons.Left && s_control != null)
            {
                // The move and up handlers are attached only while the left button is held.
                // BaseMouseUp detaches them again.
                s_control.MouseUp += BaseMouseUp;
                s_control.MouseMove += BaseMouseMove;
                // The offset is the cursor position minus the window's top-left corner. With the
                // cursor at (500,300) and the window at (450,280), it is (50,20), so the window
                // keeps that distance from the cursor while dragging.
                mouseGrabOffset = new Size(Cursor.Position - new Size(Location));
            }
        }

        protected void BaseMouseMove(Object sender, MouseEventArgs e)
        {
            if (mouseGrabOffset.HasValue)
                Location = Cursor.Position - mouseGrabOffset.Value;
        }
        protected void BaseMouseUp(Object sender, MouseEventArgs e)
        {
            mouseGrabOffset = null;
            Control s_control = sender as Control;
            if (s_control != null)
            {
                s_control.MouseUp -= BaseMouseUp;
                s_control.MouseMove -= BaseMouseMove;
            }
        }
        public new FormStartPosition StartPosition
        {
            get
            {
                return m_startPosition;
            }
            set
            {
                base.StartPosition = value;
                m_startPosition = value;
            }
        }

        private void ResizeEventHandler(Object sender, EventArgs e)
        {
            Form s_frm = sender as Form;
            if (s_frm.Owner == null)
                return;

            // A minimized panel minimizes its owner, and restoring the panel restores a minimized
            // owner. Windows without an owner return early.
            if (s_frm.WindowState == FormWindowState.Minimized)
            {
                if (s_frm.Owner.WindowState != FormWindowState.Minimized)
                    s_frm.Owner.WindowState = FormWindowState.Minimized;
            }
            else
            {
                if (s_frm.Owner.WindowState == FormWindowState.Minimized)
                    s_frm.Owner.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// Set once the Tab key is used, so panels keep a visible keyboard selection from then on.
        /// </summary>
        public static bool TabMode { get; private set; }

        public void ActivateTabMode()
        {
            TabMode = true;
            SelectNextControl(ActiveControl, true, true, true, true);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Tab && !TabMode)
            {
                ActivateTabMode();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected virtual void CloseBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closes every open panel, the last opened first, which ends the program, also when called
        /// from a panel shown as a dialog.
        /// </summary>
        public void CloseAllPanels()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Skip(1).Reverse().ToList())
                form.Close();
            // The first panel ends the program's loop: a hidden one is closed by the step that hid
            // it (ShowPanel), a shown one once the dialogs' loops have returned.
            var first = Application.OpenForms.Cast<Form>().FirstOrDefault();
            if (first?.Visible == true)
                first.BeginInvoke((Action)first.Close);
        }

        /// <summary>
        /// The location that centres the given panel on this one.
        /// </summary>
        public Point MeasureLocation(Form panel)
        {
            return new Point(Left + (Width - panel.Width) / 2, Top + (Height - panel.Height) / 2);
        }

        /// <summary>
        /// Shows the next panel of the steps in place of this one, which is hidden and stays its
        /// owner. A panel that closes without showing its owner again ends the owner too.
        /// </summary>
        public void ShowDialog<T>() where T : Form, new()
        {
            ShowPanel(new T());
        }

        public void ShowDialog<T, TArg>(TArg arg) where T : Form
        {
            ShowPanel((T)Activator.CreateInstance(typeof(T), arg));
        }

        private void ShowPanel(Form panel)
        {
            panel.StartPosition = FormStartPosition.Manual;
            panel.Location = new Point(Left + (Width - panel.Width) / 2, Top + (Height - panel.Height) / 2);
            Hide();
            using (panel)
                panel.ShowDialog(this);
            // Mono enables the forms a dialog disabled only when the dialog closes, not when it is
            // hidden; Windows enables the owner when ShowDialog returns.
            Enabled = true;
            if (!Visible && !IsDisposed)
                Close();
        }

        protected virtual void MinimizeBtn_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle edges = this.ClientRectangle;
            // DrawRectangle covers Width+1 by Height+1 pixels, so the size shrinks by one to keep
            // the right and bottom edges visible; a 300x200 client area draws columns 0 to 299.
            edges.Height -= 1;
            edges.Width -= 1;
            e.Graphics.DrawRectangle((isActivated || ShowWithoutActivation) && Enabled ? activeBorderPen : inactiveBorderPen, edges);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style |= 0x00020000;
                return cp;
            }
        }
    }
}
