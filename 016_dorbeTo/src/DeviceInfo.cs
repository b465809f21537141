/*
 * Describes one device: its DeviceType, serial number, slot index, and several device paths and
 * instance numbers that other code sets through the setters. Static helpers sort a type into
 * generic, SpaceMouse, mouse and keyboard groups, map a cable product id to a type, and give a
 * display name. The instance properties forward to these helpers with Type.
 */
using System;
using System.Collections.Generic;

namespace _dorbeTo
{
	/// <summary>
	/// SpaceExplorer and SpaceNavigator have the same values as SMW and SMPW. They therefore
	/// compare equal to them, share their names and group membership, and ToString may print either
	/// name.
	/// </summary>
	public enum DeviceType
	{
		None = -1,
		CM = 0,
		NP = 1,
		Undetermined = 2,
		SMW = 3,
		SMPW = 4,
		CMCW = 5,
		CMPW = 6,
		CMPWL = 7,
		CMW = 8,
		KBP_C664 = 9,
		KBP_C668 = 10,
		NPP = 11,
		SMWBE = 12,
		SMPWBE = 13,
		// What the dedicated receivers of these two kinds pair.
		SpaceExplorer = SMW,
		SpaceNavigator = SMPW
	}

	public class DeviceInfo
	{
		/// <summary>
		/// KBP_C664 and KBP_C668 share one name, as do SMW and SMWBE, and SMPW and SMPWBE, so a
		/// name alone does not identify a type.
		/// </summary>
		private static IDictionary<DeviceType, string> _deviceNames = new Dictionary<DeviceType, string>()
		{
			{ DeviceType.CM, "CadMouse" },
			{ DeviceType.NP, "Numpad" },
			{ DeviceType.Undetermined, "Undetermined" },
			{ DeviceType.SMW, "SpaceMouse Wireless" },
			{ DeviceType.SMPW, "SpaceMouse Pro Wireless" },
			{ DeviceType.CMCW, "CadMouse Compact Wireless" },
			{ DeviceType.CMPW, "CadMouse Pro Wireless" },
			{ DeviceType.CMPWL, "CadMouse Pro Wireless Left" },
			{ DeviceType.CMW, "CadMouse Wireless" },
			{ DeviceType.KBP_C664, "Keyboard Pro" },
			{ DeviceType.KBP_C668, "Keyboard Pro" },
			{ DeviceType.NPP, "Numpad Pro" },
			{ DeviceType.SMWBE, "SpaceMouse Wireless" },
			{ DeviceType.SMPWBE, "SpaceMouse Pro Wireless" }
		};

		/// <summary>
		/// Product ids of the devices that can be connected by cable.
		/// </summary>
		private static IDictionary<int, DeviceType> _cableProductIds = new Dictionary<int, DeviceType>()
		{
			{ 0xC62E, DeviceType.SMW },
			{ 0xC631, DeviceType.SMPW },
			{ 0xC650, DeviceType.CM }
		};

		private DevicePathEx _devPath;
		private uint _devInst;

		public DeviceType Type
		{
			get;
			set;
		}

		/// <summary>
		/// Compares the numeric value, so None (-1), CM, NP and Undetermined count as generic and
		/// every later type does not.
		/// </summary>
		public static bool IsGenericType(DeviceType type)
		{
			return (int)type < 3;
		}
		
		public static bool IsSpaceMouseType(DeviceType type)
		{
			return type == DeviceType.SMW || type == DeviceType.SMPW || type == DeviceType.SMWBE || type == DeviceType.SMPWBE;
		}
		
		/// <summary>
		/// Undetermined and None belong to none of the SpaceMouse, mouse or keyboard groups, and
		/// the two KBP types are not in the keyboard group.
		/// </summary>
		public static bool IsMouseType(DeviceType type)
		{
			return type == DeviceType.CM || type == DeviceType.CMCW || type == DeviceType.CMPWL || type == DeviceType.CMPW || type == DeviceType.CMW;
		}
		
		public static bool IsKeyboardType(DeviceType type)
		{
			return type == DeviceType.NP || type == DeviceType.NPP;
		}

		public bool IsSpaceMouse
		{
			get { return IsSpaceMouseType(Type); }
		}

		public bool IsMouse
		{
			get { return IsMouseType(Type); }
		}

		public bool IsKeyboard
		{
			get { return IsKeyboardType(Type); }
		}

		public bool IsGeneric
		{
			get { return IsGenericType(Type); }
		}

		public int SlotIndex
		{
			private set;
			get;
		}

		public string SerialNumber
		{
			set;
			get;
		}

		public DevicePathEx DevicePath
		{
			get
			{
				return _devPath;
			}
			set
			{
				_devPath = value;
			}
		}

		public string Id
		{
			get { return _devPath.Id; }
		}

		public uint DevInst
		{
			get
			{
				return _devInst;
			}
			set
			{
				_devInst = value;
			}
		}

		public DevicePathEx DevicePathHID
		{
			get;
			set;
		}

		public DevicePathEx DevicePathConsumer
		{
			get;
			set;
		}

		public uint DevInstMouse
		{
			get;
			set;
		}

		/// <summary>
		/// Without arguments, SlotIndex is -1 and SerialNumber is an empty string.
		/// </summary>
		public DeviceInfo(DeviceType type, string serialNumber = "", int slotIndex = -1)
		{
			Type = type;
			SlotIndex = slotIndex;
			SerialNumber = serialNumber;
		}

		/// <summary>
		/// The type of a device connected by cable, None for any other product id.
		/// </summary>
		public static DeviceType GetCableDeviceType(int productId)
		{
			// For example, 0xC631 gives SMPW; any id not among the three entries gives None.
			return _cableProductIds.TryGetValue(productId, out var type) ? type : DeviceType.None;
		}

		public static string GetDeviceName(DeviceType type)
		{
			// The fallback is the enum value in hexadecimal, so every type gets a non-empty name;
			// for example, None gives FFFFFFFF.
			string name = type.ToString("X");
			if (_deviceNames.ContainsKey(type))
			{
				name = _deviceNames[type];
			}
			return name;
		}
	}
}
