/*
 * A Panel used as a page of the custom TabControl. Setting Text notifies a parent TabControl
 * through UpdateTab. Mouse hit tests fall through to the window underneath, and ControlCreated is
 * raised after the control is created.
 */
using System;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class TabPage : Panel
    {
        #region Events

        public event EventHandler? ControlCreated;

        #endregion Events

        #region Constructors

        public TabPage()
        {
            // Runs while Parent is still null, so UpdateTab does nothing.
            Text = null;
        }

        #endregion Constructors

        #region Properties

        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                UpdateTab();
            }
        }

        #endregion Properties

        #region Methods

        protected void UpdateTab()
        {
            // Pages whose parent is not a TabControl only store the text.
            if (Parent is TabControl tabControl)
                tabControl.UpdateTab(this);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == NativeMethods.WM_NCHITTEST)
                m.Result = (IntPtr)(-1);    // HTTRANSPARENT
            else
                base.WndProc(ref m);
        }
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Raised after the base creation, so handlers see a created control.
            ControlCreated?.Invoke(this, EventArgs.Empty);
        }

        #endregion Methods
    }
}
