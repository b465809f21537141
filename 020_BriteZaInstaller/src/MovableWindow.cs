/*
 * Base window that lets the user drag the window by pressing anywhere on it. Button-down records
 * where in the window the press happened, each mouse move during a drag places the window so that
 * point stays under the cursor, and button-up ends the drag. The cursor is read in device pixels
 * and converted to WPF units before the window is moved.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using BriteZa.Misc;

namespace BriteZa.Installer
{
    public class MovableWindow: Window
    {
        private Point MousePosition { get; set; }
        private bool IsDragInProgress { get; set; }
        
        /// <summary>
        /// Старт перемещения окна, если нажатие мыши было в пределах окна
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!IsDragInProgress)
            {
                // Offset of the press inside the window, in WPF units, for example (40, 10).
                MousePosition = e.GetPosition(this);
                IsDragInProgress = true;
            }
        }
        /// <summary>
        /// Если начато перемещание окна - перемещаем
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (IsDragInProgress)
            {
                if (!IsMouseCaptured)
                {
                    // Capturing the mouse keeps move events arriving even when a fast drag moves
                    // the cursor outside the window.
                    CaptureMouse();
                }
                // Move the window relative to the current cursor position.
                Point pt = TransformToLogicalUnits(GetCursorPosition());
                // With the cursor at logical (500, 300) and an offset of (40, 10), the window
                // moves to Left 460 and Top 290.
                Top = pt.Y - MousePosition.Y;
                Left = pt.X - MousePosition.X;
            }
        }
        /// <summary>
        /// Окончание перемещения окна
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsDragInProgress)
            {
                IsDragInProgress = false;
                ReleaseMouseCapture();
            }
        }
        protected Point GetCursorPosition()
        {
            NativeMethods.GetCursorPos(out NativeMethods.POINT pt);
            return (Point)pt;
        }
        protected Point TransformToLogicalUnits(Point pt)
        {
            var source = PresentationSource.FromVisual(this);
            if (source == null)
            {
                throw new InvalidOperationException("No presentation source for window.");
            }
            // TransformFromDevice removes the display scaling; at 150% scaling, device pixels
            // (750, 450) become (500, 300).
            return source.CompositionTarget.TransformFromDevice.Transform(pt);
        }
    }
}
