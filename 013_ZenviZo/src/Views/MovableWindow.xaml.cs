using System.Windows;
using System.Windows.Input;

namespace ZenviZo.Views
{
    /// <summary>
    /// The base class for authored windows that can be dragged around.
    /// </summary>
    public class MovableWindow : Window
    {
        /// <summary>
        /// Gets or sets last mouse position
        /// </summary>
        private Point MousePosition
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets if a drag operation is in progress.
        /// </summary>
        private bool IsDragInProgress
        {
            get;
            set;
        }

        /// <summary>
        /// Records where inside the window the press landed so the window keeps that offset under
        /// the cursor while dragging.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!IsDragInProgress)
            {
                MousePosition = e.GetPosition(this);
                IsDragInProgress = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsDragInProgress)
            {
                // Captured on the first move so the drag follows the cursor even outside the
                // window.
                if (!IsMouseCaptured)
                {
                    CaptureMouse();
                }

                // The cursor is read in device pixels and converted to logical units, because Top
                // and Left use logical units on scaled displays.
                Point position = TransformToLogicalUnits(GetCursorPosition());
                // Example: a press 30 units from the top, with the cursor at 500, puts the window
                // top at 470.
                Top = position.Y - MousePosition.Y;
                Left = position.X - MousePosition.X;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsDragInProgress)
            {
                IsDragInProgress = false;
                ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Gets the cursor position in screen coordinates.
        /// </summary>
        protected Point GetCursorPosition()
        {
            NativeMethods.GetCursorPos(out NativeMethods.POINT result);
            return (Point)result;
        }

        /// <summary>
        /// Transforms specified point in device coordinates to logical coordinates.
        /// </summary>
        /// <param name="pt">Device coordinates</param>
        /// <returns>Translated logical coordinates</returns>
        protected Point TransformToLogicalUnits(Point pt)
        {
            // Get a PresentationSource from a visual (e.g., Application's main window.
            var source = PresentationSource.FromVisual(this);
            if (source == null)
            {
                // Thrown when the window is not yet shown or has already closed, since there is no
                // display transform then.
                throw new System.InvalidOperationException("No presentation source for window.");
            }

            return source.CompositionTarget.TransformFromDevice.Transform(pt);
        }

        protected void Window_Minimize(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        protected void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
