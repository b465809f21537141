/*
 * Tracks one device. StartTracking registers the window for raw mouse input when the device is a
 * mouse type, then starts a background thread that runs overlapped reads on the device's HID path.
 * Each report becomes either an OnDataReceived level or a single OnDeviceConnected notification.
 * StopTracking signals a manual-reset close event that the thread waits on alongside each read,
 * then joins the thread, which releases its own native resources. Raw mouse input takes a separate
 * route: the window's message loop calls the static GetWmInputMessage to decode a WM_INPUT into
 * shared static state, then calls DispatchWmInputMessage on each context.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Linq;


namespace _dorbeTo
{
    public class DeviceContext
    {
        private Thread _thread;
        /// <summary>
        /// Once the thread runs, it owns this handle: ThreadProc closes it on every exit path and
        /// resets the field to zero, which is what StopTracking checks before signalling.
        /// </summary>
        private IntPtr _closeEvent;
        private readonly DeviceInfo _device;
        /// <summary>
        /// OnDeviceConnected fires at most once per tracking session, even when connection reports
        /// keep arriving.
        /// </summary>
        private bool _isConnected;

        public event System.Action<DevicePathEx> OnDeviceConnected;
        /// <summary>
        /// The int is the largest absolute axis value from HID reports with id 1, or 3 or 6 from
        /// raw mouse input.
        /// </summary>
        public event System.Action<int> OnDataReceived;

        public bool ExistingPairing { get; private set; }

        public DeviceType Type { get { return _device.Type; } }
        public bool IsMouse { get { return _device.IsMouse; } }

        public DeviceContext(DeviceInfo device)
        {
            _device = device;
        }

        public void StartTracking(IntPtr hWnd)
        {
            // Cleared so that a restarted session can report the connection again.
            _isConnected = false;
            // Only mouse-type devices register for raw input; their WM_INPUT messages reach hWnd
            // and are routed through GetWmInputMessage and DispatchWmInputMessage.
            if (_device.IsMouse)
            {
                OpenRawInput(hWnd);
            }
            // The event is manual-reset and starts unsignaled, so once StopTracking sets it, it
            // stays set until the thread's next wait sees it.
            _closeEvent = NativeMethods.CreateEvent(IntPtr.Zero, true, false, "");
            _thread = new Thread(ThreadProc);
            // As a background thread it does not keep the process alive if StopTracking is never
            // called.
            _thread.IsBackground = true;
            _thread.Start();
        }

        public void StopTracking()
        {
            // _closeEvent is created before the thread starts, so a stop at any point signals it.
            if (_closeEvent != IntPtr.Zero)
            {
                if (!NativeMethods.SetEvent(_closeEvent))
                {
                    Log.WriteLine(string.Format("Failed to SetEvent, error {0}", Marshal.GetLastWin32Error()));
                }
            }
            if (_thread != null)
            {
                // Join blocks until ThreadProc has closed the HID handle and freed its buffers, so
                // the context can then be started again.
                _thread.Join();
                _thread = null;
            }
        }

        private void ThreadProc()
        {
            Log.WriteLine(string.Format("Started thread for {0}, path: {1}", _device.DevicePath, _device.DevicePath.Path));

            // If the open fails, the thread closes the close event itself and exits without
            // reading.
            var fh = EuclidControl.HidClientOpen(_device.DevicePath.Path);
            if (fh == EuclidControl.InvalidHandleValue)
            {
                Log.WriteLine("Failed to open HID client");
                NativeMethods.CloseHandle(_closeEvent);
                _closeEvent = IntPtr.Zero;
                return;
            }

            var overlapped = new NativeOverlapped();
            overlapped.EventHandle = NativeMethods.CreateEvent(IntPtr.Zero, true, false, "");
            // This is an unmanaged two-handle array for WaitForMultipleObjects: index 0 is read
            // completion and index 1 is the close event. The switch below depends on this order,
            // and when both are set the lower index, the read, is returned.
            var eventHandles = Marshal.AllocHGlobal(IntPtr.Size * 2);
            Marshal.WriteIntPtr(eventHandles, 0, overlapped.EventHandle);
            Marshal.WriteIntPtr(eventHandles, IntPtr.Size, _closeEvent);

            // Reports land in a fixed 32-byte unmanaged buffer, which stays put while the
            // overlapped read is pending.
            var bufferLen = (uint)32;
            var data = Marshal.AllocHGlobal((int)bufferLen);
            var exitThread = false;
            while (!exitThread)
            {
                var outLen = (uint)0;
                // A read that completes at once still goes through the wait, because its event is
                // already set. Only a failure other than ERROR_IO_PENDING ends the loop.
                if (NativeMethods.ReadFile(fh, data, bufferLen, out outLen, ref overlapped) ||
                    (Marshal.GetLastWin32Error() == (int)NativeMethods.Win32ErrorCode.ERROR_IO_PENDING))
                {
                    // uint.MaxValue is INFINITE, so this waits until the read completes or
                    // StopTracking signals.
                    var rc = NativeMethods.WaitForMultipleObjects(2, eventHandles, false, uint.MaxValue);
                    switch (rc)
                    {
                        case 0:
                            // Not waiting here is enough because the completion event is already
                            // signaled. A zero-length result is treated as failure and ends the
                            // thread.
                            if (NativeMethods.GetOverlappedResult(fh, ref overlapped, out outLen, false) && (outLen > 0))
                            {
                                var dataArray = new byte[outLen];
                                Marshal.Copy(data, dataArray, 0, (int)outLen);
                                // The first byte selects how the rest of the report is decoded.
                                switch (dataArray[0])
                                {
                                    case 1:
                                        if (OnDataReceived != null)
                                        {
                                            var normValues = new int[6];
                                            for (var i = 0; i < normValues.Length; i++)
                                            {
                                                // Six signed 16-bit values sit at bytes 1-2, 3-4, up
                                                // to 11-12. For example, the values 120, -450, 0,
                                                // 30, -5, 7 give a reported level of 450.
                                                normValues[i] = Math.Abs(BitConverter.ToInt16(dataArray, 2 * i + 1));
                                            }
                                            var maxVal = normValues.Max();
                                            OnDataReceived(maxVal);
                                        }
                                        break;

                                    case 0x1B:
                                    case 0x17:
                                        // A nonzero byte 1 raises the event once; after that,
                                        // _isConnected suppresses repeats.
                                        if (!_isConnected && (dataArray[1] != 0) && (OnDeviceConnected != null))
                                        {
                                            OnDeviceConnected(_device.DevicePath);
                                            _isConnected = true;
                                        }
                                        break;

                                    default:
                                        Log.WriteLine(string.Format("Unknown packet type 0x{0:X2}", dataArray[0]));
                                        break;
                                }
                            }
                            else
                            {
                                Log.WriteLine(string.Format("GetOverlappedResult failed, error {0}, exiting from thread.", Marshal.GetLastWin32Error()));
                                exitThread = true;
                            }
                            break;

                        case 1:
                            Log.WriteLine("Exit from thread by setting close event");
                            exitThread = true;
                            break;

                        default:
                            Log.WriteLine(string.Format("WaitForMultipleObjects returned {0} (error {1}). Exiting from thread.", rc, Marshal.GetLastWin32Error()));
                            exitThread = true;
                            break;
                    }
                }
                else
                {
                    Log.WriteLine(string.Format("ReadFile failed, error {0}, exiting from thread", Marshal.GetLastWin32Error()));
                    exitThread = true;
                }
            }

            // Cleanup runs for every loop exit. Zeroing _closeEvent tells StopTracking that the
            // handle is already closed.
            EuclidControl.HidClientClose(fh);
            Marshal.FreeHGlobal(data);
            Marshal.FreeHGlobal(eventHandles);
            NativeMethods.CloseHandle(overlapped.EventHandle);
            NativeMethods.CloseHandle(_closeEvent);
            _closeEvent = IntPtr.Zero;

            Log.WriteLine(string.Format("Ended thread for {0}, path: {1}", _device.DevicePath, _device.DevicePath.Path));
        }

        private IntPtr _riDev;
        /// <summary>
        /// This field is static and shared by all contexts: GetWmInputMessage fills it and each
        /// instance's DispatchWmInputMessage reads it, so both calls must handle the same message.
        /// </summary>
        private static NativeMethods.RawInput _rawData;

        private void OpenRawInput(IntPtr hWnd)
        {
            // If no matching raw device is found, _riDev stays zero, and the lookup and
            // registration repeat on the next StartTracking.
            if (_riDev == IntPtr.Zero)
            {
                // Find the raw input device corresponding to the current device. The hid path and the raw input device path
                // differ in case, so the part of the path up to the '{' is compared ignoring case.
                var mouseDevPath = _device.DevicePathMouse.Path;
                // For example, "\\?\HID#VID_1234&PID_ABCD#7&1A&0&0000#{X}" is cut to everything
                // before "{X}".
                mouseDevPath = mouseDevPath.Substring(0, mouseDevPath.IndexOf('{'));
                var numDevices = 0u;
                var listSize = Marshal.SizeOf(typeof(NativeMethods.RawInputDeviceList));
                // This is a two-call pattern: the call with a null array only returns the count,
                // and the second call fills an array of that size.
                NativeMethods.GetRawInputDeviceList(null, ref numDevices, listSize);
                var rawdevs = new NativeMethods.RawInputDeviceList[numDevices];
                NativeMethods.GetRawInputDeviceList(rawdevs, ref numDevices, listSize);

                foreach (var d in rawdevs.Where(d => d.Type == NativeMethods.RawInputType.Mouse))
                {
                    var devPath = GetRawInputDeviceName(d.hDevice);
                    devPath = devPath.Substring(0, devPath.IndexOf('{'));
                    if (mouseDevPath.Equals(devPath, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        // There is no break, so with several matches the last one wins.
                        _riDev = d.hDevice;
                    }
                }

                // Register to receive raw input messages, WM_INPUT, from mice.
                NativeMethods.RawInputDevice[] rid = new NativeMethods.RawInputDevice[1];
                // Registration covers every mouse for hWnd; the choice of device is made later by
                // comparing handles in DispatchWmInputMessage.
                rid[0].usUsagePage = 1; // Generic Desktop
                rid[0].usUsage = 2; // Mouse
                rid[0].dwFlags = 0x100; // RIDEV_INPUTSINK: receive input also when not in the foreground
                rid[0].hwndTarget = hWnd;

                uint nDevices = (uint)rid.Length;
                var size = (uint)Marshal.SizeOf<NativeMethods.RawInputDevice>(rid[0]);
                // A failure throws, so StartTracking leaves without creating the close event or
                // the thread.
                if (!NativeMethods.RegisterRawInputDevices(rid, nDevices, size))
                {
                    Log.WriteLine("Failed to register raw input device(s).");
                    throw new System.ApplicationException("Failed to register raw input device(s).");
                }
            }
        }

        private void CloseRawInput()
        {
            _riDev = IntPtr.Zero;
        }

        private string GetRawInputDeviceName(IntPtr deviceHandle)
        {
            string retVal = string.Empty;
            uint size = 0;

            // The call with a null buffer only returns the needed size; a size of zero makes the
            // method return string.Empty.
            NativeMethods.GetRawInputDeviceInfo(deviceHandle, (uint)NativeMethods.RawInputCmd.RIDI_DEVICENAME, IntPtr.Zero, ref size);

            if (size > 0)
            {
                IntPtr pString = Marshal.AllocHGlobal((int)size);

                NativeMethods.GetRawInputDeviceInfo(deviceHandle, (uint)NativeMethods.RawInputCmd.RIDI_DEVICENAME, pString, ref size);

                // The name is copied out as an ANSI string and the unmanaged buffer is freed right
                // after.
                retVal = Marshal.PtrToStringAnsi(pString);
                Marshal.FreeHGlobal(pString);
            }
            return retVal;
        }

        /// <summary>
        /// Returns true only for a WM_INPUT whose data could be read; any other message leaves
        /// _rawData untouched and returns false.
        /// </summary>
        public static bool GetWmInputMessage(ref Message m)
        {
            var retVal = false;

            if (m.Msg == NativeMethods.WM_INPUT)
            {
                // Cleared first, so a failed read leaves zeroed data rather than the previous
                // message's data.
                _rawData = new NativeMethods.RawInput();
                var size = (uint)0;
                var hRawInput = m.LParam;

                // First, get the size of buffer we'll need in pData
                NativeMethods.GetRawInputData(hRawInput, (uint)NativeMethods.RawInputCmd.RID_INPUT, IntPtr.Zero, ref size, (uint)Marshal.SizeOf(typeof(NativeMethods.RawInputHeader)));

                // Second, allocate appropriate size data buffer
                IntPtr pData = Marshal.AllocHGlobal((int)size);
                try
                {
                    // Cast buffer as RAWINPUT struct
                    if (NativeMethods.GetRawInputData(hRawInput, (uint)NativeMethods.RawInputCmd.RID_INPUT, pData, ref size, (uint)Marshal.SizeOf(typeof(NativeMethods.RawInputHeader))) > 0)
                    {
                        _rawData = (NativeMethods.RawInput)Marshal.PtrToStructure(pData, typeof(NativeMethods.RawInput));
                        retVal = true;
                    }
                }
                finally
                {
                    // Freed in finally, so the buffer is released even if PtrToStructure throws.
                    Marshal.FreeHGlobal(pData);
                }
            }

            return retVal;
        }

        public void DispatchWmInputMessage()
        {
            // Compares the device handle of the last decoded message with the one found in
            // OpenRawInput; contexts for other devices ignore the message.
            if (_riDev == _rawData.Header.Device)
            {
                if (OnDataReceived != null)
                {
                    var headX = _rawData.Mouse.LastX;
                    var headY = _rawData.Mouse.LastY;
                    var val = 6;
                    // Any relative motion reports 3 and none reports 6. For example, LastX 0 and
                    // LastY -2 give 3.
                    if (headX != 0 || headY != 0)
                    {
                        val = 3;
                    }
                    OnDataReceived(val);
                }
            }
        }
    }
}
