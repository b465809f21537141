/*
 * Parses a HID interface path into vendor, product, interface and collection numbers and
 * classifies it as a cable-connected device or one of two receiver kinds. EnumerateDevices walks
 * the present HID interfaces through SetupAPI and keeps the trackable ones that pass IsdravaNo.
 * GetDeviceInstanceHandleAndInstallState looks up a single path the same way. An instance id
 * derived from the path is stored so that IsDeviceConnected can ask the configuration manager, on
 * each read, whether the device node is still present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace _dorbeTo
{
    public class DevicePathEx
    {
        public int Vid { get; private set; }
        public int Pid { get; private set; }
        public int Mi { get; private set; }
        public int Col { get; private set; }
        public string Id { get; private set; }
        public string Path { get { return _devPath; } }
        public uint DevInst { get { return _devInst; } }
        public bool IsCableConnected { get; private set; }
        public bool IsConnectedToDR { get; private set; }
        public bool IsConnectedToUR { get; private set; }
        public bool IsDR { get; private set; }
        public bool IsUR { get; private set; }
        public bool IsReceiver { get; private set; }
        /// <summary>
        /// Queried again on every access, so it reflects presence now rather than at construction.
        /// </summary>
        public bool IsDeviceConnected { get { uint devInst; return GetDeviceInstanceHandle(out devInst, _devInstanceId); } }

        public DevicePathEx(string devicePath, uint devInst)
        {
            // Upper-casing lets the "VID_" and "&PID_" searches and later path comparisons ignore
            // case.
            _devPath = devicePath.ToUpper();
            _devInst = devInst;

            int n;
            var p = _devPath.IndexOf("VID_");
            // For example, "\\?\HID#VID_1234&PID_ABCD&MI_02&COL03#7&1A&0&0002#{X}" gives Vid
            // 0x1234, Pid 0xABCD, Mi 2 and Col 3. VID and PID are four hex digits, MI and COL two
            // decimal digits, and a missing or unparsable field becomes -1.
            Vid = (p >= 0 && int.TryParse(_devPath.Substring(p + 4, 4), NumberStyles.AllowHexSpecifier, null, out n)) ? n : -1;

            p = _devPath.IndexOf("&PID_");
            Pid = (p >= 0 && int.TryParse(_devPath.Substring(p + 5, 4), NumberStyles.AllowHexSpecifier, null, out n)) ? n : -1;

            p = _devPath.IndexOf("&MI_");
            Mi = (p >= 0 && int.TryParse(_devPath.Substring(p + 4, 2), out n)) ? n : -1;

            p = _devPath.IndexOf("&COL");
            Col = (p >= 0 && int.TryParse(_devPath.Substring(p + 4, 2), out n)) ? n : -1;

            // A cable-connected device is one whose PID is itself a defined DeviceType value.
            IsCableConnected = Enum.IsDefined(typeof(DeviceType), Pid);
            // IsDR and IsConnectedToDR always get the same value, and CmdLineArgs.UROnly forces
            // both to false.
            IsConnectedToDR = IsDR = !CmdLineArgs.UROnly && Pid != (int)ReceiverType.UR && Enum.IsDefined(typeof(ReceiverType), Pid);
            IsConnectedToUR = Pid == (int)ReceiverType.UR && Col == 2;
            // Col -1 admits paths that have no collection part.
            IsUR = Pid == (int)ReceiverType.UR && Mi == 4 && (Col == 3 || Col == -1);
            IsReceiver = IsDR || IsUR;
            Id = GetId(_devPath);
            _devInstanceId = GetDeviceInstanceId(_devPath);
        }

        public static bool IsdravaNo(string path)
        {
            // Both letter cases are checked because callers may pass paths that were not
            // upper-cased.
            return path.Contains("VID_256F&") || path.Contains("vid_256f&");
        }

        public bool IsDeviceTrackable()
        {
            return IsReceiver || IsCableConnected;
        }

        public static bool EnumerateDevices(List<DevicePathEx> devices)
        {
            // The caller's list is cleared and refilled. The result is true only if at least one
            // trackable device was found, and false on any exception.
            devices.Clear();
            var devInfo = NativeMethods.SetupDiGetClassDevs(ref NativeMethods.HidGuid, IntPtr.Zero, IntPtr.Zero, NativeMethods.DIGCF_DEVICEINTERFACE | NativeMethods.DIGCF_PRESENT);
            var data = new NativeMethods.DEVICE_INTERFACE_DATA();
            data.Size = (uint)Marshal.SizeOf(data);
            try
            {
                // The i++ inside the call advances the index; the loop stops when
                // SetupDiEnumDeviceInterfaces finds no more interfaces.
                for (uint i = 0; NativeMethods.SetupDiEnumDeviceInterfaces(devInfo, IntPtr.Zero, ref NativeMethods.HidGuid, i++, out data); )
                {
                    var detailData = new NativeMethods.SP_DEVICE_INTERFACE_DETAIL_DATA();
                    // cbSize must be the native header size, which is 8 on 64-bit and 4 plus one
                    // character on 32-bit, not the managed struct size.
                    detailData.Size = (uint)(IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
                    var devData = new NativeMethods.SP_DEVINFO_DATA();
                    devData.cbSize = (uint)Marshal.SizeOf(devData);
                    var requiredSize = 256u;

                    // A path already in the list, compared exactly, is not added twice.
                    if (NativeMethods.SetupDiGetDeviceInterfaceDetail(devInfo, ref data, ref detailData, requiredSize, out requiredSize, ref devData) &&
                        IsdravaNo(detailData.DevicePath) && !devices.Exists(d => (d.Path == detailData.DevicePath)))
                    {
                        var devPathEx = new DevicePathEx(detailData.DevicePath, devData.DevInst);
                        if (devPathEx.IsDeviceTrackable())
                        {
                            devices.Add(devPathEx);
                        }
                    }
                }

                NativeMethods.SetupDiDestroyDeviceInfoList(devInfo);
            }
            catch (Exception exception)
            {
                Log.WriteLine(exception.Message);
                return false;
            }
            return devices.Count > 0;
        }

        public static bool GetDeviceInstanceHandleAndInstallState(string devPath, out uint devInst, out bool installState)
        {
            installState = false;
            devInst = 0;
            var retVal = false;
            try
            {
                var devInfo = NativeMethods.SetupDiGetClassDevs(ref NativeMethods.HidGuid, IntPtr.Zero, IntPtr.Zero, NativeMethods.DIGCF_DEVICEINTERFACE | NativeMethods.DIGCF_PRESENT);
                var data = new NativeMethods.DEVICE_INTERFACE_DATA();
                data.Size = (uint)Marshal.SizeOf(data);
                for (uint i = 0; NativeMethods.SetupDiEnumDeviceInterfaces(devInfo, IntPtr.Zero, ref NativeMethods.HidGuid, i++, out data); )
                {
                    var detailData = new NativeMethods.SP_DEVICE_INTERFACE_DETAIL_DATA();
                    detailData.Size = (uint)(IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
                    var devData = new NativeMethods.SP_DEVINFO_DATA();
                    devData.cbSize = (uint)Marshal.SizeOf(devData);
                    var requiredSize = 256u;

                    if (NativeMethods.SetupDiGetDeviceInterfaceDetail(devInfo, ref data, ref detailData, requiredSize, out requiredSize, ref devData) &&
                        devPath.Equals(detailData.DevicePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        uint bufferType;
                        int bufferSize = 4;
                        var buffer = new byte[bufferSize];
                        // SPDRP_INSTALL_STATE is read as a 4-byte value, and a first byte of 0 is
                        // the installed state. If several interfaces match, the last one decides.
                        if (NativeMethods.SetupDiGetDeviceRegistryProperty(devInfo, ref devData, 0x22u /* SPDRP_INSTALL_STATE */, out bufferType, buffer, (uint)bufferSize, out requiredSize))
                        {
                            devInst = devData.DevInst;
                            installState = (buffer[0] == 0);
                            retVal = true;
                        }
                    }
                }

                NativeMethods.SetupDiDestroyDeviceInfoList(devInfo);
            }
            catch (Exception exception)
            {
                Log.WriteLine(exception.Message);
                return false;
            }

            return retVal;
        }

        private static string GetId(string devPath)
        {
            // For "...#7&1A&0&0002#{X}", p1 sits just before the last '&' and p0 on the '#' before
            // "7", which gives "7&1A&0".
            var p1 = devPath.LastIndexOf('&') - 1;
            var p0 = devPath.LastIndexOf('#', p1);
            return devPath.Substring(p0 + 1, p1 - p0);
        }

        private static string GetDeviceInstanceId(string devPath)
        {
            // For "\\?\HID#VID_1234&PID_ABCD#7&1A&0&0002#{X}", p0 is just after "\\?\" and p1 is
            // on the last '#', which gives "HID\VID_1234&PID_ABCD\7&1A&0&0002".
            var p0 = devPath.LastIndexOf('\\') + 1;
            var p1 = devPath.LastIndexOf('#', devPath.Length - 1, devPath.Length - p0);
            return devPath.Substring(p0, p1 - p0).Replace('#', '\\');
        }

        internal static string GetDeviceInstanceId(uint devInst)
        {
            var buffer = new System.Text.StringBuilder(200); // CM_MAX_DEVICE_ID_LEN
            // Returns the upper-cased instance id when the call returns 0 (CR_SUCCESS), and
            // string.Empty otherwise.
            if ((int)NativeMethods.CM_Get_Device_ID(devInst, buffer, (uint)buffer.Capacity + 1, 0) == 0)
            {
                return buffer.ToString().ToUpper();
            }
            else
            {
                return string.Empty;
            }
        }

        internal static bool GetDeviceInstanceHandle(out uint devInst, string devInstanceId)
        {
            devInst = 0;
            // Returns true only when the configuration manager locates a device node with this
            // instance id.
            return (NativeMethods.CM_Locate_DevNode(out devInst, devInstanceId, 0) == NativeMethods.CONFIGRET.CR_SUCCESS);
        }

        internal bool GetDeviceInstanceHandle(out uint devInst)
        {
            devInst = 0;
            return GetDeviceInstanceHandle(out devInst, _devInstanceId);
        }

        public override string ToString()
        {
            // A missing PID prints as "FFFFFFFF", and a missing MI or COL prints as "-01".
            return string.Format("Id:{0}, PID:{1:X}, MI:{2:D2}, Col:{3:D2}", Id, Pid, Mi, Col);
        }

        private readonly string _devPath;
        private readonly string _devInstanceId;
        private readonly uint _devInst;
    }
}
