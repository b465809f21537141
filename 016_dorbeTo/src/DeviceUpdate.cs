/*
 * Looks up the DFU-mode device that belongs to a receiver through a fresh LibDFU snapshot, then
 * reads its firmware version or flashes new firmware. Both operations go through
 * GetReceiverDfuDevice, so a receiver with no matching DFU entry yields version 0 or status code
 * 1.
 */
using System;

namespace _dorbeTo
{
    using System;
    using LibDFU;
    using static LibDFU.DeviceSnapshot;

    internal static class DeviceUpdate
    {
        internal static ushort GetFirmwareVersion(ReceiverInfo receiver)
        {
            // -------------------------------------------------------------------------------------------
            // Integrated receivers: It works when the receiver is in DFU mode, otherwise it returns zero
            // -------------------------------------------------------------------------------------------
            var dfuDevice = GetReceiverDfuDevice(receiver);
            // Null when no snapshot entry has the receiver's firmware update path.
            if (dfuDevice != null)
            {
                return dfuDevice.FirmwareBcd;
            }

            return 0;
        }

        internal static uint FlashDevice(ReceiverInfo receiver, Action<uint> progressAction)
        {
            var dfuDevice = GetReceiverDfuDevice(receiver);
            if (dfuDevice == null)
            {
                return 1;       // DFU device not found
            }

            // Only UR and KBP_C668 receivers can be flashed; any other PID that is found still
            // returns 2.
            if (dfuDevice.Pid != (ushort) ReceiverType.UR && dfuDevice.Pid != (ushort) ReceiverType.KBP_C668)
            {
                return 2;       // Unsupported device
            }

            // Passes the percentage to the caller, who may pass null, and logs each progress
            // message.
            EventHandler<ProgressArgs> onProgress = (object sender, ProgressArgs e) =>
            {
                progressAction?.Invoke(e.percent);
                Log.WriteLine($"DeviceUpdate progress: {e.percent}%, message: {e.msg}");
            };

            // The handler is attached only for the duration of UpdateFirmare and removed
            // afterwards.
            dfuDevice.Progress += onProgress;
            var err = dfuDevice.UpdateFirmare();
            dfuDevice.Progress -= onProgress;

            // Status codes: 0 success, 1 not found, 2 unsupported, 3 for any nonzero library
            // error.
            if (err == 0)
            {
                return 0;       // Success
            }
            
            return 3;           // Firmware update failed
        }

        internal static Device GetReceiverDfuDevice(ReceiverInfo receiver)
        {
            var snapshot = new DeviceSnapshot();
            // Filters by receiver type used as PID, then matches the path case-insensitively; a
            // null FirmwareUpdatePath never matches, so the result is null.
            return snapshot.GetDevices((ushort)receiver.Type).Find(d => d.Path.Equals(receiver.FirmwareUpdatePath?.Path, StringComparison.OrdinalIgnoreCase));
        }
    }
}
