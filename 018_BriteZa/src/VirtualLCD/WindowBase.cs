/*
 * Provides a window base that can be dragged by holding the left button anywhere on it and that
 * records when it has closed. A press stores the cursor position in device pixels. A preview move
 * captures the mouse once it passes half the system drag distance. Each move then shifts the
 * window by the converted delta, and releasing the button ends the drag. OnClosed is sealed: it
 * sets IsClosed, then calls the abstract InvokeOnClosedOverrides, and InvokeOriginalOnClosed is
 * the way back to the standard closing logic.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using BriteZa.Win32;
using BriteZa.Win32.User32;

using Point = BriteZa.Win32.Point;


namespace BriteZa.VirtualLCD
{
    /// <summary>マウスのドラッグ操作での移動をサポート、Closedイベントの発生を検知できるWindowのベースクラス。</summary>
    public abstract class WindowBase : System.Windows.Window
    {
        #region Fields

        /// <summary>ウィンドウをドラッグし始めたときのスクリーン上のマウスポインタの位置。</summary>
        Point startPoint;

        #endregion

        #region Protected Properties

        #endregion
        #region Public Properties

        /// <summary>OnClosedメソッドが呼ばれたとき、値がtrueになる。</summary>
        public bool IsClosed { get; private set; }
        /// <summary>ドラッグ中ならtrue、そうでなければ false。</summary>
        public bool IsDragging { get; private set; }
        #endregion

        #region Constructors
        #endregion
        #region Overrides
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (this.IsDragging)
            {
                this.IsDragging = false;
                this.ReleaseMouseCapture();
            }

            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            // Recorded on every press, whether or not a drag follows, and written straight into
            // the field.
            NativeMethods.GetCursorPos(ref this.startPoint);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);

            // Determine that the left button is pressed and the mouse position has moved by the horizontal and vertical drag distance.
            if (e.LeftButton == MouseButtonState.Pressed && !this.IsDragging)
            {
                var currentPoint = new Point();
                NativeMethods.GetCursorPos(ref currentPoint);

                var diff = currentPoint - this.startPoint;
                // Uses half the system threshold. For example, with a minimum of 4, a move of 3
                // starts a drag.
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance / 2 ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance / 2)
                {
                    // IsDragging becomes true only if the capture succeeds, and it stays false
                    // otherwise.
                    this.IsDragging = this.CaptureMouse();
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.IsDragging)
            {
                var currentPoint = new Point();
                NativeMethods.GetCursorPos(ref currentPoint);

                var dpoint = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                // Converts the pixel delta to WPF units. For example, at a 1.5 scale a 30-pixel
                // move gives 20 units.
                var diff = dpoint.Transform((System.Windows.Point)(currentPoint - this.startPoint));

                // Resetting the start point makes the next delta relative to this move instead of
                // to the press.
                this.startPoint = currentPoint;
                this.Left += diff.X;
                this.Top += diff.Y;

                e.Handled = true;
            }
        }

        protected sealed override void OnClosed(EventArgs e)
        {
            // Set before any override runs, so code in those overrides and in later handlers
            // already sees the window as closed.
            this.IsClosed = true;
            this.InvokeOnClosedOverrides(e);
        }

        protected abstract void InvokeOnClosedOverrides(EventArgs e);

        protected void InvokeOriginalOnClosed(EventArgs e)
        {
            // Runs the standard Window closing logic, which raises Closed.
            base.OnClosed(e);
        }
        #endregion
        #region Methods

        #endregion
    }
}
