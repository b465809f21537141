using System;
using System.Windows;

namespace ZenviZo.Views
{
    /// <summary>
    /// A window that displays a message in a floating window on top of the background application window.
    /// This window doesn't allow the secondary connection to be closed other than through disconnecting
    /// one of the devices.
    /// </summary>
    public partial class MessageWindow : MovableWindow
    {
        /// <summary>
        /// Opened while several devices are connected; it blocks clicks on the main window until it
        /// closes.
        /// </summary>
        public MessageWindow(string message)
        {
            InitializeComponent();
            DataContext = this;
            Owner = Application.Current.MainWindow;
            // The owner stays unclickable until OnClosed re-enables it, so this window must always
            // be closed rather than left hidden.
            Owner.IsHitTestVisible = false;
            Message = message;
        }

        /// <summary>
        /// Gets the message to display in the dialog.
        /// </summary>
        public string Message { get; private set; }

        protected override void OnClosed(EventArgs e)
        {
            Owner.IsHitTestVisible = true;
            base.OnClosed(e);
        }
    }
}
