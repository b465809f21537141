using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace _dorbeTo
{
    /// <summary>
    /// Receiver product ids.
    /// </summary>
    public enum ReceiverType
    {
        UR = 0xC652,
        KBP_C664 = 0xC664,
        KBP_C668 = 0xC668,
        SMW = 0xC62F,
        SMPW = 0xC632,
    }

    /// <summary>
    /// One receiver and the devices paired to it, read and changed through its HID feature reports.
    /// While pairing mode is on, the receiver's input reports are read: a pairing report (0x18)
    /// raises PairingDone with the new device's path, or PairingError with the receiver's code.
    /// </summary>
    public abstract class ReceiverInfo : IDisposable
    {
        private readonly IntPtr _handle;
        private Thread _thread;
        private IntPtr _closeEvent;
        protected byte[] _pin;

        public event Action<DevicePathEx> PairingDone;
        public event Action<int> PairingError;

        protected ReceiverInfo(DevicePathEx devicePath, int maxSlotCount)
        {
            DevicePath = devicePath;
            MaxSlotCount = maxSlotCount;
            _handle = EuclidControl.HidClientOpen(devicePath.Path);
            RefreshConnectedDeviceData();
            VersionNumber = ToVersion(ReadFirmwareVersion());
        }

        public DevicePathEx DevicePath { get; }
        public virtual DevicePathEx FirmwareUpdatePath => DevicePath;
        public ReceiverType Type => (ReceiverType)DevicePath.Pid;
        public string Id => DevicePath.Id;
        public abstract string Name { get; }
        public string VersionNumber { get; }
        public int MaxSlotCount { get; }
        public List<DeviceInfo> ConnectedDevices { get; } = new List<DeviceInfo>();
        public bool IsDR => this is DedicatedReceiver;
        public bool IsIntegratedReceiver => this is IntegratedReceiverC664 || this is IntegratedReceiverC668;
        public bool IsWithError { get; private set; }
        public string PairingPINToString => _pin == null ? string.Empty : string.Concat(_pin);
        protected IntPtr Handle => _handle;

        /// <summary>
        /// The firmware the receiver runs (GetFirmwareVersion is the one libdfu holds for it).
        /// </summary>
        protected virtual ushort ReadFirmwareVersion() => DeviceUpdate.GetReceiverDfuDevice(this)?.Bcd ?? 0;

        /// <summary>
        /// BCD 0x0104 reads "1.04".
        /// </summary>
        protected static string ToVersion(ushort bcd) => $"{bcd >> 8:X}.{bcd & 0xFF:X2}";

        public void RefreshConnectedDeviceData()
        {
            var devices = new List<DeviceInfo>();
            var types = default(EuclidControl.GetAllTypesStruct);
            IsWithError = !EuclidControl.GetAllTypes(_handle, ref types);
            if (!IsWithError)
            {
                var paths = EnumerateInterfaces().Where(p => p.Id == Id && p.Pid == DevicePath.Pid && p.Col == 2).ToList();
                for (int slot = 0; slot < types.device_type_by_slot.Length; slot++)
                {
                    if (types.device_type_by_slot[slot] != 0 && EuclidControl.GetSlotInfo(_handle, slot, out var info))
                        devices.Add(NewDevice(EuclidControl.GetDeviceType(info.device_type), info.serial_number, slot, paths));
                }
                if (IsIntegratedReceiver && EuclidControl.GetKeypadInfo(_handle, out var keypad) && keypad.device_type != 0)
                    devices.Add(NewDevice(EuclidControl.GetDeviceType(keypad.device_type), keypad.serial_number, 5, paths));
            }
            lock (ConnectedDevices)
            {
                ConnectedDevices.Clear();
                ConnectedDevices.AddRange(devices);
            }
        }

        private static DeviceInfo NewDevice(DeviceType type, byte[] serial, int slot, List<DevicePathEx> paths)
        {
            var device = new DeviceInfo(type, string.Concat(serial.Select(b => b.ToString("X2"))), slot);
            device.DevicePath = paths.FirstOrDefault(p => p.Mi == slot);
            device.DevInst = device.DevicePath?.DevInst ?? 0;
            return device;
        }

        public bool FreeSlot(int slot)
        {
            if (slot != 5)
                return EuclidControl.FreeSlot(_handle, slot);

            // The keypad is released through its own interface.
            var keypad = ConnectedDevices.FirstOrDefault(d => d.SlotIndex == 5)?.DevicePath;
            var device = keypad == null ? EuclidControl.InvalidHandleValue : EuclidControl.HidClientOpen(keypad.Path);
            var result = device != EuclidControl.InvalidHandleValue && EuclidControl.FreeSlotKeyboard(device);
            EuclidControl.HidClientClose(device);
            return result;
        }

        internal void SetPairingMode(EuclidControl.PairingMode pairingMode)
        {
            if (!ChangePairingMode(pairingMode))
                Log.WriteLine($"Setting pairing mode {pairingMode} failed on {DevicePath.Path}");

            if (pairingMode == EuclidControl.PairingMode.Disabled)
                StopReading();
            else if (_thread == null)
            {
                _closeEvent = NativeMethods.CreateEvent(IntPtr.Zero, true, false, "");
                _thread = new Thread(ReadReports) { IsBackground = true };
                _thread.Start(_closeEvent);
            }
        }

        private protected virtual bool ChangePairingMode(EuclidControl.PairingMode pairingMode) => EuclidControl.ChangePairingModeUR(_handle, pairingMode);

        private void StopReading()
        {
            if (_thread == null)
                return;
            // No waiting: the reader may be handing a report to the thread that stops it.
            NativeMethods.SetEvent(_closeEvent);
            _thread = null;
        }

        private void ReadReports(object closeEvent)
        {
            var overlapped = new NativeOverlapped { EventHandle = NativeMethods.CreateEvent(IntPtr.Zero, true, false, "") };
            var pinned = GCHandle.Alloc(overlapped, GCHandleType.Pinned);
            var events = Marshal.AllocHGlobal(IntPtr.Size * 2);
            Marshal.WriteIntPtr(events, 0, overlapped.EventHandle);
            Marshal.WriteIntPtr(events, IntPtr.Size, (IntPtr)closeEvent);
            var data = Marshal.AllocHGlobal(32);

            while (NativeMethods.ReadFile(_handle, data, 32, out _, pinned.AddrOfPinnedObject()) || Marshal.GetLastWin32Error() == 997)
            {
                if (NativeMethods.WaitForMultipleObjects(2, events, false, uint.MaxValue) != NativeMethods.WAIT_OBJECT_0
                    || !NativeMethods.GetOverlappedResult(_handle, pinned.AddrOfPinnedObject(), out var received, false) || received < 3)
                    break;
                if (Marshal.ReadByte(data) != EuclidControl.RPTID_PAIR)
                    continue;

                int status = Marshal.ReadByte(data, 1), slot = Marshal.ReadByte(data, 2);
                Log.WriteLine($"Pairing report: status {status}, slot {slot}");
                if (status != 0)
                {
                    PairingError?.Invoke(status);
                    continue;
                }
                RefreshConnectedDeviceData();
                var path = ConnectedDevices.FirstOrDefault(d => d.SlotIndex == slot)?.DevicePath;
                if (path != null)
                    PairingDone?.Invoke(path);
            }

            Marshal.FreeHGlobal(data);
            Marshal.FreeHGlobal(events);
            NativeMethods.CloseHandle(overlapped.EventHandle);
            NativeMethods.CloseHandle((IntPtr)closeEvent);
            pinned.Free();
        }

        /// <summary>
        /// Every present HID interface; the receiver's paired devices are its collections 2, one
        /// interface per slot.
        /// </summary>
        private static List<DevicePathEx> EnumerateInterfaces()
        {
            var paths = new List<DevicePathEx>();
            var interfaceData = new NativeMethods.DEVICE_INTERFACE_DATA();
            interfaceData.Size = (uint)Marshal.SizeOf(interfaceData);
            var hardwareClass = NativeMethods.SetupDiGetClassDevs(ref NativeMethods.HidGuid, IntPtr.Zero, IntPtr.Zero, (uint)(NativeMethods.SetupDiGetClassDevs_Flags.DigcfDeviceinterface | NativeMethods.SetupDiGetClassDevs_Flags.DigcfPresent));
            for (uint index = 0; NativeMethods.SetupDiEnumDeviceInterfaces(hardwareClass, IntPtr.Zero, ref NativeMethods.HidGuid, index, out interfaceData); index++)
            {
                var detail = new NativeMethods.SP_DEVICE_INTERFACE_DETAIL_DATA { Size = (uint)((IntPtr.Size == 8) ? 8 : (4 + Marshal.SystemDefaultCharSize)) };
                var info = new NativeMethods.SP_DEVINFO_DATA();
                info.cbSize = (uint)Marshal.SizeOf(info);
                if (NativeMethods.SetupDiGetDeviceInterfaceDetail(hardwareClass, ref interfaceData, ref detail, 256, out _, ref info) && DevicePathEx.IsdravaNo(detail.DevicePath.ToUpperInvariant()))
                    paths.Add(new DevicePathEx(detail.DevicePath, info.DevInst));
            }
            NativeMethods.SetupDiDestroyDeviceInfoList(hardwareClass);
            return paths;
        }

        public void Dispose()
        {
            StopReading();
            EuclidControl.HidClientClose(_handle);
        }
    }

    public class UniversalReceiver : ReceiverInfo
    {
        public UniversalReceiver(DevicePathEx devicePath, int maxSlotCount) : base(devicePath, maxSlotCount) { }

        public static bool IsReceiver(ReceiverType type) => type == ReceiverType.UR;

        public override string Name => "Universal Receiver";
    }

    /// <summary>
    /// Receiver built into a keyboard: two device slots plus the keypad in slot 5, which pairs with
    /// a PIN typed on the keypad.
    /// </summary>
    public abstract class IntegratedReceiver : ReceiverInfo
    {
        private static readonly Random _random = new Random();

        protected IntegratedReceiver(DevicePathEx devicePath) : base(devicePath, 3) { }

        public override string Name => "Keyboard Pro Receiver";

        protected override ushort ReadFirmwareVersion() => EuclidControl.GetKeypadInfo(Handle, out var info) ? info.fw_version : (ushort)0;

        private protected override bool ChangePairingMode(EuclidControl.PairingMode pairingMode)
        {
            if (pairingMode != EuclidControl.PairingMode.Integrated)
                return base.ChangePairingMode(pairingMode);
            _pin = Enumerable.Range(0, 6).Select(_ => (byte)_random.Next(10)).ToArray();
            return EuclidControl.ChangePairingModeKeyboard(Handle, pairingMode, _pin);
        }
    }

    public class IntegratedReceiverC664 : IntegratedReceiver
    {
        public IntegratedReceiverC664(DevicePathEx devicePath) : base(devicePath) { }

        public static bool IsReceiver(ReceiverType type) => type == ReceiverType.KBP_C664;
    }

    public class IntegratedReceiverC668 : IntegratedReceiver
    {
        public IntegratedReceiverC668(DevicePathEx devicePath) : base(devicePath) { }

        public static bool IsReceiver(ReceiverType type) => type == ReceiverType.KBP_C668;
    }

    /// <summary>
    /// Receiver that comes with one space mouse and pairs only that kind.
    /// </summary>
    public class DedicatedReceiver : ReceiverInfo
    {
        public DedicatedReceiver(DevicePathEx devicePath) : base(devicePath, 1) { }

        public static bool IsReceiver(ReceiverType type) => type == ReceiverType.SMW || type == ReceiverType.SMPW;

        public override string Name => DeviceInfo.GetDeviceName(Type == ReceiverType.SMW ? DeviceType.SMW : DeviceType.SMPW) + " Receiver";

        private protected override bool ChangePairingMode(EuclidControl.PairingMode pairingMode) =>
            EuclidControl.ChangePairingModeDedicated(Handle, pairingMode == EuclidControl.PairingMode.Disabled ? pairingMode : EuclidControl.PairingMode.Dedicated);
    }
}
