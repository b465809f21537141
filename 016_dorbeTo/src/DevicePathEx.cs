namespace _dorbeTo
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text;
    using static NativeMethods;

    /// <summary>
    /// Represents device paths and provides additional functionalities.
    /// </summary>
    public class DevicePathEx
    {
        /// <summary>
        /// SetupAPI property code read below into a 4-byte buffer as the install state.
        /// </summary>
        private const uint SpdrpInstallState = 0x22;

        private readonly string _devPath;
        private readonly string _devInstanceId;
        private readonly uint _devInst;

        /// <summary>
        /// Gets the vendor ID.
        /// </summary>
        public int Vid { get; private set; }

        /// <summary>
        /// Gets the product ID.
        /// </summary>
        public int Pid { get; private set; }

        /// <summary>
        /// Gets the interface number.
        /// </summary>
        public int Mi { get; private set; }

        /// <summary>
        /// Gets the collection.
        /// </summary>
        public int Col { get; private set; }

        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the device path.
        /// </summary>
        public string Path => this._devPath;

        /// <summary>
        /// Gets the device instance.
        /// </summary>
        public uint DevInst => this._devInst;

        /// <summary>
        /// Gets whether the device is a dravaNo device connected to the computer with a cable, or not. 
        /// </summary>
        public bool IsCableConnected { get; private set; }

        /// <summary>
        /// Gets whether the device represents a dravaNo receiver device.
        /// </summary>
        public bool IsReceiver { get; private set; }

        /// <summary>
        /// Gets whether the device is a dravaNo receiver and is in DFU mode ready to flash its firmware.
        /// </summary>
        public bool IsReceiverInDfuMode { get; private set; }

        /// <summary>
        /// Gets whether the device is connected, even if it is not plugged, e.g. a cable connected device unplugged has a device instance, but is not connected.
        /// </summary>
        public bool IsDeviceConnected => GetDeviceInstanceHandle(out _, this._devInstanceId);

        /// <summary>
        /// Initializes a new instance of the DevicePathEx class.
        /// </summary>
        /// <param name="devicePath">The device path.</param>
        /// <param name="devInst">The device instance.</param>
        public DevicePathEx(string devicePath, uint devInst)
        {
            // Upper-casing once lets the marker searches below match whatever case the system
            // reports, and keeps Path comparable with the upper-cased paths in EnumerateDevices.
            this._devPath = devicePath.ToUpperInvariant();
            this._devInst = devInst;

            // Extract VID, PID, MI, Col
            this.Vid = this._devPath.IndexOf("VID_") is var indexVid && indexVid >= 0 && int.TryParse(this._devPath.Substring(indexVid + 4, 4), NumberStyles.AllowHexSpecifier, null, out var vid) ? vid : -1;
            // VID and PID are four hex digits after their markers, and -1 when the marker is
            // absent or the digits do not parse. For example, "&PID_1A2B" gives 0x1A2B = 6699.
            this.Pid = this._devPath.IndexOf("&PID_") is var indexPid && indexPid >= 0 && int.TryParse(this._devPath.Substring(indexPid + 5, 4), NumberStyles.AllowHexSpecifier, null, out var pid) ? pid : -1;
            // MI and COL are two decimal digits, not hex. "&MI_04" gives 4 and "&COL03" gives 3;
            // either is -1 when absent.
            this.Mi = this._devPath.IndexOf("&MI_") is var indexMI && indexMI >= 0 && int.TryParse(this._devPath.Substring(indexMI + 4, 2), out var mi) ? mi : -1;
            this.Col = this._devPath.IndexOf("&COL") is var indexCol && indexCol >= 0 && int.TryParse(this._devPath.Substring(indexCol + 4, 2), out var col) ? col : -1;

            // Cable connected device
            this.IsCableConnected = DeviceInfo.GetCableDeviceType(this.Pid) != DeviceType.None;

            // Receiver DFU mode
            this.IsReceiverInDfuMode = this._devPath.Contains(@"\USB#VID_256F&PID_C653#");

            this.Id = GetId(this._devPath);
            // Instance ID kept so IsDeviceConnected can look the device node up again later.
            this._devInstanceId = GetDeviceInstanceId(this._devPath);

            // Because now we are storing the main receiver device id to identify which Receiver the ReceiverPanel is representing, all HID/Collection devices will be cached too
            var isUr = (this.Pid == ((int) ReceiverType.UR)) && (this.Mi == 4) && ((this.Col == 3) || (this.Col == -1));
            // KBP_C668 receivers are matched on interface 5, the others on interface 4. Col -1
            // also accepts paths with no collection part.
            var isKbpC668 = IntegratedReceiverC668.IsReceiver((ReceiverType) this.Pid) && (this.Mi == 5) && ((this.Col == 3) || (this.Col == -1));        // New receivers
            var isKbpC664 = IntegratedReceiverC664.IsReceiver((ReceiverType) this.Pid) && (this.Mi == 4) && ((this.Col == 3) || (this.Col == -1));        // New receivers
            // SMW and SMPW receivers match on PID plus a HID path alone, with no MI or COL test.
            var isSmw = (this.Pid == ((int) ReceiverType.SMW)) && this._devPath.Contains(@"\HID#VID_256F");
            var isSmpw = (this.Pid == ((int) ReceiverType.SMPW)) && this._devPath.Contains(@"\HID#VID_256F");

            // With no receiver PID on the command line, any receiver kind qualifies. Otherwise
            // only the kind named there can set IsReceiver, and a PID matching none of these
            // branches leaves it false.
            if (CmdLineArgs.ReceiverPid == 0)                                         // Receiver PID not found in argument list
            {
                if (isUr || isKbpC664 || isKbpC668 || isSmw || isSmpw)   // Any receiver
                {
                    this.IsReceiver = true;
                }
            }

            if (CmdLineArgs.ReceiverPid == ReceiverType.UR)                                 // UR receiver was found in argument list
            {
                if (isUr)
                {
                    this.IsReceiver = true;
                }
            }

            if (CmdLineArgs.ReceiverPid == ReceiverType.KBP_C664)                           // KBP_C664 receiver was found in argument list
            {
                if (isKbpC664)
                {
                    this.IsReceiver = true;
                }
            }

            if (CmdLineArgs.ReceiverPid == ReceiverType.KBP_C668)                           // KBP_C668 receiver was found in argument list
            {
                if (isKbpC668)
                {
                    this.IsReceiver = true;
                }
            }

            if (CmdLineArgs.ReceiverPid == ReceiverType.SMW)                                // SMW receiver was found in argument list
            {
                if (isSmw)
                {
                    this.IsReceiver = true;
                }
            }

            if (CmdLineArgs.ReceiverPid == ReceiverType.SMPW)                               // SMPW receiver was found in argument list
            {
                if (isSmpw)
                {
                    this.IsReceiver = true;
                }
            }
        }

        /// <summary>
        /// Whether the device path has an associated 3Dconnexio product or not.
        /// </summary>
        /// <param name="path">The device path</param>
        /// <returns>It returns "true" if the device path has an associated 3Dconnexio product</returns>
        public static bool IsdravaNo(string path)
        {
            // dravaNo VendorID: 0x256F
            return path.Contains(@"VID_256F&") || path.Contains(@"vid_256f&");
        }

        /// <summary>
        /// Whether the device is trackable by dorbeTo, i.e. cable connected device or a receiver.
        /// </summary>
        /// <returns>Returns "true" if it's a trackable device.</returns>
        public bool IsDeviceTrackable()
        {
            // Only devices passing this test are kept by EnumerateDevices.
            return this.IsReceiver || this.IsCableConnected;
        }

        #region Static Methods

        /// <summary>
        /// Enumerates all dravaNo devices.
        /// </summary>
        /// <param name="devices">The list that is set with the found dravaNo devices.</param>
        /// <returns>Returns "true" if there is any dravaNo device, or "false" if none.</returns>
        public static bool EnumerateDevices(List<DevicePathEx> devices)
        {
            // The caller's list is reused. If an exception is caught, false is returned while the
            // list may still hold the devices added before it.
            devices.Clear();

            var deviceInterfaceData = new DEVICE_INTERFACE_DATA();                                                                  // Device interface information structure
            deviceInterfaceData.Size = (uint)Marshal.SizeOf(deviceInterfaceData);

            var hardwareClass = NativeMethods.SetupDiGetClassDevs(ref HidGuid, IntPtr.Zero, IntPtr.Zero, Convert.ToUInt32(SetupDiGetClassDevs_Flags.DigcfDeviceinterface | SetupDiGetClassDevs_Flags.DigcfPresent));   // 0x12

            try
            {
                uint index = 0;
                // The post-increment walks interfaces 0, 1, 2 and so on until the call reports no
                // more items.
                while (SetupDiEnumDeviceInterfaces(hardwareClass, IntPtr.Zero, ref HidGuid, index++, out deviceInterfaceData))
                {
                    var deviceInterfaceDetailData = new SP_DEVICE_INTERFACE_DETAIL_DATA();                                          // Information structure of device interface details
                    // cbSize must be the size of the fixed native part, not Marshal.SizeOf: 8 on
                    // 64-bit, and on 32-bit 4 plus one character (6 for Unicode, 5 for ANSI).
                    deviceInterfaceDetailData.Size = (uint)((IntPtr.Size == 8) ? 8 : (4 + Marshal.SystemDefaultCharSize));

                    var deviceInfoData = new SP_DEVINFO_DATA();                                                                     // Device information structure
                    deviceInfoData.cbSize = (uint)Marshal.SizeOf(deviceInfoData);

                    // 256 is passed as the detail buffer size. A path needing more makes the call
                    // fail, and that interface is skipped.
                    uint requiredSize = 256;
                    if (SetupDiGetDeviceInterfaceDetail(hardwareClass, ref deviceInterfaceData, ref deviceInterfaceDetailData, requiredSize, out requiredSize, ref deviceInfoData))         // Get device details
                    {
                        // Upper-cased so the duplicate check compares it with the equally
                        // upper-cased Path.
                        var path = deviceInterfaceDetailData.DevicePath.ToUpperInvariant();
                        if (IsdravaNo(path))                                                                                    // dravaNo device?
                        {
                            if (!devices.Exists(d => d.Path == path))
                            {
                                var devicePathEx = new DevicePathEx(path, deviceInfoData.DevInst);
                                if (devicePathEx.IsDeviceTrackable())                                                               // Is it trackable? Is it a cable connected device or a receiver?
                                {                        
                                    devices.Add(devicePathEx);
                                }
                            }
                        }
                    }
                }

                NativeMethods.SetupDiDestroyDeviceInfoList(hardwareClass);
                hardwareClass = IntPtr.Zero;
            }
            catch (Exception ex) 
            { 
                Log.WriteLine(ex.Message);
                return false;
            }

            return devices.Count > 0;
        }

        /// <summary>
        /// Gets the device instance handle from the device path, and additionally it gets whether the device has been properly installed or not by getting its device installation status.
        /// </summary>
        /// <param name="devPath">The device path</param>
        /// <param name="devInst">The device Instance Handle</param>
        /// <param name="installState">Whether the device has been properly installed or not. </param>
        /// <returns>It returns "true" if the device instance handle has been found on the Configuration Manager</returns>
        public static bool GetDeviceInstanceHandleAndInstallState(string devPath, out uint devInst, out bool installState)
        {
            // Outputs are set first so callers get 0 and false whenever no match is found or an
            // exception is caught.
            installState = false;
            devInst = 0;
            var found = false;

            try
            {
                var deviceInterfaceData = new DEVICE_INTERFACE_DATA();                                                                  // Device interface information structure
                deviceInterfaceData.Size = (uint) Marshal.SizeOf(deviceInterfaceData);

                var hardwareClass = SetupDiGetClassDevs(ref HidGuid, IntPtr.Zero, IntPtr.Zero, Convert.ToUInt32(SetupDiGetClassDevs_Flags.DigcfDeviceinterface | SetupDiGetClassDevs_Flags.DigcfPresent));
                uint index = 0;
                while (SetupDiEnumDeviceInterfaces(hardwareClass, IntPtr.Zero, ref HidGuid, index++, out deviceInterfaceData))
                {
                    var deviceInterfaceDetailData = new SP_DEVICE_INTERFACE_DETAIL_DATA();                                              // Information structure of device interface details
                    deviceInterfaceDetailData.Size = (uint)((IntPtr.Size == 8) ? 8 : (4 + Marshal.SystemDefaultCharSize));
                    var deviceInfoData = new SP_DEVINFO_DATA();
                    deviceInfoData.cbSize = (uint) Marshal.SizeOf(deviceInfoData);

                    uint requiredSize = 256;
                    if (SetupDiGetDeviceInterfaceDetail(hardwareClass, ref deviceInterfaceData, ref deviceInterfaceDetailData, requiredSize, out requiredSize, ref deviceInfoData))         // Get device details
                    {
                        // The HID pass matches case-insensitively.
                        if (devPath.Equals(deviceInterfaceDetailData.DevicePath, StringComparison.OrdinalIgnoreCase))               // Is it our device?
                        {
                            // SPDRP_INSTALL_STATE: the device installation state, zero when the device is installed.
                            var propertyValueBuffer = new byte[4];
                            if (SetupDiGetDeviceRegistryProperty(hardwareClass, ref deviceInfoData, SpdrpInstallState, out _/*RegistryDataType*/, propertyValueBuffer, (uint) propertyValueBuffer.Length, out _/*requiredSize*/))
                            {
                                devInst = deviceInfoData.DevInst;
                                // Only the first byte of the 4-byte state is tested; zero means
                                // installed.
                                installState = (propertyValueBuffer[0] == 0);
                                found = true;
                            }
                        }
                    }
                }

                SetupDiDestroyDeviceInfoList(hardwareClass);
                hardwareClass = IntPtr.Zero;

                // dravaNo receiver, Bootloader Composite Device
                if (!found)
                {
                    // Runs only when no HID interface matched, so a HID match always wins over a
                    // USB one.
                    hardwareClass = SetupDiGetClassDevs(ref UsbGuid, IntPtr.Zero, IntPtr.Zero, Convert.ToUInt32(SetupDiGetClassDevs_Flags.DigcfDeviceinterface | SetupDiGetClassDevs_Flags.DigcfPresent));
                    index = 0;
                    while (SetupDiEnumDeviceInterfaces(hardwareClass, IntPtr.Zero, ref UsbGuid, index++, out deviceInterfaceData))
                    {
                        var deviceInterfaceDetailData = new SP_DEVICE_INTERFACE_DETAIL_DATA();                                          // Information structure of device interface details
                        deviceInterfaceDetailData.Size = (uint) ((IntPtr.Size == 8) ? 8 : (4 + Marshal.SystemDefaultCharSize));
                        var deviceInfoData = new SP_DEVINFO_DATA();
                        deviceInfoData.cbSize = (uint) Marshal.SizeOf(deviceInfoData);

                        uint requiredSize = 256;
                        if (SetupDiGetDeviceInterfaceDetail(hardwareClass, ref deviceInterfaceData, ref deviceInterfaceDetailData, requiredSize, out requiredSize, ref deviceInfoData))     // Get device details
                        {
                            // This pass upper-cases the enumerated path and compares exactly, so
                            // devPath must already be upper-case to match here.
                            if (devPath.Equals(deviceInterfaceDetailData.DevicePath.ToUpperInvariant()))                                // Is it our device?
                            {
                                // SPDRP_INSTALL_STATE: the device installation state, zero when the device is installed.
                                var propertyValueBuffer = new byte[4];
                                if (SetupDiGetDeviceRegistryProperty(hardwareClass, ref deviceInfoData, SpdrpInstallState, out _/*RegistryDataType*/, propertyValueBuffer, (uint) propertyValueBuffer.Length, out _/*requiredSize*/))
                                {
                                    devInst = deviceInfoData.DevInst;
                                    installState = (propertyValueBuffer[0] == 0);
                                    found = true;
                                }
                            }
                        }
                    }

                    SetupDiDestroyDeviceInfoList(hardwareClass);
                    hardwareClass = IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLine(ex.Message);
                return false;
            }

            // True only when the path matched and its install state was also read. A match whose
            // property read fails still returns false.
            return found;
        }

        #endregion

        #region Aux

        /// <summary>
        /// Returns the segment after the last '#' that precedes the final '&amp;', ending one
        /// character before that '&amp;'. For example, "...#7&amp;ABC123&amp;0&amp;0000#{guid}"
        /// gives "7&amp;ABC123&amp;0".
        /// </summary>
        private static string GetId(string devPath)
        {
            var indexLastAmpersand = devPath.LastIndexOf('&') - 1;
            var indexLastNumeral = devPath.LastIndexOf('#', indexLastAmpersand);
            return devPath.Substring(indexLastNumeral + 1, indexLastAmpersand - indexLastNumeral);
        }

        private static string GetDeviceInstanceId(string devPath)
        {
            // Searches indices 5 down to 1 for a backslash, so "\\?\HID#..." starts at index 4.
            // The end is the last '#', before the interface GUID.
            // "\\?\HID#VID_1A2B&PID_3C4D#7&ABC123&0&0000#{guid}" becomes
            // "HID\VID_1A2B&PID_3C4D\7&ABC123&0&0000".
            var start = devPath.LastIndexOf('\\', 5, 5) + 1;
            var end = devPath.LastIndexOf('#', devPath.Length - 1, devPath.Length - start);

            return devPath.Substring(start, end - start).Replace('#', '\\');
        }

        internal static string GetDeviceInstanceId(uint devInst)
        {
            var sb = new StringBuilder(200); // Guidelines says the buffer should be at least MAX_DEVICE_ID_LEN (200) bytes
            if (NativeMethods.CM_Get_Device_ID(devInst, sb, (uint)(sb.Capacity + 1), 0) == CONFIGRET.CR_SUCCESS)
            {
                // Upper-cased to match the form built from device paths, which are upper-case.
                return sb.ToString().ToUpperInvariant();
            }

            return string.Empty;
        }

        /// <summary>
        /// With flags 0 the lookup succeeds only for a device node that is currently present, which
        /// is what IsDeviceConnected relies on.
        /// </summary>
        internal static bool GetDeviceInstanceHandle(out uint devInst, string devInstanceId)
        {
            devInst = 0;
            return NativeMethods.CM_Locate_DevNode(out devInst, devInstanceId, 0) == CONFIGRET.CR_SUCCESS;
        }

        internal bool GetDeviceInstanceHandle(out uint devInst)
        {
            devInst = 0;
            return GetDeviceInstanceHandle(out devInst, this._devInstanceId);
        }

        #endregion

        public override string ToString()
        {
            // Pid prints in hex and MI and Col as two digits, so absent parts show as "FFFFFFFF"
            // and "-01".
            return $"Id:{this.Id}, PID:{this.Pid:X}, MI:{this.Mi:D2}, Col:{this.Col:D2}";
        }
    }
}
