/*
 * Docks an on-screen display window as a Windows shell appbar, snaps it to rows beside the
 * taskbar, and remembers where it sits relative to the working area. OnLoaded registers the window
 * with SHAppBarMessage and hooks WndProc, and OnClosed removes that registration.
 * OnSourceInitialized places the window at a saved point or, when GetInitialPosition returns (0,
 * -1), next to the taskbar. The workSpaceOffset field is refreshed by UpdateWorkSpaceOffset after
 * placement, moves and drops, and placement and WndProc reuse it to pin the window to that edge
 * when the working area shifts. Show does nothing until a profile change has set a nonzero
 * DeviceContext.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using BriteZa.Lcd;
using BriteZa.Win32;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Shell32 = BriteZa.Win32.Shell32;
using User32 = BriteZa.Win32.User32;

namespace BriteZa
{
    namespace VirtualLCD
    {
        /// <summary>
        /// Subclasses supply the icon element and the saved position; a GetInitialPosition result
        /// of (0, -1) selects the taskbar-relative default placement in OnSourceInitialized.
        /// </summary>
        public abstract class Appbar : OnScreenDisplay, IAppbar
        {
            public abstract System.Windows.Controls.Image AppBarIcon { get; set; }

            protected abstract Point GetInitialPosition();
            protected abstract void SavePosition();

            /// <summary>
            /// Edge None means the bar lies inside the working area; otherwise Offset is the signed
            /// device-pixel distance past that working-area edge, e.g. top 1050 with a working
            /// bottom of 1040 gives Bottom, 10.
            /// </summary>
            private WorkSpaceOffset workSpaceOffset = new WorkSpaceOffset() { Edge = ABEdge.None, Offset = 0 };


            /// <summary>
            /// Snapping helper bound to this window; OnLoaded replaces its Distance height with the
            /// window height so each snap row is one bar tall.
            /// </summary>
            private readonly AppbarSnapping snapping;
            /// <summary>
            /// Shell registration record, filled in OnLoaded and passed by ref to SHAppBarMessage;
            /// StateChanged updates its Edge and Rect, a drag clears Edge, and WndProc reads both.
            /// </summary>
            private AppBarData appBarData;

            protected Appbar()
            {
                // Rows start 24 units apart and Count is 5; the row height is replaced once the
                // real window height is known in OnLoaded.
                this.snapping = new AppbarSnapping()
                {
                    Distance = new Size(0, 24),
                    Count = 5,
                    Window = this,
                };
                this.snapping.Load();

            }

            #region Properties
            public new int Pid
            {
                get
                {
                    return base.Pid;
                }
                set
                {
                    base.Pid = value;
                }
            }
            public string DeviceID { get; set; }

            /// <summary>
            /// Set from the profile data's HashCode on a profile change and reset to 0 when the
            /// profile has no data; 0 keeps Show from doing anything, and the value is passed to
            /// MWMPlug on a click.
            /// </summary>
            public int DeviceContext { get; private set; }
            #endregion

            #region Methods
            public override void Show()
            {
                // No profile data has arrived yet, so the window stays hidden.
                if (this.DeviceContext == 0)
                {
                    return;
                }

                // The null-conditional lets Show run before the manager exists; layout is
                // requested before the window is shown.
                App.AppbarManager?.LayoutAppbar(this);

                base.Show();
            }

            /// <summary>
            /// Copies only Edge and Rect, keeping the Handle, Size and CallbackMessage that
            /// OnLoaded set.
            /// </summary>
            void IAppbar.StateChanged(object sender, AppBarData state)
            {
                this.appBarData.Edge = state.Edge;
                this.appBarData.Rect = state.Rect;
            }
            #endregion

            #region Event Handlers
            protected override void OnClosed(EventArgs e)
            {
                // Unregisters with the same record that was passed with ABMsg.New in OnLoaded,
                // before hiding the window.
                Shell32.NativeMethods.SHAppBarMessage(ABMsg.Remove, ref this.appBarData);
                this.Hide();

                base.OnClosed(e);
                // Unlike Show, this call has no null check, so App.AppbarManager must exist when
                // the window closes.
                App.AppbarManager.Remove(this);
            }

            protected override void OnFadeOutCompleted(EventArgs e)
            {
                base.OnFadeOutCompleted(e);
                // A finished fade-out also drops the bar from the manager, as closing does.
                App.AppbarManager.Remove(this);
            }

            protected override void OnFadeInStarted(EventArgs e)
            {
                base.OnFadeInStarted(e);

                // The snap runs on the current top-left before the layout request, so the layout
                // starts from the snapped position.
                this.snapping.SnapToEdge(new Point(this.Left, this.Top));
                App.AppbarManager.LayoutAppbar(this);
            }

            protected override void OnLayoutChanged(LayoutChangedEventArgs e)
            {
                // Layout may still be null before any profile arrives, and UpdateLayout
                // dereferences it, so it is skipped then.
                if (this.Layout != null)
                {
                    this.UpdateLayout();
                }
            }

            protected override void OnLoaded(RoutedEventArgs e)
            {
                base.OnLoaded(e);

                // Only the row height follows the window height, while the width is kept, so each
                // row AppbarSnapping computes is exactly one bar tall.
                this.snapping.Distance = new Size(this.snapping.Distance.Width, this.Height);
                this.DesiredIconSize = new Size(this.AppBarIcon.Width, this.AppBarIcon.Height);
                // Takes the image of the first button whose image is not null; with no such
                // button, DesiredImageSize is left as it was.
                var image = this.ButtonControls.Values.Select(x => x.Item3).FirstOrDefault(x => x != null);
                if (image != null)
                {
                    this.DesiredImageSize = new Size(image.MaxWidth, image.MaxHeight);
                }

                WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
                // EnsureHandle creates the native window if needed so the hook can be attached
                // now; WndProc then sees each message first.
                System.Windows.Interop.HwndSource.FromHwnd(helper.EnsureHandle()).AddHook(new System.Windows.Interop.HwndSourceHook(WndProc));

                // The registered callback message and this window's handle identify the bar to the
                // shell; Edge starts as None until StateChanged reports one.
                this.appBarData = new AppBarData
                {
                    CallbackMessage = User32.NativeMethods.RegisterWindowMessage("AppbarMessage"),
                    Edge = ABEdge.None,
                    Handle = helper.Handle,
                    Size = Marshal.SizeOf(this.appBarData)
                };

                // The event covers only later changes to the user settings, so AlwaysShow is also
                // read once immediately.
                XMLDocs.UserGlobalChanged += this.XMLDocs_UserGlobalChanged;
                this.ReadAlwaysShow();

                // Registration is the last step, after the record is fully filled.
                Shell32.NativeMethods.SHAppBarMessage(ABMsg.New, ref this.appBarData);
            }

            protected override void OnLocationChanged(EventArgs e)
            {
                base.OnLocationChanged(e);

                // Location changes during a drag are not stored; the final position is recorded
                // once, on mouse-up.
                if (!this.IsDragging)
                {
                    this.UpdateWorkSpaceOffset();
                    this.SavePosition();
                }
            }

            protected override void OnPreviewMouseMove(MouseEventArgs e)
            {
                base.OnPreviewMouseMove(e);

                if (this.IsDragging)
                {
                    // Clearing Edge drops the registered edge, so after the drop WndProc stops
                    // locking the position to the old appbar rectangle until StateChanged reports
                    // a new one.
                    this.appBarData.Edge = ABEdge.None;
                }
            }

            protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                // IsDragging is captured before the base handler runs, because that handler may
                // end the drag and reset it.
                bool isDragging = this.IsDragging;

                base.OnMouseLeftButtonUp(e);

                if (isDragging)
                {
                    // After a drop the bar is pulled fully onto its screen and laid out, and only
                    // then are its offset and position saved, so the saved point matches the final
                    // placement.
                    this.MoveIntoView();
                    App.AppbarManager?.LayoutAppbar(this);

                    this.UpdateWorkSpaceOffset();
                    this.SavePosition();
                }
                else if (e.ClickCount == 1)
                {
                    // A single click without a drag passes the product id in lowercase hex (Pid
                    // 6699 becomes 1a2b), then invokes the same action again with false.
                    MWMPlug.InvokeAction(this.DeviceContext, "Driver_ShowDriverGUI_Buttons_Dev", $"-form Buttons ProductID={this.Pid:x}", true);
                    MWMPlug.InvokeAction(this.DeviceContext, "Driver_ShowDriverGUI_Buttons_Dev", false);
                }
            }

            protected override void OnProfileChanged(ProfileChangedEventArgs e)
            {
                base.OnProfileChanged(e);

                // Profile changes that arrive after the window has closed are ignored.
                if (this.IsClosed)
                {
                    return;
                }

                // With no profile data, the context is zeroed so that Show refuses to display, and
                // the bar is hidden.
                if (e?.Data == null)
                {
                    this.DeviceContext = 0;
                    this.Hide();
                    return;
                }

                // The data's HashCode becomes the context id that is handed to MWMPlug.
                this.DeviceContext = e.Data.HashCode;
                this.SetAppBarIcon(e.Data);

                this.UpdateLayout();
                // The bar is shown automatically only when AlwaysShow is set; otherwise a hidden
                // bar stays hidden.
                if (!this.IsVisible && this.AlwaysShow)
                {
                    this.Show();
                }
            }

            protected override void OnSourceInitialized(EventArgs e)
            {
                base.OnSourceInitialized(e);

                Point position = this.GetInitialPosition();
                // (0, -1) marks that no position was saved, so the default spot is derived from
                // the taskbar.
                if (position == new Point(0, -1))
                {
                    System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                    System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

                    // determine what edge the taskbar is at
                    AppBarData abd = new AppBarData
                    {
                        Size = Marshal.SizeOf(typeof(AppBarData)),
                        Handle = User32.NativeMethods.FindWindow("Shell_TrayWnd", null),
                        Edge = ABEdge.None
                    };

                    // The default strip lies below the primary working area; e.g. screen bounds
                    // 1080 tall with a working bottom of 1040 give a 40-pixel strip starting at y
                    // 1040.
                    System.Drawing.Rectangle rect = System.Drawing.Rectangle.FromLTRB(bounds.Left, workingArea.Bottom, bounds.Right, bounds.Bottom);
                    double widthOffset = 300;

                    // If the taskbar query succeeds, a top or bottom taskbar supplies its own
                    // rectangle; for a right taskbar the gap becomes 200, and for any other edge
                    // it becomes 100, with the strip unchanged.
                    if (Shell32.NativeMethods.SHAppBarMessage(ABMsg.GetTaskbarPosition, ref abd) != IntPtr.Zero)
                    {
                        if (abd.Edge == ABEdge.Bottom || abd.Edge == ABEdge.Top)
                        {
                            rect = (System.Drawing.Rectangle)abd.Rect;
                        }
                        else if (abd.Edge == ABEdge.Right)
                        {
                            widthOffset = 200;
                        }
                        else
                        {
                            widthOffset = 100;
                        }
                    }

                    // Device pixels are converted to units at the desktop DPI; e.g. at 144 DPI a
                    // 40-pixel strip becomes about 26.7 units.
                    Point workingLocation = this.TransformFromDevice(rect.Location);
                    Size workingSize = (Size)this.TransformFromDevice(new System.Drawing.Point(rect.Size));

                    // Centres the bar in the strip, e.g. a strip at 1040 that is 40 tall and a
                    // 30-unit bar give top 1045; a bar taller than the strip is bottom-aligned
                    // instead and reaches above the strip.
                    double top = workingLocation.Y + ((workingSize.Height - this.Height) / 2);
                    if (this.Height > workingSize.Height)
                    {
                        top = workingLocation.Y + workingSize.Height - this.Height;
                    }
                    this.Top = top;
                    // The bar's right edge ends widthOffset units left of the strip's right edge.
                    this.Left = workingLocation.X + workingSize.Width - this.Width - widthOffset;
                }
                else
                {
                    // The saved point is in units, so it is converted to device pixels before it
                    // is compared with screen bounds.
                    var devicePoint = this.TransformToDevice(position);
                    var screen = System.Windows.Forms.Screen.FromPoint(devicePoint);
                    var rect = screen.Bounds;
                    // A point that is on no screen is moved onto the nearest screen: it is first
                    // re-pinned to the remembered working-area edge and then clamped into that
                    // screen's bounds.
                    if (!rect.Contains(devicePoint))
                    {
                        switch (this.workSpaceOffset.Edge)
                        {
                            case ABEdge.Bottom:
                                devicePoint.Y = screen.WorkingArea.Bottom + this.workSpaceOffset.Offset;
                                break;
                            case ABEdge.Top:
                                devicePoint.Y = screen.WorkingArea.Top + this.workSpaceOffset.Offset;
                                break;
                            case ABEdge.Right:
                                devicePoint.X = screen.WorkingArea.Right + this.workSpaceOffset.Offset;
                                break;
                            case ABEdge.Left:
                                devicePoint.X = screen.WorkingArea.Left + this.workSpaceOffset.Offset;
                                break;
                        }
                        var deviceSize = this.TransformToDevice(new Point(this.Width, this.Height));
                        // Clamping past the right or bottom edge subtracts the bar's device size
                        // so the whole bar stays inside; e.g. bounds ending at 1920 and a
                        // 300-pixel bar give x 1620.
                        if (devicePoint.X < rect.X)
                        {
                            devicePoint.X = rect.X;
                        }
                        else if (devicePoint.X > rect.X + rect.Width)
                        {
                            devicePoint.X = rect.Right - deviceSize.X;
                        }

                        if (devicePoint.Y < rect.Y)
                        {
                            devicePoint.Y = rect.Y;
                        }
                        else if (devicePoint.Y > rect.Y + rect.Height)
                        {
                            devicePoint.Y = rect.Bottom - deviceSize.Y;
                        }
                        position = this.TransformFromDevice(devicePoint);
                    }
                    this.Top = position.Y;
                    this.Left = position.X;
                }
                // Records the edge offset from wherever the bar ended up, so that later pinning in
                // WndProc uses it.
                this.UpdateWorkSpaceOffset();
            }

            /// <summary>
            /// Hook that takes over background erasing and rewrites pending window moves, so the
            /// bar keeps its offset from the working area and, once an edge is registered, the
            /// shell's appbar rectangle.
            /// </summary>
            protected nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
            {
                if (msg == (int)WM.EraseBackground)
                {
                    // Returning 1 as handled reports the background as already erased, so the
                    // default erase is not painted.
                    handled = true;
                    return new IntPtr(1);
                }
                else if (msg == (int)WM.WindowPosChanging)
                {
                    if (this.IsDragging)
                    {
                        // During a drag, the move is left as requested.
                        return IntPtr.Zero;
                    }

                    var pos = Marshal.PtrToStructure<WindowPos>(lParam);
                    if ((pos.Flags & SWP.NoMove) != 0)
                    {
                        // Changes to size or z-order alone are left untouched.
                        return IntPtr.Zero;
                    }

                    var screen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point(pos.X, pos.Y));
                    // A screen whose working area equals its bounds has no reserved strip to pin
                    // to.
                    if (screen.Bounds == screen.WorkingArea)
                    {
                        return IntPtr.Zero;
                    }

                    // Re-pins the requested point to the recorded edge; e.g. Bottom with Offset 10
                    // and a working area ending at 1040 forces y 1050, so the bar follows the
                    // working area when it changes.
                    switch (this.workSpaceOffset.Edge)
                    {
                        case ABEdge.Bottom:
                            pos.Y = screen.WorkingArea.Bottom + this.workSpaceOffset.Offset;
                            break;
                        case ABEdge.Top:
                            pos.Y = screen.WorkingArea.Top + this.workSpaceOffset.Offset;
                            break;
                        case ABEdge.Right:
                            pos.X = screen.WorkingArea.Right + this.workSpaceOffset.Offset;
                            break;
                        case ABEdge.Left:
                            pos.X = screen.WorkingArea.Left + this.workSpaceOffset.Offset;
                            break;
                    }

                    // With a registered edge, a move that leaves both the rectangle's top and its
                    // left is cancelled through NoMove; otherwise the coordinate across the
                    // docking edge is locked to the rectangle.
                    if (this.appBarData.Edge != ABEdge.None)
                    {
                        if (pos.Y != this.appBarData.Rect.Top && pos.X != this.appBarData.Rect.Left)
                        {
                            pos.Flags |= SWP.NoMove;
                        }
                        else if (this.appBarData.Edge == ABEdge.Top || this.appBarData.Edge == ABEdge.Bottom)
                        {
                            pos.Y = this.appBarData.Rect.Top;
                        }
                        else
                        {
                            pos.X = this.appBarData.Rect.Left;
                        }
                    }


                    // Writes the edited structure back into the message so the changed position or
                    // flags apply.
                    Marshal.StructureToPtr(pos, lParam, false);
                }

                return IntPtr.Zero;
            }

            protected virtual void UpdateLayout()
            {
                // TextOnly hides the icons only on buttons that have text; buttons without text
                // keep their icon regardless of style.
                var visibility = this.Layout.ButtonStyle == ButtonStyle.TextOnly ? Visibility.Collapsed : Visibility.Visible;
                foreach (var control in this.ButtonControls.Values)
                {
                    var border = control.Item1;
                    var text = control.Item2;
                    var icon = control.Item3;
                    if (icon.Source == null)
                    {
                        icon.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        icon.Visibility = text.Text == string.Empty ? Visibility.Visible : visibility;
                    }

                    // A button without text hides its text and tooltip, and it drops to 0.1
                    // opacity when it has no icon either, so an empty slot stays faintly visible.
                    if (text.Text == string.Empty)
                    {
                        text.Visibility = Visibility.Collapsed;
                        border.Opacity = icon.Visibility == Visibility.Collapsed ? 0.1 : 1.0;

                        var toolTip = border.ToolTip as System.Windows.Controls.ToolTip;
                        toolTip.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        border.Opacity = 1;
                        var toolTip = border.ToolTip as System.Windows.Controls.ToolTip;
                        toolTip.Visibility = Visibility.Visible;
                        // With text present, the text shows only when the icon is collapsed, so a
                        // button shows its icon or its text, never both.
                        text.Visibility = icon.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }

            /// <summary>
            /// Builds an XPath for the device's AlwaysOn setting; if the base config names a parent
            /// ID, the union also matches the parent's AlwaysOn, but only when the device has none,
            /// so the device's own value wins.
            /// </summary>
            private static string MakeAlwaysShowQuery(string device)
            {
                string query;
                string inheritsFrom = XMLDocs.BaseCfg.SelectSingleNode($"/BaseCfg/Devices/Device[ID='{device}']/InheritsFromID")?.InnerText;
                if (string.IsNullOrEmpty(inheritsFrom))
                {
                    query = $"/*/Devices/Device[ID='{device}']/Settings/OnScreenDisplay/AlwaysOn";
                }
                else
                {
                    query = $"/*/Devices/Device[ID='{device}']/Settings/OnScreenDisplay/AlwaysOn | /*/Devices/Device[ID='{inheritsFrom}']/Settings/OnScreenDisplay/AlwaysOn[not(/*/Devices/Device[ID='{device}']/Settings/OnScreenDisplay/AlwaysOn)]";
                }
                return query;
            }

            private void ReadAlwaysShow()
            {
                var node = XMLDocs.SelectSingleGlobalNode(
                    MakeAlwaysShowQuery(this.DeviceID));
                // A missing setting means always show; a present value must read true or false, or
                // bool.Parse throws.
                this.AlwaysShow = node == null || bool.Parse(node.InnerText);
            }

            private void SetAppBarIcon(ProfileData data)
            {
                // The icon size is converted to device pixels with the icon's own display
                // transform, e.g. 16x16 at 150 percent scaling requests 24x24.
                var transform = PresentationSource.FromVisual(this.AppBarIcon).CompositionTarget.TransformToDevice;
                var size = (Size)transform.Transform(new Vector(this.AppBarIcon.Width, this.AppBarIcon.Height));

                this.AppBarIcon.Source = data.GetAppImage(size);
            }

            private void XMLDocs_UserGlobalChanged(object sender, EventArgs e)
            {
                this.ReadAlwaysShow();
            }

            /// <summary>
            /// Measures the bar in device pixels, records which working-area edge it lies beyond
            /// and by how much, and stores a window placement with the bar moved just inside the
            /// working area.
            /// </summary>
            private void UpdateWorkSpaceOffset()
            {
                WindowInteropHelper helper = new WindowInteropHelper(this);
                Matrix m = HwndSource.FromHwnd(helper.Handle).CompositionTarget.TransformToDevice;
                var p = new Point(Left, Top);
                p = m.Transform(p);
                var p2 = new Point(Left + this.Width, Top + this.Height);
                p2 = m.Transform(p2);
                var size = new System.Drawing.Size((int)(p2.X - p.X), (int)(p2.Y - p.Y));
                var position = new System.Drawing.Point((int)p.X, (int)p.Y);
                var screen = System.Windows.Forms.Screen.FromPoint(position);
                // A top-left outside the screen's bounds leaves the stored offset unchanged.
                if (!screen.Bounds.Contains(position))
                {
                    return;
                }

                // Inside the working area only Edge is cleared; the old Offset stays but is
                // ignored while Edge is None.
                if (screen.WorkingArea.Contains(position))
                {
                    this.workSpaceOffset.Edge = ABEdge.None;
                }
                else if (position.Y > screen.WorkingArea.Bottom)
                {
                    // The checks run bottom, top, left, right, so a corner position records only
                    // the first match; e.g. top 1050 over a working bottom of 1040 stores Bottom,
                    // 10 and puts the placement point the bar height above 1040.
                    this.workSpaceOffset = new WorkSpaceOffset() { Edge = ABEdge.Bottom, Offset = position.Y - screen.WorkingArea.Bottom };
                    position.Y = screen.WorkingArea.Bottom - size.Height;
                }
                else if (position.Y < screen.WorkingArea.Top)
                {
                    this.workSpaceOffset = new WorkSpaceOffset() { Edge = ABEdge.Top, Offset = position.Y - screen.WorkingArea.Top };
                    position.Y = screen.WorkingArea.Top;
                }
                else if (position.X < screen.WorkingArea.Left)
                {
                    this.workSpaceOffset = new WorkSpaceOffset() { Edge = ABEdge.Left, Offset = position.X - screen.WorkingArea.Left };
                    position.X = screen.WorkingArea.Left;
                }
                else if (position.X > screen.WorkingArea.Right)
                {
                    this.workSpaceOffset = new WorkSpaceOffset() { Edge = ABEdge.Right, Offset = position.X - screen.WorkingArea.Right };
                    position.X = screen.WorkingArea.Right - size.Width;
                }

                var point = new BriteZa.Win32.Point(position.X, position.Y);

                // The inside point is used for the minimised and maximised positions and the
                // normal rectangle; SetMinPosition makes the minimised point take effect.
                var windowPlacement = new WindowPlacement()
                {
                    Flags = WPF.SetMinPosition,
                    MinPosition = point,
                    MaxPosition = point,
                    NormalPosition = new BriteZa.Win32.Rect(point.X, point.Y, point.X + size.Width, point.Y + size.Height),
                };
                User32.NativeMethods.SetWindowPlacement(helper.Handle, windowPlacement);
            }

            /// <summary>
            /// After a drag, moves the bar back inside the bounds of the screen it was dropped on,
            /// so no part of it is left off-screen.
            /// </summary>
            private void MoveIntoView()
            {
                // Bounds are converted to units so they compare with Left and Top; applying Max
                // after Min keeps the left and top edges on screen even when the bar is larger
                // than the screen.
                var bounds = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).Bounds;
                Point topLeft = this.TransformFromDevice(bounds.Location);
                Point bottomRight = this.TransformFromDevice(new System.Drawing.Point(bounds.Right, bounds.Bottom));
                this.Left = Math.Max(topLeft.X, Math.Min(this.Left, bottomRight.X - this.Width));
                this.Top = Math.Max(topLeft.Y, Math.Min(this.Top, bottomRight.Y - this.Height));
            }

            /// <summary>
            /// Uses the desktop DPI and truncates toward zero, e.g. 10.6 units at 120 DPI gives 13
            /// pixels.
            /// </summary>
            private System.Drawing.Point TransformToDevice(Point units)
            {
                using (var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    System.Drawing.Point pixels = System.Drawing.Point.Empty;
                    pixels.X = (int)(units.X * graphics.DpiX / 96);
                    pixels.Y = (int)(units.Y * graphics.DpiY / 96);
                    return pixels;
                }
            }
            /// <summary>
            /// Reverses TransformToDevice without rounding, e.g. 13 pixels at 120 DPI gives 10.4
            /// units, so a round trip can drift slightly.
            /// </summary>
            private Point TransformFromDevice(System.Drawing.Point pixels)
            {
                using (var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    return new Point(96 * pixels.X / graphics.DpiX, 96 * pixels.Y / graphics.DpiY);
                }
            }

            private struct WorkSpaceOffset
            {
                public ABEdge Edge;
                public int Offset;
            }
            #endregion
        }
    }
}
