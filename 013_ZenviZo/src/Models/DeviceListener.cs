using System;
using System.Threading;
using System.Windows.Threading;
using LibDFU;

namespace ZenviZo.Models
{
    /// <summary>
    /// An instance of a listener that provides notification when devices are connected or disconnected.
    /// </summary>
    internal class DeviceListener
    {
        /// <summary>
        /// Native listener handle; zero means creation failed, and every other method then does
        /// nothing.
        /// </summary>
        private uint listener;
        private Thread thread;
        private readonly Dispatcher dispatcher;
        private bool waitingForDevices;

        /// <summary>
        /// Initializes a new instance of the DeviceListener class.
        /// </summary>
        internal DeviceListener()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
            _ = LibDFU.LibDFU.CreateListener(out listener);
        }

        /// <summary>
        /// The native handle is released only at finalization, not in Stop, so the listener can be
        /// started again.
        /// </summary>
        ~DeviceListener()
        {
            if (listener != 0)
            {
                _ = LibDFU.LibDFU.ReleaseListener(listener);
                listener = 0;
            }
        }

        /// <summary>
        /// The event that occurs when the connected device status changes.
        /// </summary>
        public event EventHandler ConnectedDeviceChange;

        /// <summary>
        /// Start the listener watching for attached devices.
        /// </summary>
        /// <returns>Boolean denoting if the listener thread was started or false otherwise.</returns>
        internal bool Start()
        {
            if (listener == 0)
            {
                return false;
            }

            // If already running then return false
            if (thread?.IsAlive == true)
            {
                return false;
            }

            // ListenerWaitFor blocks, so it runs on its own thread and loops until Stop clears the
            // flag.
            thread = new Thread(new ThreadStart(
                () =>
                {
                    // The delegate is a local of the thread, so it stays alive while native code
                    // can still call it.
                    LibDFU.LibDFU.FPChanged callback = new(OnDeviceChange);
                    while (waitingForDevices)
                    {
                        _ = LibDFU.LibDFU.ListenerWaitFor(listener, callback, IntPtr.Zero, 0);
                    }
                }));

            Log.Message($"Device listener start.");
            _ = LibDFU.LibDFU.ListenerStart(listener);
            // Set before the thread starts; otherwise the loop could see false and end at once.
            waitingForDevices = true;
            thread.Start();

            return true;
        }

        /// <summary>
        /// Stop the listener. This step is performed when closing the application.
        /// </summary>
        internal void Stop()
        {
            // Cleared before ListenerStop so the wait loop exits rather than waiting again, and
            // Join then returns.
            waitingForDevices = false;
            if (thread?.IsAlive == true)
            {
                if (listener != 0)
                {
                    _ = LibDFU.LibDFU.ListenerStop(listener);
                }
                thread?.Join();
                Log.Message($"Device listener stop.");
            }
        }

        /// <summary>
        /// Callback method when a device is either connected or disconnected.
        /// </summary>
        /// <param name="context">The context pointer sent by the device listener. Not used.</param>
        /// <returns>Non-zero to continue listening or 0 to stop if session ended.</returns>
        private uint OnDeviceChange(IntPtr context)
        {
            // Invoke back on correct UI thread.
            dispatcher.BeginInvoke(new Action(() => { ConnectedDeviceChange?.Invoke(this, EventArgs.Empty); }));
            return 1;
        }
    }
}
