/*
 * Holds one device's type, its optional slot and serial number, and its HID and mouse interface
 * paths with their instance handles. The paths and handles are set after construction. Static
 * helpers decide which types count as mice and map a type to a display name.
 */
using System.Collections.Generic;

namespace _dorbeTo
{
    public class DeviceInfo
    {
        public DeviceType Type { get; private set; }

        /// <summary>
        /// Only these four types return true; DeviceContext uses the result to decide whether to
        /// register raw mouse input.
        /// </summary>
        public static bool IsMouseType(DeviceType type)
        {
            switch (type)
            {
                case DeviceType.Euclid:
                case DeviceType.Euclid6:
                case DeviceType.CMPW:
                case DeviceType.CMW:
                    return true;
                default:
                    return false;
            }
        }
        public bool IsMouse { get { return IsMouseType(Type); } }
        public int SlotIndex { get; private set; }
        public string SerialNumber { get; private set; }
        public DevicePathEx DevicePath
        {
            get { return _devPath; }
            set { _devPath = value; }
        }
        public string Id { get { return _devPath.Id; } }
        public uint DevInst { get { return _devInst; }  set { _devInst = value; } }
        public DevicePathEx DevicePathMouse
        {
            get { return _devPathMouse; }
            set { _devPathMouse = value; }
        }
        public uint DevInstMouse { get { return _devInstMouse; } set { _devInstMouse = value; } }

        /// <summary>
        /// slotIndex is -1 when no slot is given.
        /// </summary>
        public DeviceInfo(DeviceType type, string serialNumber = "", int slotIndex = -1)
        {
            Type = type;
            SlotIndex = slotIndex;
            SerialNumber = serialNumber;
        }

        private DevicePathEx _devPath;
        private uint _devInst;
        private DevicePathEx _devPathMouse;
        private uint _devInstMouse;

        private static IDictionary<DeviceType, string> _deviceNames = new Dictionary<DeviceType, string>()
        {
            { DeviceType.SMW, "SpaceMouse Wireless" },
            { DeviceType.SMPW, "SpaceMouse Pro Wireless" },
            { DeviceType.Euclid, "CadMouse Wireless" },
            { DeviceType.Euclid6, "Euclid 6" },
            { DeviceType.CMPW, "Euclid 3" },
            { DeviceType.CMW, "CadMouse Wireless" }
        };

        public static string GetDeviceName(DeviceType type)
        {
            // Types without an entry fall back to the enum value in hex, padded to the width of
            // the underlying type; for example, 0x1234 on an int-backed enum gives "00001234".
            var name = type.ToString("X");
            if (_deviceNames.ContainsKey(type))
            {
                name = _deviceNames[type];
            }
            return name;
        }

     }
}
