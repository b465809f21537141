using System;
using System.Text;
using System.Windows.Forms;

/*
 * HIDUsageIDTable.cs
 * 
 * Contains mapping table of HID Usage ID (https://www.usb.org/sites/default/files/hut1_21.pdf)
 *  to official Microsoft Scan Code (keyboard_scan_code_specification.doc)
*/

namespace _telraNo
{
    /// <summary>
    /// This is a static lookup over HIDUsageIDTable. Every method scans the table from the start,
    /// and every miss gives 0, Keys.None, or a hex string, never an exception.
    /// </summary>
    static class HIDUsageTable
    {
        /*
        * Functions to convert between various keycodes/scancodes
        *   VK : Win32 API VK_xxx (Virtual key codes)
        *   Scan: same as MSFT spec Scan Codes, extended keys carry the 0xE0 prefix in the upper byte
        *   KeyCode: .NET Key codes - https://docs.microsoft.com/en-us/dotnet/api/system.windows.forms.keys
        * Usage: HIDUsageIDToScanCode(0x09 - F) => 0x21, ScanCodeToHIDUsageID(0x21) = 0x09 etc
        */

        private const uint MAPVK_VK_TO_VSC = 0;
        /// <summary>
        /// MapVirtualKeyEx translates scan code to VK with this, used on versions below 6.
        /// </summary>
        private const uint MAPVK_VSC_TO_VK = 1;
        /// <summary>
        /// MapVirtualKeyEx translates scan code to VK with this, accepting the 0xE0 prefix.
        /// </summary>
        private const uint MAPVK_VSC_TO_VK_EX = 3;
        /// <summary>
        /// MapVirtualKeyEx translates VK to scan code with this, returning the 0xE0 prefix for
        /// extended keys.
        /// </summary>
        private const uint MAPVK_VK_TO_VSC_EX = 4;

        /// <summary>
        /// The upper byte holds the 0xE0 extended prefix. For example, 0xE052 is Insert, while the
        /// plain 0x52 is keypad 0.
        /// </summary>
        private const uint EXTENDED_SCANCODE_PREFIX = 0xE000;
        /// <summary>
        /// This tests for any prefix byte. It only checks bits 8-15, so higher bits such as the
        /// upper half of Pause are not looked at on their own.
        /// </summary>
        private const uint EXTENDED_SCANCODE_MASK = 0xFF00;
        /// <summary>
        /// This is bit 24 of the GetKeyNameText argument, the extended-key flag.
        /// </summary>
        private const uint KEYNAME_EXTENDED_FLAG = 0x1000000;
        /// <summary>
        /// This is the buffer length in characters, shared by the allocation and the API call.
        /// </summary>
        private const int KEYNAME_BUFFER_SIZE = 260;

        public static uint ScanCodeToHIDUsageID(uint scanCode)
        {
            // The search is linear and the first match wins. Scan code 0 matches the "None" row
            // first, so this returns 0 without logging for usages whose scan code is 0.
            foreach (HIDUsageIDTable_Entry entry in HIDUsageIDTable)
            {
                // The comparison is exact. A scan code without its 0xE0 prefix, such as 0x47,
                // finds keypad 7 rather than Home.
                if (entry.ScanCode == scanCode)
                    return entry.HIDUsageID;
            }
            // Logging happens only for a scan code that has no row. The result 0 is the same value
            // that the "None" row itself maps to.
            Log.Message(string.Format("Error getting HID Usage ID for scanCode {0:X}", scanCode), false);
            // 0 is both the "not found" result and the usage ID of the "None" row, so callers
            // cannot tell the two apart.
            return 0;
        }

        public static uint HIDUsageIDToScanCode(uint usageID)
        {
            foreach (HIDUsageIDTable_Entry entry in HIDUsageIDTable)
            {
                // Usage IDs are unique in the table, so the first match is the only one. An
                // unknown ID gives 0, and so does any row whose scan code is 0.
                if (entry.HIDUsageID == usageID)
                    return entry.ScanCode;
            }
            return 0;
        }

        public static uint VKToHIDUsageID(uint vk)
        {
            // The _EX mapping returns extended keys with the 0xE0 prefix in the upper byte, which
            // is the form the table stores.
            uint mapType = MAPVK_VK_TO_VSC_EX;
            // Versions below 6 use the plain mapping, which never sets the 0xE0 prefix. Only the
            // navigation keys in the switch below get the prefix added back, so other extended
            // keys on those systems will not match their table rows.
            if (Environment.OSVersion.Version.Major < 6)
                mapType = MAPVK_VK_TO_VSC;
            // GetKeyboardLayout(0) reads the layout of the calling thread, so a layout switch on
            // another thread is not reflected here.
            uint scanCode = NativeMethods.MapVirtualKeyEx(vk, mapType, NativeMethods.GetKeyboardLayout(0));

            // Navigation keys share their scan codes with the keypad, mark them as extended
            switch (vk)
            {
                case 0x2D: // Insert
                case 0x24: // Home
                case 0x21: // PageUp
                case 0x2E: // Delete
                case 0x23: // End
                case 0x22: // PageDown
                case 0x27: // Right
                case 0x25: // Left
                case 0x28: // Down
                case 0x26: // Up
                    scanCode |= EXTENDED_SCANCODE_PREFIX;
                    break;
            }
            // A VK that maps to no table row returns 0 here and is logged by ScanCodeToHIDUsageID.
            return ScanCodeToHIDUsageID(scanCode);
        }

        public static Keys HIDUsageIDToKeysEnum(uint usageID)
        {
            foreach (HIDUsageIDTable_Entry entry in HIDUsageIDTable)
            {
                if (entry.HIDUsageID == usageID)
                {
                    // The _EX mapping takes scan codes that carry the 0xE0 prefix, such as 0xE047.
                    // Versions below 6 fall back to the plain mapping.
                    uint mapType = MAPVK_VSC_TO_VK_EX;
                    if (Environment.OSVersion.Version.Major < 6)
                        mapType = MAPVK_VSC_TO_VK;
                    uint vk = NativeMethods.MapVirtualKeyEx(entry.ScanCode, mapType, NativeMethods.GetKeyboardLayout(0));
                    // The VK is cast straight to Keys without modifier bits. A result of 0 becomes
                    // Keys.None.
                    return (Keys)(int)vk;
                }
            }
            return Keys.None;
        }

        /// <summary>
        /// This returns the stored VirtualKey column and makes no call into the OS. It can
        /// therefore differ from HIDUsageIDToKeysEnum, which asks the current keyboard layout.
        /// </summary>
        public static uint HIDUsageIDToVK(uint usageID)
        {
            foreach (HIDUsageIDTable_Entry entry in HIDUsageIDTable)
            {
                if (entry.HIDUsageID == usageID)
                    return entry.VirtualKey;
            }
            return 0;
        }

        /// <summary>
        /// Key codes are passed through as VKs unchanged. Modifier bits in a Keys value would cause
        /// a lookup miss.
        /// </summary>
        public static uint KeyCodeToHIDUsageID(uint keyCode)
        {
            return VKToHIDUsageID(keyCode);
        }

        /// <summary>
        /// This reads the KeyCode column, which differs from the VirtualKey column only on the 0x31
        /// row (0xE2 against 0xDC).
        /// </summary>
        public static uint HIDUsageIDToKeyCode(uint usageID)
        {
            foreach (HIDUsageIDTable_Entry entry in HIDUsageIDTable)
            {
                if (entry.HIDUsageID == usageID)
                    return entry.KeyCode;
            }
            return 0;
        }

        public static string HIDUsageIDToName(uint usageID_Code)
        {
            // An unknown usage ID becomes scan code 0. GetKeyNameText then gets 0 and may return
            // no text, and the fallbacks below handle that case.
            uint scanCode = HIDUsageIDToScanCode(usageID_Code);
            // GetKeyNameText wants the scan code in bits 16-23 of its argument, so the low byte is
            // moved up there. Example: Home is 0xE047, which gives 0x47 << 16 = 0x470000 before
            // the extended flag is added.
            uint keyNameParam = (scanCode & 0xFF) << 16;
            // Any nonzero upper byte counts as extended. For Pause (0xE046E0C6) that byte is 0xE0,
            // so the flag is set there as well.
            if ((scanCode & EXTENDED_SCANCODE_MASK) != 0)
                keyNameParam |= KEYNAME_EXTENDED_FLAG;

            // The same size is passed as the buffer length, so the API cannot write past the
            // StringBuilder capacity.
            StringBuilder keyName = new StringBuilder(KEYNAME_BUFFER_SIZE);
            int length = NativeMethods.GetKeyNameText(keyNameParam, keyName, KEYNAME_BUFFER_SIZE);
            if (length != 0)
                return keyName.ToString();

            // This fallback is reached only when GetKeyNameText returned no text. The KeyEventArgs
            // is used just to read KeyCode.
            KeyEventArgs keyArgs = new KeyEventArgs(HIDUsageIDToKeysEnum(usageID_Code));
            // An entry that maps to VK 0, or a usage ID that is not in the table, gives Keys.None.
            // That case drops through to the hex form, so usage 0x87 becomes "0x87".
            if (keyArgs.KeyCode.ToString() != "None")
                return keyArgs.KeyCode.ToString();
            return "0x" + usageID_Code.ToString("X");
        }

        /// <summary>
        /// The columns are, in order: HID usage ID, scan code, VK, key code, and name. Rows whose
        /// scan code is 0 cannot be reached from a scan code, because the "None" row matches 0
        /// first. Lookups stop at the first match, so a row added later with a duplicate value is
        /// never found.
        /// </summary>
        public static HIDUsageIDTable_Entry[] HIDUsageIDTable = {
                new HIDUsageIDTable_Entry(0x00, 0x00, 0x00, 0x00, "None"),
                new HIDUsageIDTable_Entry(0x04, 0x1E, 0x41, 0x41, "A"),
                new HIDUsageIDTable_Entry(0x05, 0x30, 0x42, 0x42, "B"),
                new HIDUsageIDTable_Entry(0x06, 0x2E, 0x43, 0x43, "C"),
                new HIDUsageIDTable_Entry(0x07, 0x20, 0x44, 0x44, "D"),
                new HIDUsageIDTable_Entry(0x08, 0x12, 0x45, 0x45, "E"),
                new HIDUsageIDTable_Entry(0x09, 0x21, 0x46, 0x46, "F"),
                new HIDUsageIDTable_Entry(0x0A, 0x22, 0x47, 0x47, "G"),
                new HIDUsageIDTable_Entry(0x0B, 0x23, 0x48, 0x48, "H"),
                new HIDUsageIDTable_Entry(0x0C, 0x17, 0x49, 0x49, "I"),
                new HIDUsageIDTable_Entry(0x0D, 0x24, 0x4A, 0x4A, "J"),
                new HIDUsageIDTable_Entry(0x0E, 0x25, 0x4B, 0x4B, "K"),
                new HIDUsageIDTable_Entry(0x0F, 0x26, 0x4C, 0x4C, "L"),
                new HIDUsageIDTable_Entry(0x10, 0x32, 0x4D, 0x4D, "M"),
                new HIDUsageIDTable_Entry(0x11, 0x31, 0x4E, 0x4E, "N"),
                new HIDUsageIDTable_Entry(0x12, 0x18, 0x4F, 0x4F, "O"),
                new HIDUsageIDTable_Entry(0x13, 0x19, 0x50, 0x50, "P"),
                new HIDUsageIDTable_Entry(0x14, 0x10, 0x51, 0x51, "Q"),
                new HIDUsageIDTable_Entry(0x15, 0x13, 0x52, 0x52, "R"),
                new HIDUsageIDTable_Entry(0x16, 0x1F, 0x53, 0x53, "S"),
                new HIDUsageIDTable_Entry(0x17, 0x14, 0x54, 0x54, "T"),
                new HIDUsageIDTable_Entry(0x18, 0x16, 0x55, 0x55, "U"),
                new HIDUsageIDTable_Entry(0x19, 0x2F, 0x56, 0x56, "V"),
                new HIDUsageIDTable_Entry(0x1A, 0x11, 0x57, 0x57, "W"),
                new HIDUsageIDTable_Entry(0x1B, 0x2D, 0x58, 0x58, "X"),
                new HIDUsageIDTable_Entry(0x1C, 0x15, 0x59, 0x59, "Y"),
                new HIDUsageIDTable_Entry(0x1D, 0x2C, 0x5A, 0x5A, "Z"),
                new HIDUsageIDTable_Entry(0x1E, 0x02, 0x31, 0x31, "D1"), //Keyboard 1 and !
                new HIDUsageIDTable_Entry(0x1F, 0x03, 0x32, 0x32, "D2"), //Keyboard 2 and @
                new HIDUsageIDTable_Entry(0x20, 0x04, 0x33, 0x33, "D3"), //Keyboard 3 and #
                new HIDUsageIDTable_Entry(0x21, 0x05, 0x34, 0x34, "D4"), //Keyboard 4 and $
                new HIDUsageIDTable_Entry(0x22, 0x06, 0x35, 0x35, "D5"), //Keyboard 5 and %
                new HIDUsageIDTable_Entry(0x23, 0x07, 0x36, 0x36, "D6"), //Keyboard 6 and ^
                new HIDUsageIDTable_Entry(0x24, 0x08, 0x37, 0x37, "D7"), //Keyboard 7 and &
                new HIDUsageIDTable_Entry(0x25, 0x09, 0x38, 0x38, "D8"), //Keyboard 8 and *
                new HIDUsageIDTable_Entry(0x26, 0x0A, 0x39, 0x39, "D9"), //Keyboard 9 and (
                new HIDUsageIDTable_Entry(0x27, 0x0B, 0x30, 0x30, "D0"), //Keyboard 0 and )
                new HIDUsageIDTable_Entry(0x28, 0x1C, 0x0D, 0x0D, "Return"), //Keyboard Return ENTER
                new HIDUsageIDTable_Entry(0x29, 0x01, 0x1B, 0x1B, "Escape"), //Keyboard ESCAPE
                new HIDUsageIDTable_Entry(0x2A, 0x0E, 0x08, 0x08, "Back"), //Keyboard DELETE (Backspace)
                new HIDUsageIDTable_Entry(0x2B, 0x0F, 0x09, 0x09, "Tab"), //KeyboardTab
                new HIDUsageIDTable_Entry(0x2C, 0x39, 0x20, 0x20, "Space"), //Keyboard Spacebar
                new HIDUsageIDTable_Entry(0x2D, 0x0C, 0xBD, 0xBD, "Subtract"), //Keyboard - and _
                new HIDUsageIDTable_Entry(0x2E, 0x0D, 0xBB, 0xBB, "Oemplus"), //Keyboard = and +
                new HIDUsageIDTable_Entry(0x2F, 0x1A, 0xDB, 0xDB, "OemOpenBrackets"), //Keyboard [ and {
                new HIDUsageIDTable_Entry(0x30, 0x1B, 0xDD, 0xDD, "OemCloseBrackets"), //Keyboard ] and }
                new HIDUsageIDTable_Entry(0x31, 0x2B, 0xDC, 0xE2, "OemPipe"), //Keyboard \ and |
                new HIDUsageIDTable_Entry(0x32, 0x00, 0x00, 0x00, "None"), //Keyboard Non-US # and ~
                new HIDUsageIDTable_Entry(0x33, 0x27, 0xBA, 0xBA, "OemSemicolon"), //Keyboard ; and :
                new HIDUsageIDTable_Entry(0x34, 0x28, 0xDE, 0xDE, "OemQuotes"), //Keyboard ' and "
                new HIDUsageIDTable_Entry(0x35, 0x29, 0xC0, 0xC0, "Oemtilde"), //Keyboard Grave Accent and Tilde
                new HIDUsageIDTable_Entry(0x36, 0x33, 0xBC, 0xBC, "Oemcomma"), //Keyboard , and <
                new HIDUsageIDTable_Entry(0x37, 0x34, 0xBE, 0xBE, "OemPeriod"), //Keyboard . and >
                new HIDUsageIDTable_Entry(0x38, 0x35, 0xBF, 0xBF, "OemQuestion"), //Keyboard / and ?
                new HIDUsageIDTable_Entry(0x39, 0x3A, 0x14, 0x14, "CapsLock"),//Keyboard Caps Lock
                new HIDUsageIDTable_Entry(0x3A, 0x3B, 0x70, 0x70, "F1"), //Keyboard F1
                new HIDUsageIDTable_Entry(0x3B, 0x3C, 0x71, 0x71, "F2"), //Keyboard F2
                new HIDUsageIDTable_Entry(0x3C, 0x3D, 0x72, 0x72, "F3"), //Keyboard F3
                new HIDUsageIDTable_Entry(0x3D, 0x3E, 0x73, 0x73, "F4"), //Keyboard F4
                new HIDUsageIDTable_Entry(0x3E, 0x3F, 0x74, 0x74, "F5"), //Keyboard F5
                new HIDUsageIDTable_Entry(0x3F, 0x40, 0x75, 0x75, "F6"), //Keyboard F6
                new HIDUsageIDTable_Entry(0x40, 0x41, 0x76, 0x76, "F7"), //Keyboard F7
                new HIDUsageIDTable_Entry(0x41, 0x42, 0x77, 0x77, "F8"), //Keyboard F8
                new HIDUsageIDTable_Entry(0x42, 0x43, 0x78, 0x78, "F9"), //Keyboard F9
                new HIDUsageIDTable_Entry(0x43, 0x44, 0x79, 0x79, "F10"), //Keyboard F10
                new HIDUsageIDTable_Entry(0x44, 0x57, 0x7A, 0x7A, "F11"), //Keyboard F11
                new HIDUsageIDTable_Entry(0x45, 0x58, 0x7B, 0x7B, "F12"), //Keyboard F12
                new HIDUsageIDTable_Entry(0x46, 0xE037, 0x2C, 0x2C, "PrintScreen"), //Keyboard PrintScreen (SysRq)
                new HIDUsageIDTable_Entry(0x47, 0x46, 0x91, 0x91, "Scroll"), //Keyboard Scroll Lock
                new HIDUsageIDTable_Entry(0x48, 0xE046E0C6, 0x13, 0x13, "Pause"), //Keyboard Pause (or Break)
                new HIDUsageIDTable_Entry(0x49, 0xE052, 0x2D, 0x2D, "Insert"), //Keyboard Insert
                new HIDUsageIDTable_Entry(0x4A, 0xE047, 0x24, 0x24, "Home"), //Keyboard Home
                new HIDUsageIDTable_Entry(0x4B, 0xE049, 0x21, 0x21, "PageUp"), //Keyboard PageUp
                new HIDUsageIDTable_Entry(0x4C, 0xE053, 0x2E, 0x2E, "Delete"), //Keyboard Delete Forward
                new HIDUsageIDTable_Entry(0x4D, 0xE04F, 0x23, 0x23, "End"), //Keyboard End
                new HIDUsageIDTable_Entry(0x4E, 0xE051, 0x22, 0x22, "PageDown"), //Keyboard Page Down
                new HIDUsageIDTable_Entry(0x4F, 0xE04D, 0x27, 0x27, "Right"), //Keyboard Right Arrow
                new HIDUsageIDTable_Entry(0x50, 0xE04B, 0x25, 0x25, "Left"), //Keyboard Left Arrow
                new HIDUsageIDTable_Entry(0x51, 0xE050, 0x28, 0x28, "Down"), //Keyboard Down Arrow
                new HIDUsageIDTable_Entry(0x52, 0xE048, 0x26, 0x26, "Up"), //Keyboard Up Arrow
                new HIDUsageIDTable_Entry(0x53, 0x45, 0x90, 0x90, "NumLock"), //Keypad NUMLOCK
                new HIDUsageIDTable_Entry(0x54, 0xE035, 0x6F, 0x6F, "Divide"), //Keypad /
                new HIDUsageIDTable_Entry(0x55, 0x37, 0x6A, 0x6A, "Multiply"), //Keypad *
                new HIDUsageIDTable_Entry(0x56, 0x4A, 0x6D, 0x6D, "Subtract"), //Keypad -
                new HIDUsageIDTable_Entry(0x57, 0x4E, 0x6B, 0x6B, "Add"), //Keypad +
                new HIDUsageIDTable_Entry(0x58, 0xE01C, 0x6C, 0x6C, "Separator"), //Keypad Enter
                new HIDUsageIDTable_Entry(0x59, 0x4F, 0x61, 0x61, "NumPad1"), //Keypad 1 and End
                new HIDUsageIDTable_Entry(0x5A, 0x50, 0x62, 0x62, "NumPad2"), //Keypad 2 and Down Arrow
                new HIDUsageIDTable_Entry(0x5B, 0x51, 0x63, 0x63, "NumPad3"), //Keypad 3 and PageDn
                new HIDUsageIDTable_Entry(0x5C, 0x4B, 0x64, 0x64, "NumPad4"), //Keypad 4 and Left Arrow
                new HIDUsageIDTable_Entry(0x5D, 0x4C, 0x65, 0x65, "NumPad5"), //Keypad 5
                new HIDUsageIDTable_Entry(0x5E, 0x4D, 0x66, 0x66, "NumPad6"), //Keypad 6 and Right Arrow
                new HIDUsageIDTable_Entry(0x5F, 0x47, 0x67, 0x67, "NumPad7"), //Keypad 7 and Home
                new HIDUsageIDTable_Entry(0x60, 0x48, 0x68, 0x68, "NumPad8"), //Keypad 8 and Up Arrow
                new HIDUsageIDTable_Entry(0x61, 0x49, 0x69, 0x69, "NumPad9"), //Keypad 9 and PageUp
                new HIDUsageIDTable_Entry(0x62, 0x52, 0x60, 0x60, "NumPad0"), //Keypad 0 and Insert
                new HIDUsageIDTable_Entry(0x63, 0x53, 0x6E, 0x6E, "Decimal"), //Keypad . and Delete
                new HIDUsageIDTable_Entry(0x64, 0x56, 0x00, 0x00, "None"), //Keyboard Non-US \ and |
                new HIDUsageIDTable_Entry(0x65, 0xE05D, 0x5D, 0x5D, "Apps"), //Keyboard Application
                new HIDUsageIDTable_Entry(0x66, 0xE05E, 0x5F, 0x5F, "Sleep"), //Keyboard Power
                new HIDUsageIDTable_Entry(0x67, 0x59, 0x00, 0x00, "None"), //Keypad =
                new HIDUsageIDTable_Entry(0x68, 0x64, 0x7C, 0x7C, "F13"), //Keyboard F13
                new HIDUsageIDTable_Entry(0x69, 0x65, 0x7D, 0x7D, "F14"), //Keyboard F14
                new HIDUsageIDTable_Entry(0x6A, 0x66, 0x7E, 0x7E, "F15"), //Keyboard F15
                new HIDUsageIDTable_Entry(0x6B, 0x67, 0x7F, 0x7F, "F16"), //Keyboard F16
                new HIDUsageIDTable_Entry(0x6C, 0x68, 0x80, 0x80, "F17"), //Keyboard F17
                new HIDUsageIDTable_Entry(0x6D, 0x69, 0x81, 0x81, "F18"), //Keyboard F18
                new HIDUsageIDTable_Entry(0x6E, 0x6A, 0x82, 0x82, "F19"), //Keyboard F19
                new HIDUsageIDTable_Entry(0x6F, 0x6B, 0x83, 0x83, "F20"), //Keyboard F20
                new HIDUsageIDTable_Entry(0x70, 0x6C, 0x84, 0x84, "F21"), //Keyboard F21
                new HIDUsageIDTable_Entry(0x71, 0x6D, 0x85, 0x85, "F22"), //Keyboard F22
                new HIDUsageIDTable_Entry(0x72, 0x6E, 0x86, 0x86, "F23"), //Keyboard F23
                new HIDUsageIDTable_Entry(0x73, 0x76, 0x87, 0x87, "F24"), //Keyboard F24
                new HIDUsageIDTable_Entry(0x74, 0x00, 0x00, 0x00, "Execute"), //Keyboard Execute
                new HIDUsageIDTable_Entry(0x75, 0x00, 0x00, 0x00, "Help"), //Keyboard Help
                new HIDUsageIDTable_Entry(0x76, 0x00, 0x00, 0x00, "Menu"), //Keyboard Menu
                new HIDUsageIDTable_Entry(0x77, 0x00, 0x00, 0x00, "Select"), //Keyboard Select
                new HIDUsageIDTable_Entry(0x78, 0x00, 0x00, 0x00, "None"), //Keyboard Stop
                new HIDUsageIDTable_Entry(0x79, 0x00, 0x00, 0x00, "None"), //Keyboard Again
                new HIDUsageIDTable_Entry(0x7A, 0x00, 0x00, 0x00, "None"), //Keyboard Undo
                new HIDUsageIDTable_Entry(0x7B, 0x00, 0x00, 0x00, "None"), //Keyboard Cut
                new HIDUsageIDTable_Entry(0x7C, 0x00, 0x00, 0x00, "None"), //Keyboard Copy
                new HIDUsageIDTable_Entry(0x7D, 0x00, 0x00, 0x00, "None"), //Keyboard Paste
                new HIDUsageIDTable_Entry(0x7E, 0x00, 0x00, 0x00, "None"), //Keyboard Find
                new HIDUsageIDTable_Entry(0x7F, 0x00, 0x00, 0x00, "VolumeMute"), //Keyboard Mute
                new HIDUsageIDTable_Entry(0x80, 0x00, 0x00, 0x00, "VolumeUp"), //Keyboard Volume Up
                new HIDUsageIDTable_Entry(0x81, 0x00, 0x00, 0x00, "VolumeDown"), //Keyboard Volume Down
                new HIDUsageIDTable_Entry(0x82, 0x00, 0x00, 0x00, "None"), //Keyboard Locking Caps Lock
                new HIDUsageIDTable_Entry(0x83, 0x00, 0x00, 0x00, "None"), //Keyboard Locking Num Lock
                new HIDUsageIDTable_Entry(0x84, 0x00, 0x00, 0x00, "None"), //Keyboard Locking Scroll Lock
                new HIDUsageIDTable_Entry(0x85, 0x7E, 0x6E, 0x6E, "None"), //Keypad Comma
                new HIDUsageIDTable_Entry(0x86, 0x00, 0x00, 0x00, "None"), //Keypad Equal Sign
                new HIDUsageIDTable_Entry(0x87, 0x73, 0x00, 0x00, "None"), //Keyboard International1
                new HIDUsageIDTable_Entry(0x88, 0x70, 0x00, 0x00, "None"), //Keyboard International2
                new HIDUsageIDTable_Entry(0x89, 0x7D, 0x00, 0x00, "None"), //Keyboard International3
                new HIDUsageIDTable_Entry(0x8A, 0x79, 0x00, 0x00, "None"), //Keyboard International4
                new HIDUsageIDTable_Entry(0x8B, 0x7B, 0x00, 0x00, "None"), //Keyboard International5
                new HIDUsageIDTable_Entry(0x8C, 0x5C, 0x00, 0x00, "None"), //Keyboard International6
                new HIDUsageIDTable_Entry(0x8D, 0x00, 0x00, 0x00, "None"), //Keyboard International7
                new HIDUsageIDTable_Entry(0x8E, 0x00, 0x00, 0x00, "None"), //Keyboard International8
                new HIDUsageIDTable_Entry(0x8F, 0x00, 0x00, 0x00, "None"), //Keyboard International9
                new HIDUsageIDTable_Entry(0x90, 0xF2, 0x00, 0x00, "None"), //Keyboard LANG1
                new HIDUsageIDTable_Entry(0x91, 0xF1, 0x00, 0x00, "None"), //Keyboard LANG2
                new HIDUsageIDTable_Entry(0x92, 0x78, 0x00, 0x00, "None"), //Keyboard LANG3
                new HIDUsageIDTable_Entry(0x93, 0x77, 0x00, 0x00, "None"), //Keyboard LANG4
                new HIDUsageIDTable_Entry(0x94, 0x76, 0x00, 0x00, "None"), //Keyboard LANG5
                new HIDUsageIDTable_Entry(0x95, 0x00, 0x00, 0x00, "None"), //Keyboard LANG6
                new HIDUsageIDTable_Entry(0x96, 0x00, 0x00, 0x00, "None"), //Keyboard LANG7
                new HIDUsageIDTable_Entry(0x97, 0x00, 0x00, 0x00, "None"), //Keyboard LANG8
                new HIDUsageIDTable_Entry(0x98, 0x00, 0x00, 0x00, "None"), //Keyboard LANG9
                new HIDUsageIDTable_Entry(0x99, 0x00, 0x00, 0x00, "None"), //Keyboard Alternate Erase
                new HIDUsageIDTable_Entry(0x9A, 0x00, 0x00, 0x00, "None"), //Keyboard SysReq/Attention
                new HIDUsageIDTable_Entry(0x9B, 0x00, 0x00, 0x00, "None"), //Keyboard Cancel
                new HIDUsageIDTable_Entry(0x9C, 0x00, 0x00, 0x00, "None"), //Keyboard Clear
                new HIDUsageIDTable_Entry(0x9D, 0x00, 0x00, 0x00, "None"), //Keyboard Prior
                new HIDUsageIDTable_Entry(0x9E, 0x00, 0x00, 0x00, "None"), //Keyboard Return
                new HIDUsageIDTable_Entry(0x9F, 0x00, 0x00, 0x00, "None"), //Keyboard Separator
                new HIDUsageIDTable_Entry(0xA0, 0x00, 0x00, 0x00, "None"), //Keyboard Out
                new HIDUsageIDTable_Entry(0xA1, 0x00, 0x00, 0x00, "None"), //Keyboard Oper
                new HIDUsageIDTable_Entry(0xA2, 0x00, 0x00, 0x00, "None"), //Keyboard Clear/Again
                new HIDUsageIDTable_Entry(0xA3, 0x00, 0x00, 0x00, "None"), //Keyboard CrSel/Props
                new HIDUsageIDTable_Entry(0xA4, 0x00, 0x00, 0x00, "None"), //Keyboard ExSel
                new HIDUsageIDTable_Entry(0xE0, 0x1D, 0x11, 0x11, "LControlKey"), //Keyboard LeftControl
                new HIDUsageIDTable_Entry(0xE1, 0x2A, 0x10, 0x10, "LShiftKey"), //Keyboard LeftShift
                new HIDUsageIDTable_Entry(0xE2, 0x38, 0x12, 0x12, "LMenu"), //Keyboard LeftAlt
                new HIDUsageIDTable_Entry(0xE3, 0xE05B, 0x00, 0x00, "LWin"), //Keyboard Left GUI
                new HIDUsageIDTable_Entry(0xE4, 0xE01D, 0xA3, 0xA3, "RControlKey"), //Keyboard RightControl
                new HIDUsageIDTable_Entry(0xE5, 0x36, 0xA1, 0xA1, "RShiftKey"), //Keyboard RightShift
                new HIDUsageIDTable_Entry(0xE6, 0xE038, 0xA5, 0xA5, "RMenu"), //Keyboard RightAlt (Alt Gr)
                new HIDUsageIDTable_Entry(0xE7, 0xE05C, 0x00, 0x00, "RWin") //Keyboard Right GUI
        };
    }
}
