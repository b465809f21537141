/*
 * Owns one native snapshot handle, which is created on the first GetDevices call and released in
 * the finalizer. Each Device holds the snapshot and its index, and reads every property through a
 * native getter on each access. Device also drives firmware updates and receiver re-pairing,
 * posting progress to the Dispatcher of the thread that created it. Most native failures are
 * swallowed: getters return 0, null or whatever is in the buffer, and list queries return what
 * they collected so far.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Threading;
using LibDFU;

namespace ZenviZo.Models
{
    /// <summary>
    /// None means no forced pairing; Any is used when both receiver types are present or an
    /// unlisted type is chosen.
    /// </summary>
    public enum ForcePairState
    {
        None = 0,
        UR = 1,
        KBP = 2,
        Any = 3,
    }
    public class DeviceSnapshot
    {
        /// <summary>
        /// Carries one progress report; Message is null when the native callback sent no text.
        /// </summary>
        public class ProgressArgs
        {
            internal ProgressArgs(uint percent, string msg) { this.Percent = percent; this.Message = msg; }
            internal uint Percent { get; private set; }
            internal string Message { get; private set; }
        }

        /// <summary>
        /// Holding the owning snapshot keeps it reachable, so its finalizer cannot release the
        /// handle while any Device from it is still referenced.
        /// </summary>
        public class Device
        {
            private DeviceSnapshot deviceSnapshot;
            private uint index;
            private Dispatcher dispatcher;

            internal Device(DeviceSnapshot deviceSnapshot, uint index)
            {
                // Progress events are raised on this thread's dispatcher; CurrentDispatcher
                // creates one for the thread if none exists yet.
                this.dispatcher = Dispatcher.CurrentDispatcher;
                this.deviceSnapshot = deviceSnapshot;
                this.index = index;
            }

            public event EventHandler<ProgressArgs>? Progress;

            /// <summary>
            /// None of these properties is cached; each read makes a native call against the same
            /// snapshot and index.
            /// </summary>
            internal ushort Vid { get => deviceSnapshot.GetDeviceVid(index); }
            internal ushort Pid { get => deviceSnapshot.GetDevicePid(index); }
            internal ushort Bcd { get => deviceSnapshot.GetDeviceBcd(index); }
            internal string Path { get => deviceSnapshot.GetDevicePath(index); }
            internal string Name { get => deviceSnapshot.GetDeviceName(index); }
            internal ushort FirmwareBcd { get => deviceSnapshot.GetDeviceFirmwareBcd(index); }
            internal string SerialNumber { get => deviceSnapshot.GetDeviceSerialNumber(index); }
            internal ushort UpdateTime { get => deviceSnapshot.GetDeviceUpdateTime(index); }
            internal uint ReceiverSlotCount { get => deviceSnapshot.GetReceiverSlotCount(index); }
            /// <summary>
            /// Looks among UR receivers first and falls back to KBP_C668 only if none of them holds
            /// this device's serial number. It returns the whole receiver collection of the type
            /// searched last, not just the matching receiver. So a miss on both returns found false
            /// with the KBP_C668 collection.
            /// </summary>
            internal (bool found, ConnectedDevices devices) PairedReceivers {
                get
                {
                    Func<ProductID, (bool found, ConnectedDevices devices)> getPairedReceiversForProductId = (ProductID pid) =>
                        {
                            bool isPaired = false;
                            // Each ConnectedDevices takes its own snapshot for the given product
                            // ID.
                            ConnectedDevices connectedDevices = new ConnectedDevices(pid);
                            foreach (Device device in connectedDevices)
                                if (device.IsDevicePaired(SerialNumber))
                                {
                                    isPaired = true;
                                    break;
                                }
                            return (isPaired, connectedDevices);
                        };
                    var result = getPairedReceiversForProductId(ProductID.UR);
                    if (!result.found)
                        result = getPairedReceiversForProductId(ProductID.KBP_C668);
                    return result;
                }
            }

            internal string? GetReceiverSlotSerialNumber(uint slot)
            {
                return deviceSnapshot.GetReceiverSlotSerialNumber(index, slot);
            }

            internal bool IsDevicePaired(string sn)
            {
                return deviceSnapshot.IsDevicePaired(index, sn);
            }

            internal bool ReceiverUnpair(string sn)
            {
                return deviceSnapshot.ReceiverUnpair(index, sn);
            }

            internal bool ReceiverPair(ushort pid, string sn)
            {
                return deviceSnapshot.ReceiverPair(index, pid, sn);
            }

            /// <summary>
            /// Returns the native ReturnCode as an int, so 0 means Success.
            /// </summary>
            internal int UpdateFirmare()
            {
                return deviceSnapshot.UpdateFirmware(index, OnUpdateReport);
            }

            /// <summary>
            /// Returns 0 on success, or 1 to 5 for the step that failed. Progress moves in four
            /// equal steps computed by integer division before the float conversion: 10 to 50 gives
            /// steps of 10, but 10 to 13 gives steps of 0.
            /// </summary>
            internal int UpdatePairing(uint percentStart, uint percentEnd)
            {
                float deltaPercent = (percentEnd - percentStart) / 4;
                float percent = percentStart;
                SetProgress((uint)percent, "Initiate pairing update.");

                var paired = PairedReceivers;
                percent += deltaPercent;
                if (!paired.found)
                {
                    SetProgress((uint)percent, "Receiver not found.");
                    return 1;
                }
                // More than one receiver of the found type makes the target ambiguous, so the
                // method stops before unpairing.
                if (paired.devices.Count > 1)
                {
                    SetProgress((uint)percent, "Found multiple receivers of the same type.");
                    return 2;
                }

                // Index 0 exists because found implies at least one receiver and the Count check
                // has ruled out more than one.
                Device dfu = paired.devices[0];
                // The product ID is kept so receivers of the same type can be enumerated again
                // after unpairing.
                ProductID productID = paired.devices.ProductID;
                SetProgress((uint)percent, $"Found receiver of type {dfu.Pid:X2} with pairing for device with serial number {this.SerialNumber}.");
                bool unpaired = dfu.ReceiverUnpair(this.SerialNumber);
                percent += deltaPercent;
                if (!unpaired)
                {
                    SetProgress((uint)percent, "Receiver unpairing failed.");
                    return 3;
                }
                // A new snapshot is taken after unpairing, and pairing goes through the Device
                // from it. Exactly one receiver of that type must be present.
                ConnectedDevices afterUnpair = new ConnectedDevices(productID);
                percent += deltaPercent;
                if (afterUnpair.Count != 1)
                {
                    SetProgress((uint)percent, $"Expected one receiverd but found {afterUnpair.Count} after unpairing.");
                    return 4;
                }
                SetProgress((uint)percent, "Found receiver after unpairing.");
                dfu = afterUnpair[0];
                // Pid is this device's own product ID, read natively, and is sent so the receiver
                // pairs with this device type.
                if (!dfu.ReceiverPair(Pid, this.SerialNumber))
                {
                    SetProgress(percentEnd, "Receiver pairing failed.");
                    return 5;
                }
                SetProgress(percentEnd, "Receiver pairing updated completed successfully.");
                return 0;
            }

            /// <summary>
            /// Invoked by native code during UpdateDevice. msgType and msgSize are ignored, and the
            /// 0 returned is passed back to the updater.
            /// </summary>
            private uint OnUpdateReport(IntPtr context, uint percent, uint msgType, uint msgSize, string? msg)
            {
                SetProgress(percent, msg);
                return 0U;
            }

            /// <summary>
            /// BeginInvoke queues the event without waiting, so handlers run later on the
            /// dispatcher thread with the captured percent and message.
            /// </summary>
            private void SetProgress(uint percent, string? msg)
            {
                _ = dispatcher.BeginInvoke(new Action(() => Progress?.Invoke(this, new ProgressArgs(percent, msg))));
            }
        }

        /// <summary>
        /// Zero means no handle has been created yet or it has been released.
        /// </summary>
        private uint snapshot;
        /// <summary>
        /// Releases the handle during garbage collection and ignores the native status.
        /// </summary>
        ~DeviceSnapshot()
        {
            if (snapshot != 0)
            {
                _ = LibDFU.LibDFU.ReleaseSnapshot(snapshot);
                snapshot = 0;
            }
        }

        /// <summary>
        /// Creates the snapshot on the first call, using that call's pid. Later calls reuse the
        /// same handle whatever pid they pass, and only filter its entries by PID. 0xffff matches
        /// every PID. For UR, each index whose PID equals 0xC652 becomes a Device. Any
        /// InvalidOperationException ends the scan, and the devices collected so far are returned,
        /// which is empty if creation failed.
        /// </summary>
        internal List<Device> GetDevices(ProductID pid)
        {
            List<Device> devices = new List<Device>();
            try
            {
                if (snapshot == 0)
                {
                    // The 16-bit product ID is widened to the native 32-bit parameter.
                    ReturnCode result = LibDFU.LibDFU.CreateSnapshot(out snapshot, (ushort)pid);
                    if (result != ReturnCode.Success)
                        throw new InvalidOperationException($"CreateSnapshot failed with error code {result}");
                    else if (snapshot == 0)
                        throw new InvalidOperationException("CreateSnapshot return invalid handle");
                }
                uint count = 0;
                ReturnCode countResult = LibDFU.LibDFU.GetDeviceCount(snapshot, out count);
                if (countResult != ReturnCode.Success)
                    throw new InvalidOperationException($"GetDeviceCount failed with error code {countResult}");
                for (uint i = 0; i < count; i++)
                {
                    ushort pidDiscovered = GetDevicePid(i);
                    if ((pid == (ProductID)0xffff) || ((ushort)pid == pidDiscovered))
                    {
                        devices.Add(new Device(this, i));
                    }
                }
            }
            catch (InvalidOperationException)
            { }
            return devices;
        }

        /// <summary>
        /// These numeric getters discard the status, so a failed read returns whatever is in the
        /// out value, starting from 0.
        /// </summary>
        private ushort GetDeviceVid(uint index)
        {
            ushort vid = 0;
            _ = LibDFU.LibDFU.GetDeviceVID(snapshot, index, out vid);
            return vid;
        }

        private ushort GetDevicePid(uint index)
        {
            ushort pid = 0;
            _ = LibDFU.LibDFU.GetDevicePID(snapshot, index, out pid);
            return pid;
        }

        private ushort GetDeviceBcd(uint index)
        {
            ushort bcd = 0;
            _ = LibDFU.LibDFU.GetDeviceBCD(snapshot, index, out bcd);
            return bcd;
        }

        /// <summary>
        /// Uses two calls: first a null buffer and size 0 to learn the length, then a real buffer.
        /// The size counts the terminator, so 20 gives capacity 19. A first-call failure returns
        /// null, while a second-call failure returns the allocated buffer's text.
        /// </summary>
        private string? GetDevicePath(uint index)
        {
            StringBuilder? path = null;
            try
            {
                uint size = 0;
                ReturnCode result = LibDFU.LibDFU.GetDevicePath(snapshot, index, path, ref size);
                if (result != ReturnCode.Success)
                    throw new InvalidOperationException($"{nameof(GetDevicePath)} failed with error code {result}");
                path = new StringBuilder((int)size - 1);
                result = LibDFU.LibDFU.GetDevicePath(snapshot, index, path, ref size);
                if (result != ReturnCode.Success)
                    throw new InvalidOperationException($"{nameof(GetDevicePath)} failed with error code {result}");
            }
            catch (InvalidOperationException)
            { }
            return path?.ToString();
        }

        /// <summary>
        /// Same two-call pattern as GetDevicePath, with the same null and partial-buffer results.
        /// </summary>
        private string? GetDeviceName(uint index)
        {
            StringBuilder? name = null;
            try
            {
                uint size = 0;
                ReturnCode result = LibDFU.LibDFU.GetDeviceName(snapshot, index, name, ref size);
                if (result != ReturnCode.Success)
                    throw new InvalidOperationException($"{nameof(GetDeviceName)} failed with error code {result}");
                name = new StringBuilder((int)size - 1);
                result = LibDFU.LibDFU.GetDeviceName(snapshot, index, name, ref size);
                if (result != ReturnCode.Success)
                    throw new InvalidOperationException($"{nameof(GetDeviceName)} failed with error code {result}");
            }
            catch (InvalidOperationException)
            { }
            return name?.ToString();
        }

        private ushort GetDeviceFirmwareBcd(uint index)
        {
            ushort fwBcd = 0;
            _ = LibDFU.LibDFU.GetDeviceFirmwareBCD(snapshot, index, out fwBcd);
            return fwBcd;
        }

        /// <summary>
        /// Uses a single call with a fixed 15-character buffer and size 16 for the terminator. The
        /// buffer is allocated before the call, so on failure this returns its text rather than
        /// null.
        /// </summary>
        private string? GetDeviceSerialNumber(uint index)
        {
            StringBuilder? sn = null;
            try
            {
                sn = new StringBuilder(15);
                uint size = (uint)(sn.Capacity + 1);
                ReturnCode result = LibDFU.LibDFU.GetDeviceSerialNumber(snapshot, index, sn, ref size);
                if (result != ReturnCode.Success)
                    throw new InvalidOperationException($"{nameof(GetDeviceSerialNumber)} failed with error code {result}");
            }
            catch (InvalidOperationException)
            { }
            return sn?.ToString();
        }

        private ushort GetDeviceUpdateTime(uint index)
        {
            ushort time = 0;
            _ = LibDFU.LibDFU.GetDeviceUpdateTime(snapshot, index, out time);
            return time;
        }

        /// <summary>
        /// A null cb is passed straight to the native update.
        /// </summary>
        private int UpdateFirmware(uint index, LibDFU.LibDFU.FPUpdate? cb = null)
        {
            ReturnCode result = LibDFU.LibDFU.UpdateDevice(snapshot, index, cb, IntPtr.Zero);
            return (int)result;
        }

        /// <summary>
        /// A failure is logged, and the out value, starting from 0, is returned anyway.
        /// </summary>
        private uint GetReceiverSlotCount(uint index)
        {
            uint slotCount = 0;
            var result = LibDFU.LibDFU.GetReceiverSlotCount(snapshot, index, out slotCount);
            if (result != ReturnCode.Success)
                Log.Message($"{nameof(GetReceiverSlotCount)} failed with error code {result}");
            return slotCount;
        }

        /// <summary>
        /// Uses the same fixed 16-byte buffer as the device serial. A failure is logged, but the
        /// buffer's text is still returned.
        /// </summary>
        private string? GetReceiverSlotSerialNumber(uint index, uint slot)
        {
            StringBuilder sn = new StringBuilder(15);
            uint size = (uint)(sn.Capacity + 1);
            ReturnCode result = LibDFU.LibDFU.GetReceiverSlotSerialNumber(snapshot, index, slot, sn, ref size);
            if (result != ReturnCode.Success)
                Log.Message($"ERROR: {nameof(GetReceiverSlotSerialNumber)} failed with code {result}");
            return sn?.ToString();
        }

        /// <summary>
        /// ErrorNoData counts as not paired and is not logged; any other failure is logged and also
        /// returns false.
        /// </summary>
        private bool IsDevicePaired(uint index, string sn)
        {
            StringBuilder serialNumber = new StringBuilder(sn);
            ReturnCode result = LibDFU.LibDFU.IsDevicePaired(snapshot, index, serialNumber);
            if ((result != ReturnCode.Success) && (result != ReturnCode.ErrorNoData))
                Log.Message($"ERROR: {nameof(IsDevicePaired)} failed with code {result}");
            return result == ReturnCode.Success;
        }

        /// <summary>
        /// The native err code is included only in the log line; callers receive just success or
        /// failure.
        /// </summary>
        private bool ReceiverUnpair(uint index, string sn)
        {
            int err;
            StringBuilder serialNumber = new StringBuilder(sn);
            ReturnCode result = LibDFU.LibDFU.ReceiverUnpair(snapshot, index, serialNumber, out err);
            if (result != ReturnCode.Success)
                Log.Message($"ERROR: {nameof(ReceiverUnpair)} failed with {result}, code {err}.");
            return result == ReturnCode.Success;
        }

        /// <summary>
        /// The pid is the product ID of the device being paired, and the serial identifies it to
        /// the receiver.
        /// </summary>
        private bool ReceiverPair(uint index, ushort pid, string sn)
        {
            int err;
            StringBuilder serialNumber = new StringBuilder(sn);
            ReturnCode result = LibDFU.LibDFU.ReceiverPair(snapshot, index, pid, serialNumber, out err);
            if (result != ReturnCode.Success)
                Log.Message($"ERROR: {nameof(ReceiverPair)} failed with {result}, code {err}.");
            return result == ReturnCode.Success;
        }

    }
}
