/*
 * Base window for head-up displays that keeps its screen position between runs and pulls itself
 * onto a visible screen when shown. Show loads the window first, so OnLoaded moves it to the
 * position stored in Settings. SetInitialPosition then runs only for a window that is not yet
 * visible, centering it on the cursor when it sits at 0,0 and clamping it to a screen. OnClosing
 * stores Left and Top back into Settings, and profile changes rebuild each button's text, icon and
 * tooltip visibility through UpdateLayout.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BriteZa.Lcd;
using Point = System.Windows.Point;
using Screen = System.Windows.Forms.Screen;

namespace BriteZa.VirtualLCD
{
    public abstract class HeadUpDisplay : OnScreenDisplay
    {
        protected HeadUpDisplay(int pid)
            : this()
        {
            Pid = pid;
        }

        protected HeadUpDisplay()
        {
        }

        public override void Show()
        {
            // Loading comes first because OnLoaded applies the saved position, and PointToScreen
            // and PointFromScreen in SetInitialPosition need the window connected to a
            // presentation source; WPF throws otherwise.
            if (!IsLoaded)
            {
                Load();
            }

            // Only a hidden window is repositioned, so showing a window that is already visible
            // leaves it where the user put it.
            if (!IsVisible)
            {
                SetInitialPosition();
            }

            base.Show();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Storing the position before the base closing logic runs captures where the window
            // ends up; the next OnLoaded reads it back.
            var position = new Point(Left, Top);

            VirtualLCD.Properties.Settings.Default.Position = position;
            VirtualLCD.Properties.Settings.Default.Save();

            base.OnClosing(e);
        }

        //	The position of the hud is captured when the 
        //	LcdCfgDataHandler's OnLcdCfgChanged event is raised, and remembered in 
        //	Settings.  When the hud is loaded, the hud is immediately moved to its remembered 
        //	position.  This is because setting the position before the hud is loaded does 
        //	not work.
        //
        //	Likewise, settings must have changed after hud has loaded, in order for these
        //	changes to be saved to disk.
        //
        protected override void OnLoaded(RoutedEventArgs e)
        {
            base.OnLoaded(e);

            // We need to floor override values from Settings to avoid :
            // WARN 3dxsrv Store:600 releaseVirtualLCD: 0x58C0001 "SimplePanel - The vLCD lacks a setable origin"
            Left = Math.Floor(VirtualLCD.Properties.Settings.Default.Position.X);
            Top = Math.Floor(VirtualLCD.Properties.Settings.Default.Position.Y);
        }

        protected override void OnProfileChanged(ProfileChangedEventArgs e)
        {
            base.OnProfileChanged(e);

            if (IsClosed)
            {
                return;
            }

            UpdateLayout();
        }

        void UpdateLayout()
        {
            // TextOnly collapses textVisibility and IconsOnly collapses imageVisibility, while any
            // other style leaves both Visible; the checks below override them per button.
            var textVisibility = Layout.ButtonStyle != ButtonStyle.TextOnly ? Visibility.Visible : Visibility.Collapsed;
            var imageVisibility = Layout.ButtonStyle != ButtonStyle.IconsOnly ? Visibility.Visible : Visibility.Collapsed;

            foreach (var (shell, text, image) in ButtonControls.Values)
            {
                text.Visibility = imageVisibility;

                // A button without an icon shows its text unless the empty-text branch below hides
                // it; Hidden rather than Collapsed keeps the image's layout space.
                if (image.Source == null)
                {
                    image.Visibility = Visibility.Hidden;
                    text.Visibility = Visibility.Visible;
                }
                else
                {
                    image.Visibility = text.Text.Length == 0 ? Visibility.Visible : textVisibility;
                }

                // An empty label marks an unused button: its text and tooltip go away, and it is
                // dimmed to 0.1 opacity when its image is also collapsed.
                if (text.Text.Length == 0)
                {
                    text.Visibility = Visibility.Hidden;
                    shell.Opacity = image.Visibility == Visibility.Collapsed ? 0.1 : 1.0;
                    ((ToolTip)shell.ToolTip).Visibility = Visibility.Collapsed;
                }
                else
                {
                    shell.Opacity = 1.0;
                    ((ToolTip)shell.ToolTip).Visibility = Visibility.Visible;
                    // With no icon the label has the space to itself, so it uses size 11 and may
                    // wrap; beside an icon it stays on one line at size 10.
                    if (image.Visibility == Visibility.Collapsed)
                    {
                        text.FontSize = 11;
                        text.TextWrapping = TextWrapping.WrapWithOverflow;
                    }
                    else
                    {
                        text.FontSize = 10;
                        text.TextWrapping = TextWrapping.NoWrap;
                    }
                }
            }
        }

        private void SetInitialPosition()
        {
            // A window at 0,0 is treated as having no stored position and is centered on the
            // cursor. GetCursorPos returns device pixels, which TransformFromDevice converts to
            // WPF units. At 150% scaling, cursor 1500,900 becomes 1000,600, so a 200 by 100 window
            // gets Left 900 and Top 550.
            if (Left == 0 && Top == 0)
            {
                var pos = new Win32.Point();
                Win32.User32.NativeMethods.GetCursorPos(ref pos);

                Point posInDevPixels;
                using (var hwndSource = new System.Windows.Interop.HwndSource(new System.Windows.Interop.HwndSourceParameters()))
                {
                    // Transform from device pixels to virtual pixels
                    var matrix = hwndSource.CompositionTarget.TransformFromDevice;
                    posInDevPixels = matrix.Transform((Point)pos);
                }

                Left = posInDevPixels.X - Width/2;
                Top = posInDevPixels.Y - Height/2;
            }

            //	Make sure we're on screen
            //
            var topLeft = new Point(Left, Top);

            //	Assure we're on the same device as the destination window
            //
            var thisTopLeft = PointToScreen(new Point(0, 0));
            // The screen is chosen from the window's real top-left in device pixels, truncated to
            // integers for the Forms Screen API.
            var locationAsPoint = new System.Drawing.Point((int)thisTopLeft.X, (int)thisTopLeft.Y);

            var screen = Screen.FromPoint(locationAsPoint);
            var workingArea = screen.WorkingArea;

            if (workingArea.IsEmpty)
            {
                screen = Screen.PrimaryScreen;
                workingArea = screen.WorkingArea;
            }

            // A point outside the working area is wrapped back by whole working-area widths and
            // heights. With a working area from 0 to 1920, an X of -100 becomes 1820 and an X of
            // 2000 becomes 80.
            if (!workingArea.Contains(locationAsPoint))
            {
                while (workingArea.Left > locationAsPoint.X)
                {
                    locationAsPoint.X += workingArea.Width;
                }

                while (workingArea.Right < locationAsPoint.X)
                {
                    locationAsPoint.X -= workingArea.Width;
                }

                while (workingArea.Top > locationAsPoint.Y)
                {
                    locationAsPoint.Y += workingArea.Height;
                }

                while (workingArea.Bottom < locationAsPoint.Y)
                {
                    locationAsPoint.Y -= workingArea.Height;
                }
            }

            thisTopLeft.X = locationAsPoint.X;
            thisTopLeft.Y = locationAsPoint.Y;

            // PointFromScreen turns the wrapped device point into an offset from the window's
            // current top-left in WPF units, so adding it shifts topLeft by the same amount the
            // wrapping did.
            topLeft += (Vector)PointFromScreen(thisTopLeft);

            //	Set initial location
            //
            Left = topLeft.X;
            Top = topLeft.Y;

            //	But don't go off-screen
            //
            var workingAreaBottomRight = this.PointFromScreen(new Point(screen.Bounds.Right, screen.Bounds.Bottom));

            // The screen's bottom-right corner, taken relative to the window, is the room left. A
            // 200-wide window whose screen edge lies 150 units to its right is moved 50 units
            // left.
            if (ActualWidth > workingAreaBottomRight.X)
            {
                topLeft.X -= (ActualWidth - workingAreaBottomRight.X);
            }

            if (ActualHeight > workingAreaBottomRight.Y)
            {
                topLeft.Y -= (ActualHeight - workingAreaBottomRight.Y);
            }

            Left = topLeft.X;
            Top = topLeft.Y;
        }
    }
}
