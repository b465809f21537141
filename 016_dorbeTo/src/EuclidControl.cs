/*
 * Talks to a HID device through Win32 handles: it opens and closes a device path, and it reads or
 * writes feature reports with overlapped DeviceIoControl calls that are then waited on until they
 * finish. Each report command fills a byte buffer whose first byte is a report ID and passes it to
 * HidClientGetFeature or HidClientSetFeature. For reads, the reply bytes are copied into unmanaged
 * memory and marshalled onto a struct. Callers open a handle with HidClientOpen, pass it to the
 * report commands and release it with HidClientClose. Failures are logged and returned as false or
 * an empty string, while GetDeviceType throws for unknown codes.
 */
using _dorbeTo.Properties;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace _dorbeTo
{
    public static class EuclidControl
    {
        /// <summary>
        /// HidClientOpen returns this value as is when CreateFile fails, and both HidClientClose
        /// and ChangePairingMode test for it.
        /// </summary>
        internal static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

        internal const Int32 VendorId = 9583;

        internal const Int32 HIDP_STATUS_SUCCESS = 1114112;

        internal const Int32 HID_USAGE_PAGE_GENERIC = 0x01;
        internal const Int32 HID_USAGE_PAGE_CONSUMER = 0x0C;
        internal const Int32 HID_USAGE_PAGE_SERVICE_COLLECTION = 0xFF0A;

        internal const UInt16 HID_USAGE_CONSUMER_CONTROL = 0x0001;
        internal const UInt16 HID_USAGE_GENERIC_MOUSE = 0x0002;
        internal const UInt16 HID_USAGE_GENERIC_KEYBOARD = 0x0006;
        internal const UInt16 HID_USAGE_MULTIAXIS_CONTROLLER = 0x0008;

        internal const Byte RPTID_LONG_DATA = 0x01;
        internal const Byte RPTID_BATT_DATA = 0x17;
        internal const Byte RPTID_PAIR = 0x18;
        internal const Byte RPTID_CONNECTED_DEVICE = 0x1B;

        internal const Byte RPTID_COMMAND_DATA = 0x41;
        internal const Byte RPTID_GETINFO_DATA = 0x42;
        /// <summary>
        /// GetSlotInfo adds the slot number to this ID, so slot 0 uses 0x43 and slot 5 lands on
        /// 0x48, the same value as RPTID_GETINFO_DATA5.
        /// </summary>
        internal const Byte RPTID_GETINFO_DATA0 = 0x43;
        internal const Byte RPTID_GETINFO_DATA5 = 0x48;
        internal const Byte RPTID_GETALLTYPES_DATA = 0x50;

        internal const Byte RPTID_GETINTERNAL_ID = 0x60;

        private const UInt32 IOCTL_HID_GET_FEATURE = 0xB0192;
        private const UInt32 IOCTL_HID_SET_FEATURE = 0xB0191;

        /// <summary>
        /// Action codes sent in the second byte of a RPTID_COMMAND_DATA report.
        /// </summary>
        internal enum Actions
        {
            Null = 0,
            EnableLogging = 1,
            EnablePairing = 2,
            EnterDfu = 3,
            FreeSlot = 4,
        }

        /// <summary>
        /// Mode byte written into the pairing reports built by the ChangePairingMode methods.
        /// </summary>
        internal enum PairingMode : int
        {
            Disabled = 0,
            RoundRobin = 1,
            EuclidOnly = 2,
            SMWOnly = 3,
            SMPWOnly = 4,
            Max =5,
            Integrated = 6,
            Dedicated = 165,
        }

        #region HID IOCTL

        /// <summary>
        /// Reads a feature report, and buffer[0] must hold the report ID before the call. A pinned
        /// copy of the buffer is sent as input, and the device writes its reply into the pinned
        /// original, so the caller's array is filled in place. Returns true only when the request
        /// completed and exactly size bytes came back.
        /// </summary>
        private static Boolean HidClientGetFeature(IntPtr device, ref Byte[] outBuffer, Int32 size)
        {
            GCHandle inHandle = GCHandle.Alloc((Byte[])outBuffer.Clone(), GCHandleType.Pinned);
            IntPtr pInBuffer = inHandle.AddrOfPinnedObject();
            GCHandle outHandle = GCHandle.Alloc(outBuffer, GCHandleType.Pinned);
            IntPtr pOutBuffer = outHandle.AddrOfPinnedObject();
            NativeOverlapped lpOverlapped = default(NativeOverlapped);
            lpOverlapped.OffsetHigh = 0;
            lpOverlapped.OffsetLow = 0;
            // Manual-reset event, created unsignalled, used by the overlapped request and closed
            // after the wait.
            lpOverlapped.EventHandle = NativeMethods.CreateEvent(IntPtr.Zero, true, false, "");
            // The overlapped structure is pinned so its address stays fixed while the driver may
            // still be completing the request.
            GCHandle overlappedHandle = GCHandle.Alloc(lpOverlapped, GCHandleType.Pinned);
            IntPtr pOverlapped = overlappedHandle.AddrOfPinnedObject();
            UInt32 lpBytesReturned = 0;
            Boolean res = NativeMethods.DeviceIoControl(device, IOCTL_HID_GET_FEATURE, pInBuffer, (UInt32)size, pOutBuffer, (UInt32)size, out lpBytesReturned, pOverlapped);
            // The error code is read at once, before logging or any other call can change it.
            Int32 le = Marshal.GetLastWin32Error();
            if (!res)
            {
                Log.WriteLine($"Ioctl returned code: {le}");
            }
            // When the call finished or returned 997, which the code treats as still running,
            // GetOverlappedResult waits until the request completes and supplies the final byte
            // count.
            if (res || le == 997)
            {
                res = NativeMethods.GetOverlappedResult(device, pOverlapped, out lpBytesReturned, true);
                le = Marshal.GetLastWin32Error();
                if (!res)
                {
                    Log.WriteLine($"Overlapped failure. Error code: {le}");
                }
            }
            // The pins and the event are released only after the wait has returned, so the buffers
            // stay in place for the whole request.
            overlappedHandle.Free();
            NativeMethods.CloseHandle(lpOverlapped.EventHandle);
            outHandle.Free();
            inHandle.Free();
            if (size != lpBytesReturned)
            {
                Log.WriteLine($"Returned buffer size mismatch (written is {lpBytesReturned}).");
            }
            if (!res)
            {
                Log.WriteLine($"Get feature failed. LastWin32Error: {le}");
            }
            // A short read, such as 5 bytes for a size of 8, counts as failure even when the I/O
            // itself succeeded.
            return (res && size == lpBytesReturned);
        }

        /// <summary>
        /// Writes the buffer as a feature report with no output buffer, using the same overlapped
        /// wait and cleanup as HidClientGetFeature. Success needs lpBytesReturned to equal size.
        /// </summary>
        private static Boolean HidClientSetFeature(IntPtr device, Byte[] buffer, Int32 size)
        {
            GCHandle inHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            IntPtr pInBuffer = inHandle.AddrOfPinnedObject();
            NativeOverlapped lpOverlapped = default(NativeOverlapped);
            lpOverlapped.OffsetHigh = 0;
            lpOverlapped.OffsetLow = 0;
            lpOverlapped.EventHandle = NativeMethods.CreateEvent(IntPtr.Zero, true, false, "");
            GCHandle oaHandle = GCHandle.Alloc(lpOverlapped, GCHandleType.Pinned);
            IntPtr pOverlapped = oaHandle.AddrOfPinnedObject();
            UInt32 lpBytesReturned = 0;
            Boolean res = NativeMethods.DeviceIoControl(device, IOCTL_HID_SET_FEATURE, pInBuffer, (UInt32)size, IntPtr.Zero, 0, out lpBytesReturned, pOverlapped);
            Int32 le = Marshal.GetLastWin32Error();
            if (res || le == 997)
            {
                res = NativeMethods.GetOverlappedResult(device, pOverlapped, out lpBytesReturned, true);
                le = Marshal.GetLastWin32Error();
            }
            oaHandle.Free();
            NativeMethods.CloseHandle(lpOverlapped.EventHandle);
            inHandle.Free();
            if (!res)
            {
                Log.WriteLine($"Set feature failed. LastWin32Error: {le}");
            }
            return (res && size == lpBytesReturned);
        }

        #endregion

        #region HID Control
		
        /// <summary>
        /// Opens the device path with the flags shown. On failure it logs the Win32 error and
        /// returns InvalidHandleValue, so callers must check the result before using it.
        /// </summary>
        internal static IntPtr HidClientOpen(String devicePath)
        {
            IntPtr file = NativeMethods.CreateFile(devicePath, 0xC0000000, 3, IntPtr.Zero, 3, 0x40000000, IntPtr.Zero);
            if (file == InvalidHandleValue)
            {
                Log.WriteLine($"Failed to open HID client. LastWin32Error: {Marshal.GetLastWin32Error()}, path: {devicePath})");
            }
            return file;
        }

        /// <summary>
        /// Skips InvalidHandleValue, so the result of a failed open can be passed here. A failed
        /// CloseHandle is only logged.
        /// </summary>
        internal static void HidClientClose(IntPtr device)
        {
            if (device != InvalidHandleValue)
            {
                bool cioResult = NativeMethods.CloseHandle(device);
                if (!cioResult)
                {
                    Log.WriteLine($"Failed to close Hid client {device}. [{cioResult} ({Marshal.GetLastWin32Error()})]");
                }
            }
        }
        #endregion
        #region Report commands

        /// <summary>
        /// Maps a device type code to DeviceType. Any code not listed, such as 0x42, is logged and
        /// raises ArgumentException, so callers must be ready for the throw.
        /// </summary>
        internal static DeviceType GetDeviceType(Int32 type)
        {
            switch (type)
            {
                case 0x44:
                    return DeviceType.SMPW;
                case 0x41:
                    return DeviceType.SMW;
                case 0x54:
                    return DeviceType.CMW;
                case 0x55:
                    return DeviceType.CMPW;
                case 0x56:
                    return DeviceType.CMPWL;
                case 0x59:
                    return DeviceType.CMCW;
                case 0x51:
                    return DeviceType.SMPWBE;
                case 0x5A:
                    return DeviceType.SMWBE;
                case 0x434B:
                    return DeviceType.NPP;
                default:
                    string errorMessage = string.Format("Device type 0x{0:X} is not defined", type);
                    Log.WriteLine(errorMessage);
                    throw new ArgumentException(errorMessage);

            }
        }

        /// <summary>
        /// Reads the RPTID_GETINTERNAL_ID report and builds a hex string from host_id. It returns
        /// an empty string for a zero handle or a failed read.
        /// </summary>
        internal static String GetSerialNumber(IntPtr device)
        {
            Byte[] buffer = new Byte[8];
            Boolean res = false;
            buffer[0] = RPTID_GETINTERNAL_ID;
            if (device == IntPtr.Zero)
            {
                return string.Empty;
            }
            res = HidClientGetFeature(device, ref buffer, buffer.Length);
            if (res)
            {
                GetInternalId gs = default(GetInternalId);
                {
                    // The reply is copied into unmanaged memory and marshalled onto the struct.
                    // The finally block frees that memory even if marshalling throws, and the same
                    // pattern repeats in the other readers.
                    IntPtr ptr = Marshal.AllocHGlobal(buffer.Length);
                    try
                    {
                        Marshal.Copy(buffer, 0, ptr, buffer.Length);
                        gs = ptr.ToStructure<GetInternalId>();                        
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }
                // The bytes are taken in reverse order and each is written in hex without padding.
                // A host_id of {0x01, 0x0A, 0xFF, 0x00, 0x23} gives 23, 0, FF, A, 1, and so
                // "230FFA1".
                return string.Join("", gs.host_id.Reverse().Select(x => x.ToString("X")));
            }
            else
            {
                if (!res)
                {
                    Log.WriteLine($"Failed on getting serial number on device {device}. [{res} ({Marshal.GetLastWin32Error()})]");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the info report for one slot, and info stays at its default when the read fails.
        /// </summary>
        internal static Boolean GetSlotInfo(IntPtr device, Int32 slot, out GetInfo info)
        {
            info = default(GetInfo);
            Byte[] buffer = new Byte[8];
            Boolean res = false;
            // Slot 2 gives report ID 0x43 + 2 = 0x45.
            buffer[0] = (Byte)(RPTID_GETINFO_DATA0 + slot);
            res = HidClientGetFeature(device, ref buffer, buffer.Length);
            if (res)
            {
                {
                    IntPtr ptr = Marshal.AllocHGlobal(buffer.Length);
                    try
                    {
                        Marshal.Copy(buffer, 0, ptr, buffer.Length);
                        info = ptr.ToStructure<GetInfo>();
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }
            }
            if (!res)
            {
                Log.WriteLine($"Getting info on device {slot}. [{res} ({Marshal.GetLastWin32Error()})]");
            }
            return res;
        }

        /// <summary>
        /// Layout of the all-types reply: a report ID, one type byte for each of five slots, and a
        /// 16-bit flags word at offset 6, marshalled as 8 bytes.
        /// </summary>
        internal struct GetAllTypesStruct
        {
            public Byte report_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] device_type_by_slot;
            public UInt16 flags;
        }

        /// <summary>
        /// Eight-byte slot info reply made of the report ID, a type byte and six serial bytes.
        /// </summary>
        internal struct GetInfo
        {
            public Byte report_id;
            public Byte device_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] serial_number;
        }

        /// <summary>
        /// Packed to 1 so the fields fill exactly 1 + 2 + 1 + 5 + 2 = 11 bytes, the size of the
        /// reply that GetKeypadInfo reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 11)]
        internal struct GetInfoKeypad
        {
            [MarshalAs(UnmanagedType.U1)] public Byte report_id;           //!< Report ID
            [MarshalAs(UnmanagedType.U2)] public UInt16 device_type;       //!< Device Type 
            [MarshalAs(UnmanagedType.U1)] public Byte country;             //!< Country code
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] serial_number;                                   //!< Serial number
            [MarshalAs(UnmanagedType.U2)] public UInt16 fw_version;        //!< Firmware Version 
        }

        /// <summary>
        /// Reply to RPTID_GETINTERNAL_ID: a report ID, five ID bytes and a version word, 8 bytes
        /// with the default layout.
        /// </summary>
        internal struct GetInternalId
        {
            public byte report_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public byte[] host_id;                                         //!< Serial number
            public ushort version;
        };

        /// <summary>
        /// Reads the type of every slot at once. The size passed is the marshalled size of
        /// GetAllTypesStruct, which matches the 8-byte buffer. A zero handle skips the read and
        /// returns false with types left at its default.
        /// </summary>
        internal static Boolean GetAllTypes(IntPtr device, ref GetAllTypesStruct types)
        {
            types = default(GetAllTypesStruct);
            Byte[] buffer = new Byte[8];
            Boolean res = false;
            buffer[0] = RPTID_GETALLTYPES_DATA;
            if (device != IntPtr.Zero)
            {
                res = HidClientGetFeature(device, ref buffer, Marshal.SizeOf(typeof(GetAllTypesStruct)));
                if (res)
                {
                    
                    {
                        IntPtr ptr = Marshal.AllocHGlobal(buffer.Length);
                        try
                        {
                            Marshal.Copy(buffer, 0, ptr, buffer.Length);
                            types = ptr.ToStructure<GetAllTypesStruct>();
                            
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(ptr);
                            ptr = IntPtr.Zero;
                        }
                    }
                }
                if (!res)
                {
                    Log.WriteLine($"Getting type for all slots. [{res} ({Marshal.GetLastWin32Error()})]");
                }
            }
            return res;
        }

        /// <summary>
        /// Sends a command report that frees one slot. Only the first 5 of the 8 buffer bytes are
        /// sent, so slot 3 gives 0x41, 4, 3, 0, 0. A zero handle returns false without any I/O.
        /// </summary>
        internal static Boolean FreeSlot(IntPtr device, Int32 slot)
        {
            Byte[] buffer = new byte[8];
            Boolean res = false;
            buffer[0] = RPTID_COMMAND_DATA;
            buffer[1] = (Byte)Actions.FreeSlot;
            buffer[2] = (Byte)slot;
            if (device != IntPtr.Zero)
            {
                res = HidClientSetFeature(device, buffer, 5);
                if (!res)
                {
                    Log.WriteLine($"Freeing slot number {buffer[2]}. [{res} ({Marshal.GetLastWin32Error()})]");
                }
            }
            return res;
        }

        /// <summary>
        /// Same free command without a slot byte, sent as the 5-byte report 0x41, 4, 0, 0, 0.
        /// </summary>
        internal static Boolean FreeSlotKeyboard(IntPtr device)
        {
            Byte[] buffer = new byte[5];
            Boolean res = false;
            buffer[0] = RPTID_COMMAND_DATA;
            buffer[1] = (Byte)Actions.FreeSlot;
            if (device != IntPtr.Zero)
            {
                res = HidClientSetFeature(device, buffer, buffer.Length);
                if (!res)
                {
                    Log.WriteLine($"Freeing slot number {buffer[2]}. [{res} ({Marshal.GetLastWin32Error()})]");
                }
            }
            return res;
        }

        /// <summary>
        /// Five-byte command report with the EnablePairing action and the mode in the third byte.
        /// </summary>
        internal static Boolean ChangePairingModeUR(IntPtr device, PairingMode pairingMode)
        {
            Byte[] buffer = new byte[5] { RPTID_COMMAND_DATA, (Byte)Actions.EnablePairing, (Byte)pairingMode, 0x00, 0x00 };
            return ChangePairingMode(device, buffer);
        }

        /// <summary>
        /// Eight-byte RPTID_PAIR report with the mode in byte 1. When pin is given, its first six
        /// bytes go into bytes 2 to 7, so an array shorter than six throws
        /// IndexOutOfRangeException. Without a pin those bytes stay zero.
        /// </summary>
        internal static Boolean ChangePairingModeKeyboard(IntPtr device, PairingMode pairingMode, byte[] pin = null)
        {
            Byte[] buffer = new byte[8] { RPTID_PAIR, (Byte)pairingMode, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            if (pin != null)
            {
                buffer[2] = pin[0];
                buffer[3] = pin[1];
                buffer[4] = pin[2];
                buffer[5] = pin[3];
                buffer[6] = pin[4];
                buffer[7] = pin[5];
            }
            return ChangePairingMode(device, buffer);
        }

        /// <summary>
        /// Shortest pairing report, holding only RPTID_PAIR and the mode byte.
        /// </summary>
        internal static Boolean ChangePairingModeDedicated(IntPtr device, PairingMode pairingMode)
        {
            Byte[] buffer = new byte[2] { RPTID_PAIR, (Byte)pairingMode };
            return ChangePairingMode(device, buffer);
        }

        /// <summary>
        /// Shared sender for the pairing reports that sends the whole buffer length. A handle equal
        /// to InvalidHandleValue returns false without any I/O.
        /// </summary>
        internal static Boolean ChangePairingMode(IntPtr device, Byte[] buffer)
        {
            if (device == InvalidHandleValue)
            {
                return false;
            }
            Boolean res = HidClientSetFeature(device, buffer, buffer.Length);
            if (!res)
            {
                Log.WriteLine($"Change pairing mode failure [{res} ({Marshal.GetLastWin32Error()})].");
            }
            return res;
        }

        /// <summary>
        /// Reads the 11-byte RPTID_GETINFO_DATA5 report onto GetInfoKeypad, and info stays at its
        /// default on failure.
        /// </summary>
        internal static Boolean GetKeypadInfo(IntPtr device, out GetInfoKeypad info)
        {
            info = default(GetInfoKeypad);
            Byte[] buffer = new Byte[11];
            Boolean res = false;
            buffer[0] = RPTID_GETINFO_DATA5;
            res = HidClientGetFeature(device, ref buffer, buffer.Length);
            if (res)
            {
                {
                    IntPtr ptr = Marshal.AllocHGlobal(buffer.Length);
                    try
                    {
                        Marshal.Copy(buffer, 0, ptr, buffer.Length);
                        info = ptr.ToStructure<GetInfoKeypad>();
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }
            }
            if (!res)
            {
                Log.WriteLine($"Failure getting info on KP pairing: [{res} ({Marshal.GetLastWin32Error()})]");
            }
            return res;
        }

        #endregion
    }
}
