/*
 * Hidden, non-activating host window that creates and drives one on-screen display window per
 * device product id. Once loaded, it lets lower-integrity processes send it WM_CLOSE and the show,
 * hide and toggle messages, and hooks WndProc to handle them. It also rebuilds displays whenever
 * the LCD configuration changes, running the work on its dispatcher and using a counter plus a
 * busy flag to fold bursts of changes into repeated passes. A display-settings change closes and
 * recreates every display, and closing the window closes them all and detaches the event and the
 * profile observer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using BriteZa.Lcd;
using BriteZa.Win32;
using User32 = BriteZa.Win32.User32;

namespace BriteZa.VirtualLCD
{
    public partial class MainWindow : System.Windows.Window, IDisposable
    {
        /// <summary>
        /// Display windows keyed by product id. A null value marks a device whose window was closed
        /// and not recreated; WndProc creates one on demand.
        /// </summary>
        private readonly Dictionary<int, OnScreenDisplay> huds = [];
        /// <summary>
        /// Secondary LCD windows keyed by product id; in CreateVirtualLCD only product id 0xC633
        /// stores one here.
        /// </summary>
        private readonly Dictionary<int, OnScreenDisplay> vlcds = [];

        /// <summary>
        /// Boxed bool so that Interlocked.Exchange can swap it atomically and Dispose's body runs
        /// at most once.
        /// </summary>
        private object disposed = false;
        /// <summary>
        /// Counts configuration notifications; HandleLcdCfgChanged keeps making passes while this
        /// count moves past the value it last recorded.
        /// </summary>
        private int changeCount;
        /// <summary>
        /// Set to 1 while a rebuild pass runs and 0 otherwise; it is set with Interlocked.Exchange
        /// so that only one pass runs at a time.
        /// </summary>
        private int lcdChanging;

        public MainWindow()
        {
            InitializeComponent();

            // SystemEvents is static, so this subscription keeps the window reachable until
            // Dispose removes it.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            // handledEventsToo makes Window_Loaded run even if another handler marks Loaded as
            // handled.
            AddHandler(LoadedEvent, new RoutedEventHandler(Window_Loaded), handledEventsToo: true);
        }

        public static string GetDeviceID(string productId) 
        {
            // Returns the ID of the device whose ProductID text equals productId, or an empty
            // string when nothing matches. CreateVirtualLCD passes lowercase hex, so 0xC62B is
            // looked up as c62b.
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode($"//Devices/Device[ProductID='{productId}']/ID")?.InnerText ?? string.Empty;
        }

        public static bool Is2DMouse(string deviceId)
        {
            // refering by class is not a way how dravano works. could be changed later but for now it's a workaround
            var cls = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{deviceId}']/Class");

            // A missing Class node gives null, which compares unequal, so unknown devices are not
            // treated as 2D mice.
            return cls?.InnerText == "SI_CLASS_2DMOUSE";
        }

        #region IDisposable interface

        ~MainWindow()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Exchange returns the previous value, so only the first call sees false and does the
            // cleanup.
            if (!(bool)Interlocked.Exchange(ref disposed, true))
            {
                SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;

                App.ProfileObserver.Dispose();
                App.ProfileObserver = null;
            }
        }
        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (!e.Cancel)
            {
                var interopHelper = new System.Windows.Interop.WindowInteropHelper(this);

                // Removae Message Handling HwndSourceHook
                // Not sure if this is necessary but at least do it for
                // completeness and due diligence (as it was added on Load).
                //
                // Should do this for any child windows, too?
                if (interopHelper.Handle != IntPtr.Zero)
                {
                    // A new delegate for the same method and instance compares equal to the one
                    // added in Window_Loaded, so RemoveHook finds it.
                    System.Windows.Interop.HwndSource.FromHwnd(interopHelper.Handle).RemoveHook(new System.Windows.Interop.HwndSourceHook(WndProc));
                }

                huds.Clear();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            CloseVirtualLCDs();

            base.OnClosed(e);

            Dispose();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //	We want to enable receiving messages from lower IL.
            var interopHelper = new System.Windows.Interop.WindowInteropHelper(this);
            ChangeFilterStruct changeFilterStruct = new ChangeFilterStruct();

            // ChangeWindowMessageFilterEx lets processes at a lower integrity level deliver these
            // messages to this window. EnsureHandle creates the HWND if it doesn't exist yet, so
            // the later calls can use Handle.
            bool result = User32.NativeMethods.ChangeWindowMessageFilterEx(interopHelper.EnsureHandle(),
                                                                           WM.Close,
                                                                           MessageFilterAction.Allow,
                                                                           changeFilterStruct);

            if (!result)
            {
                Marshal.GetLastWin32Error();
            }

            User32.NativeMethods.ChangeWindowMessageFilterEx(interopHelper.Handle,
                                                             App.WindowsMessage.ShowWindow,
                                                             MessageFilterAction.Allow,
                                                             changeFilterStruct);
            User32.NativeMethods.ChangeWindowMessageFilterEx(interopHelper.Handle,
                                                             App.WindowsMessage.HideWindow,
                                                             MessageFilterAction.Allow,
                                                             changeFilterStruct);
            User32.NativeMethods.ChangeWindowMessageFilterEx(interopHelper.Handle,
                                                             App.WindowsMessage.ToggleWindow,
                                                             MessageFilterAction.Allow,
                                                             changeFilterStruct);


            // WS_EX_NOACTIVATE keeps the host from becoming the foreground window; it is then
            // hidden and serves only as a message target.
            WindowExStyles exStyle = (WindowExStyles)User32.NativeMethods.GetWindowLong(interopHelper.Handle, GWL.ExStyle);
            User32.NativeMethods.SetWindowLong(interopHelper.Handle, GWL.ExStyle, (int)exStyle | (int)WindowExStyles.WS_EX_NOACTIVATE);
            Hide();


            //	Add 'custom' message handling
            System.Windows.Interop.HwndSource.FromHwnd(interopHelper.Handle).AddHook(new System.Windows.Interop.HwndSourceHook(WndProc));


            // After subscribing, the handler is called once with the current data so that devices
            // configured before load also get windows.
            App.LcdcfgObserver.LcdCfgChanged += LcdcfgObserver_LcdCfgChanged;
            LcdcfgObserver_LcdCfgChanged(App.LcdcfgObserver, new LcdCfgChangedEventArgs(App.LcdcfgObserver.LcdCfgData));
        }

        // This function is invoked from the ProfileObserverBehind.  Should try to do all the real work in IProfileObserver.
        private void LcdcfgObserver_LcdCfgChanged(object sender, LcdCfgChangedEventArgs e)
        {
            if (e?.LcdCfgData == null)
            {
                return;
            }

            // The change is counted even while a pass is running, so that pass sees the higher
            // count and loops again instead of a second pass starting.
            Interlocked.Increment(ref changeCount);

            // Bail (for now) if we're already making this call
            if (lcdChanging != 0) 
            {
                // As once sent an LcdCfgData can't be changed.
                return;
            }

            try
            {
                // BeginInvoke the real work instead of continuing on ProfileObserverBehind thread.
                Dispatcher.InvokeAsync(HandleLcdCfgChanged);
            }
            catch (Exception)
            {

            }

        }

        private void HandleLcdCfgChanged()
        {
            // We should only need to do this once
            // because the LcdCfgData is ADDITIVE when clients provide more Lcds.
            // In theory there could be a Configuration provided with fewer Lcds -
            // in which case case we can't support it yet via the VirtualLCD OSD anyway!
            // So if we are still making this call when returning we do it all over again.

            int prevCount = changeCount - 1;

            // Starting one below the count forces at least one pass. Each pass records the count
            // first, so a change arriving mid-pass leaves prevCount below changeCount and triggers
            // another pass. For example, entering at count 3 runs a pass at 3, and a notification
            // raising the count to 4 meanwhile causes a second pass.
            while (prevCount < changeCount)
            {
                // Bail (for now) if we're already making this call
                if (Interlocked.Exchange(ref lcdChanging, 1) != 0)
                {
                    // As once sent an LcdCfgData can't be changed.
                    return;
                }

                try
                {
                    prevCount = changeCount;
                    
                    foreach (var lcdConfig in App.LcdcfgObserver.LcdCfgData)
                    {
                        // Only ids with no entry at all are created. An entry holding null is left
                        // for WndProc to recreate, and a configuration with fewer ids removes
                        // nothing.
                        if (!huds.ContainsKey(lcdConfig.Key))
                        {
                            CreateVirtualLCD(lcdConfig.Key);
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Try to ensure that we will always get back into processing
                    // if another change has occurred in the meantime.
                    
                    lcdChanging = 0;
                }
            }
        }

        private OnScreenDisplay CreateVirtualLCD(int pid)
        {
            // Any existing window for the id is closed and its slot set to null before
            // replacement, so no old window stays open beside the new one; the same applies to the
            // secondary LCD window below.
            if (huds.TryGetValue(pid, out OnScreenDisplay oldOsd))
            {
                huds[pid] = null;

                if (oldOsd != null)
                {
                    oldOsd.Close();
                    oldOsd = null;
                }
            }

            if (vlcds.TryGetValue(pid, out OnScreenDisplay oldVlcd))
            {
                vlcds[pid] = null;

                if (oldVlcd != null)
                {
                    oldVlcd.Close();
                }
            }

            var deviceId =  MainWindow.GetDeviceID(pid.ToString("x"));
            // The 2D mouse class is checked before the product id switch, so it takes precedence
            // over every case there.
            if (MainWindow.Is2DMouse(deviceId))
            {
                var hud = new MouseBar 
                { 
                    Pid = pid,
                    DeviceID = deviceId
                };

                huds[pid]  = hud;
                hud.Load();
                return hud;
            }
            else
            {
                switch (pid)
                {
                    case 0xC62B:
                    case 0xC631:
                    case 0xC632:
                    case 0xC638:
                        var pro = new SMPOSD(pid);
                        huds[pid] = pro;
                        pro.Load();
                        return pro;

                    // This id gets two windows: an LCD window in vlcds and an overlay in huds. The
                    // overlay is returned and is the one that is shown and hidden.
                    case 0xC633:    // Space mouse Enterprise
                        var enterprise = new SMELCD();
                        vlcds[pid] = enterprise;
                        enterprise.Load();
                        
                        var enterpriseOverlay = new SMEOSD();
                        huds[pid] = enterpriseOverlay;
                        enterpriseOverlay.Load();
                        return enterpriseOverlay;

                    case 0xC664:    // Keyboard Pro
                    case 0xC668:
                        var keyboardBar = new KeyboardBar
                        {
                            Pid = pid,
                            DeviceID = deviceId
                        };

                        huds[pid] = keyboardBar;
                        keyboardBar.Load();
                        return keyboardBar;

                    case 0xC665:    // Numpad
                        var numpapBar = new NumpadBar
                        {
                            Pid = pid,
                            DeviceID = deviceId
                        };

                        huds[pid] = numpapBar;
                        numpapBar.Load();
                        return numpapBar;

                    case 0xC629:    // SpacePilot Pro
                        var osd = new SPProOSD();
                        huds[pid] = osd;
                        osd.Load();
                        return osd;

                    // Unknown ids get no window and no huds entry, so every later message or
                    // configuration pass tries again and gets null.
                    default:
                        return null;
                }
            }
            
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg != App.WindowsMessage.ShowWindow &&
                msg != App.WindowsMessage.HideWindow &&
                msg != App.WindowsMessage.ToggleWindow)
            {
                return IntPtr.Zero;
            }

            var pid = wParam.ToInt32();

            huds.TryGetValue(pid, out OnScreenDisplay osd);

            // A missing key and a null slot both lead to creating the window now.
            if (osd == null)
            {
                osd = CreateVirtualLCD(pid);
            }

            if (osd == null)
            {
                return IntPtr.Zero;
            }

            if (msg == App.WindowsMessage.ShowWindow)
            {
                //	Show LCD
                osd.Show();
            }
            else if (msg == App.WindowsMessage.HideWindow)
            {
                //	Hide LCD
                if (!osd.AlwaysShow)
                {
                    osd.Hide();
                }
            }
            else if (msg == App.WindowsMessage.ToggleWindow)
            {
                //	Toggle LCD
                if (osd.IsVisible && !osd.Hiding)
                {
                    if (!osd.AlwaysShow)
                    {
                        osd.Hide();
                    }
                }
                else
                {
                    osd.Show();
                }
            }

            return IntPtr.Zero;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            this.InvokeIfRequired(window =>
            {
                // The ids are copied before closing so that the same devices can be recreated for
                // the new display layout; a failure for one id is swallowed so the rest are still
                // created.
                var hudKeys = window.huds.Keys.ToList();

                window.CloseVirtualLCDs();

                foreach (var key in hudKeys)
                {
                    try
                    {
                        window.CreateVirtualLCD(key);
                    }
                    catch
                    {
                    }
                }
            });
        }

        private void CloseVirtualLCDs()
        {
            App.AppbarManager?.Clear();
            huds.CloseAll();
            vlcds.CloseAll();
        }
    }
}
