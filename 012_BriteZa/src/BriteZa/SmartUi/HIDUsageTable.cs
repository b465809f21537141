/*
 * Translates key identities between USB HID keyboard usage IDs, Windows scan codes, virtual-key
 * codes and display names, using one static table of rows. Lookups that start from a usage ID or a
 * scan code search that table in order and take the first row whose field matches. Lookups that
 * start from a virtual key first ask Windows for a scan code through MapVirtualKeyEx and then
 * search the table by that scan code. The name lookup chains these steps: usage ID to scan code,
 * then Windows key-name text, then the Keys enum name, then a hex string. The table is the only
 * state, all methods share it, and no call order is required.
 */
using System;
using System.Text;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// All members are static, so every conversion works without an instance and reads the same
    /// table.
    /// </summary>
    public static class HIDUsageTable
    {
        /// <summary>
        /// Returns the usage ID of the first row whose scan code is equal. Scan code 0x76 is
        /// carried by both F24 (0x73) and row 0x94, so the result is 0x73. Extended keys must
        /// include their prefix in the high byte, as in 0xE052, because a bare 0x52 matches NumPad0
        /// (0x62) instead.
        /// </summary>
        public static uint ScanCodeToHIDUsageID(uint scanCode)
        {
            foreach (HIDUsageIDTable_Entry element in HIDUsageIDTable)
            {
                if (element.ScanCode == scanCode) return element.HIDUsageID;
            }
            // Only this lookup logs a miss, and it writes the value in hex, so scan code 0x5A
            // appears as 5A.
            Log.MessageAsync(string.Format("Error getting HID Usage ID for scanCode {0:X}", scanCode));
            // 0 is also the usage ID of the first row, whose scan code is 0. The result alone
            // therefore cannot tell a miss apart from a lookup of scan code 0.
            return 0;
        }

        /// <summary>
        /// Reverse of ScanCodeToHIDUsageID. Usage IDs in the table are unique, so the first match
        /// is the only one. IDs outside the table, such as 0xA5 through 0xDF, return 0 without
        /// logging.
        /// </summary>
        public static uint HIDUsageIDToScanCode(uint usageID)
        {
            foreach (HIDUsageIDTable_Entry element in HIDUsageIDTable)
            {
                if (element.HIDUsageID == usageID) return element.ScanCode;
            }
            return 0;
        }

        /// <summary>
        /// Asks Windows for the scan code of a virtual-key code, using map type 4 and the layout
        /// from GetKeyboardLayout(0), then looks that scan code up in the table. The result
        /// therefore depends on the active layout. A scan code the table lacks yields 0 after
        /// ScanCodeToHIDUsageID logs it.
        /// </summary>
        public static uint VKToHIDUsageID(uint vk)
        {
            uint scanCode = NativeMethods.MapVirtualKeyEx(vk, 4, NativeMethods.GetKeyboardLayout(0));
            // For the ten listed keys the prefix is forced into the high byte, so the lookup lands
            // on the extended row. Insert mapped to 0x52 becomes 0xE052 and gives usage 0x49,
            // where 0x52 alone would give NumPad0's 0x62. The OR leaves a code that already
            // carries 0xE0 unchanged. Keys outside the list, such as Divide or RControlKey, are
            // looked up with whatever scan code Windows returned.
            switch (vk)
            {
                case (byte)System.Windows.Forms.Keys.Insert:    // in svg scanCodes for extended keys are defined 0xE0..., byte size
                    scanCode |= 0xe000; break;
                case (byte)System.Windows.Forms.Keys.Home:
                    scanCode |= 0xe000; break;
                case (byte)System.Windows.Forms.Keys.PageUp:
                    scanCode |= 0xe000; break;
                case (byte)System.Windows.Forms.Keys.Delete:
                    scanCode |= 0xe000; break;
                case (byte)System.Windows.Forms.Keys.End:
                    scanCode |= 0xe000; break;
                case (byte)System.Windows.Forms.Keys.PageDown:
                    scanCode |= 0xe000; break;
                case (byte)System.Windows.Forms.Keys.Right:
                    scanCode |= 0xe000; break;
                case (byte)System.Windows.Forms.Keys.Left:
                    scanCode |= 0xe000; break;
                case (byte)System.Windows.Forms.Keys.Down:
                    scanCode |= 0xe000; break;
                case (byte)System.Windows.Forms.Keys.Up:
                    scanCode |= 0xe000; break;
            }
            // Goes through ScanCodeToHIDUsageID, so a miss here is logged with the adjusted scan
            // code, not with the one Windows returned.
            return ScanCodeToHIDUsageID(scanCode);
        }

        /// <summary>
        /// Finds the row for the usage ID and asks Windows, under map type 3 and the current
        /// layout, which virtual key that row's scan code produces. It does not read the row's
        /// VirtualKey field, so the answer can vary with the layout. An unknown usage ID gives
        /// Keys.None, and rows whose scan code is 0 give whatever Windows returns for 0.
        /// </summary>
        public static System.Windows.Forms.Keys HIDUsageIDToKeysEnum(uint usageID)
        {
            foreach (HIDUsageIDTable_Entry element in HIDUsageIDTable)
            {
                if (element.HIDUsageID == usageID)
                    return (System.Windows.Forms.Keys)NativeMethods.MapVirtualKeyEx(element.ScanCode, 3, NativeMethods.GetKeyboardLayout(0));
            }
            return System.Windows.Forms.Keys.None;
        }

        /// <summary>
        /// Returns the row's VirtualKey column as stored, with no call into Windows. For usage 0x31
        /// this gives Oem5, where HIDUsageIDToKeyCode gives OemBackslash. Rows such as LWin (0xE3)
        /// store 0, the same result as an unknown ID.
        /// </summary>
        public static uint HIDUsageIDToVK(uint usageID)
        {
            foreach (HIDUsageIDTable_Entry element in HIDUsageIDTable)
            {
                if (element.HIDUsageID == usageID) return element.VirtualKey;
            }
            return 0;
        }

        /// <summary>
        /// Treats a key code as a virtual-key code and reuses VKToHIDUsageID, so the table's
        /// KeyCode column is never consulted in this direction.
        /// </summary>
        public static uint KeyCodeToHIDUsageID(uint keyCode)
        {
            return VKToHIDUsageID(keyCode);
        }

        /// <summary>
        /// Returns the KeyCode column. Unknown IDs return 0, which is the numeric value of
        /// Keys.None, so a caller casting to Keys sees None either way.
        /// </summary>
        public static uint HIDUsageIDToKeyCode(uint usageID)
        {
            foreach (HIDUsageIDTable_Entry element in HIDUsageIDTable)
            {
                if (element.HIDUsageID == usageID) return element.KeyCode;
            }
            return 0;
        }

        /// <summary>
        /// Builds a display name in three tiers: Windows key-name text for the scan code, then the
        /// Keys enum name from HIDUsageIDToKeysEnum, then the usage ID in hex. A usage ID missing
        /// from the table gets scan code 0 and moves on to the later tiers.
        /// </summary>
        public static string HIDUsageIDToName(uint usageID_Code)
        {
            uint jscsanCode = HIDUsageIDToScanCode(usageID_Code);
            // Packs the scan code into the argument layout GetKeyNameText reads, with the low byte
            // in bits 16 to 23. For Insert, 0xE052 keeps 0x52, which shifts to 0x520000.
            uint lpScanCode = ((jscsanCode & 0xff) << 16);

            // Any nonzero high byte marks an extended key and sets bit 24, so Insert becomes
            // 0x1520000. Without that bit the lookup would be for the non-extended key with the
            // same low byte.
            if ((jscsanCode & 0xff00) != 0)
            {
                lpScanCode |= 0x1000000;
            }
            // Holds up to 260 characters, and the same count is passed to GetKeyNameText below as
            // the buffer size.
            StringBuilder keyName = new StringBuilder(260);
            // A return of 0 means Windows had no name for the code, for example for scan code 0.
            // Execution then falls through to the enum name. GetKeyNameText has no flag for the
            // 0xE1 prefix of Pause (0xE11D), so that key is named from the enum as well.
            int numberOfTChars = (jscsanCode & 0xff00) == 0xe100 ? 0 : NativeMethods.GetKeyNameText(lpScanCode, keyName, 260);
            // A nonzero count means the buffer holds a name. That name comes from the active
            // keyboard layout, so its text depends on that layout.
            if (numberOfTChars != 0)
                return keyName.ToString();
            // KeyEventArgs.KeyCode keeps only the key bits of the value, so any modifier bits in
            // the mapped value are dropped before the name is taken.
            System.Windows.Forms.KeyEventArgs keyArgs = new System.Windows.Forms.KeyEventArgs(HIDUsageIDToKeysEnum(usageID_Code));
            // Comparing against None's name rejects Keys.None, which is the result for an unknown
            // usage ID or for a scan code Windows maps to nothing.
            if (keyArgs.KeyCode.ToString() != System.Windows.Forms.Keys.None.ToString())
                return keyArgs.KeyCode.ToString();
            // Formats the ID in uppercase hex without padding, so usage 0x4A would read "0x4A".
            return "0x" + usageID_Code.ToString("X");
        }

        /// <summary>
        /// Rows are in ascending usage-ID order, and their constructor arguments run in this order:
        /// usage ID, scan code, virtual key, key code, name. Every lookup stops at the first
        /// matching row, so where a scan code repeats, as 0 does in many rows, the earlier row
        /// wins. Extended scan codes carry their prefix in the high byte: 0xE0 for most, 0xE1 for
        /// Pause. The field is public and its rows are mutable, so any change alters every lookup
        /// for all callers.
        /// </summary>
        public static HIDUsageIDTable_Entry[] HIDUsageIDTable = new HIDUsageIDTable_Entry[] {
            new HIDUsageIDTable_Entry(0, 0, 0x0, 0x0, "None"),
            new HIDUsageIDTable_Entry(4, 0x1e, (uint)System.Windows.Forms.Keys.A, (uint)System.Windows.Forms.Keys.A ,"A"),
            new HIDUsageIDTable_Entry(5, 0x30, (uint)System.Windows.Forms.Keys.B, (uint)System.Windows.Forms.Keys.B, "B"),
            new HIDUsageIDTable_Entry(6, 0x2e, (uint)System.Windows.Forms.Keys.C, (uint)System.Windows.Forms.Keys.C, "C"),
            new HIDUsageIDTable_Entry(7, 0x20, (uint)System.Windows.Forms.Keys.D, (uint)System.Windows.Forms.Keys.D, "D"),
            new HIDUsageIDTable_Entry(8, 0x12, (uint)System.Windows.Forms.Keys.E, (uint)System.Windows.Forms.Keys.E, "E"),
            new HIDUsageIDTable_Entry(9, 0x21, (uint)System.Windows.Forms.Keys.F, (uint)System.Windows.Forms.Keys.F, "F"),
            new HIDUsageIDTable_Entry(0xa, 0x22, (uint)System.Windows.Forms.Keys.G, (uint)System.Windows.Forms.Keys.G, "G"),
            new HIDUsageIDTable_Entry(0xb, 0x23, (uint)System.Windows.Forms.Keys.H, (uint)System.Windows.Forms.Keys.H, "H"),
            new HIDUsageIDTable_Entry(0xc, 0x17, (uint)System.Windows.Forms.Keys.I, (uint)System.Windows.Forms.Keys.I, "I"),
            new HIDUsageIDTable_Entry(0xd, 0x24, (uint)System.Windows.Forms.Keys.J, (uint)System.Windows.Forms.Keys.J, "J"),
            new HIDUsageIDTable_Entry(0xe, 0x25, (uint)System.Windows.Forms.Keys.K, (uint)System.Windows.Forms.Keys.K, "K"),
            new HIDUsageIDTable_Entry(0xf, 0x26, (uint)System.Windows.Forms.Keys.L, (uint)System.Windows.Forms.Keys.L, "L"),
            new HIDUsageIDTable_Entry(0x10, 0x32, (uint)System.Windows.Forms.Keys.M, (uint)System.Windows.Forms.Keys.M, "M"),
            new HIDUsageIDTable_Entry(0x11, 0x31, (uint)System.Windows.Forms.Keys.N, (uint)System.Windows.Forms.Keys.N, "N"),
            new HIDUsageIDTable_Entry(0x12, 0x18, (uint)System.Windows.Forms.Keys.O, (uint)System.Windows.Forms.Keys.O, "O"),
            new HIDUsageIDTable_Entry(0x13, 0x19, (uint)System.Windows.Forms.Keys.P, (uint)System.Windows.Forms.Keys.P, "P"),
            new HIDUsageIDTable_Entry(0x14, 0x10, (uint)System.Windows.Forms.Keys.Q, (uint)System.Windows.Forms.Keys.Q, "Q"),
            new HIDUsageIDTable_Entry(0x15, 0x13, (uint)System.Windows.Forms.Keys.R, (uint)System.Windows.Forms.Keys.R, "R"),
            new HIDUsageIDTable_Entry(0x16, 0x1f, (uint)System.Windows.Forms.Keys.S, (uint)System.Windows.Forms.Keys.S, "S"),
            new HIDUsageIDTable_Entry(0x17, 0x14, (uint)System.Windows.Forms.Keys.T, (uint)System.Windows.Forms.Keys.T, "T"),
            new HIDUsageIDTable_Entry(0x18, 0x16, (uint)System.Windows.Forms.Keys.U, (uint)System.Windows.Forms.Keys.U, "U"),
            new HIDUsageIDTable_Entry(0x19, 0x2f, (uint)System.Windows.Forms.Keys.V, (uint)System.Windows.Forms.Keys.V, "V"),
            new HIDUsageIDTable_Entry(0x1A, 0x11, (uint)System.Windows.Forms.Keys.W, (uint)System.Windows.Forms.Keys.W, "W"),
            new HIDUsageIDTable_Entry(0x1B, 0x2d, (uint)System.Windows.Forms.Keys.X, (uint)System.Windows.Forms.Keys.X, "X"),
            new HIDUsageIDTable_Entry(0x1C, 0x15, (uint)System.Windows.Forms.Keys.Y, (uint)System.Windows.Forms.Keys.Y, "Y"),
            new HIDUsageIDTable_Entry(0x1D, 0x2c, (uint)System.Windows.Forms.Keys.Z, (uint)System.Windows.Forms.Keys.Z, "Z"),
            new HIDUsageIDTable_Entry(0x1E, 0x02, (uint)System.Windows.Forms.Keys.D1, (uint)System.Windows.Forms.Keys.D1, "D1"),
            new HIDUsageIDTable_Entry(0x1F, 0x03, (uint)System.Windows.Forms.Keys.D2, (uint)System.Windows.Forms.Keys.D2, "D2"),
            new HIDUsageIDTable_Entry(0x20, 0x04, (uint)System.Windows.Forms.Keys.D3, (uint)System.Windows.Forms.Keys.D3, "D3"),
            new HIDUsageIDTable_Entry(0x21, 0x05, (uint)System.Windows.Forms.Keys.D4, (uint)System.Windows.Forms.Keys.D4, "D4"),
            new HIDUsageIDTable_Entry(0x22, 0x06, (uint)System.Windows.Forms.Keys.D5, (uint)System.Windows.Forms.Keys.D5, "D5"),
            new HIDUsageIDTable_Entry(0x23, 0x07, (uint)System.Windows.Forms.Keys.D6, (uint)System.Windows.Forms.Keys.D6, "D6"),
            new HIDUsageIDTable_Entry(0x24, 0x08, (uint)System.Windows.Forms.Keys.D7, (uint)System.Windows.Forms.Keys.D7, "D7"),
            new HIDUsageIDTable_Entry(0x25, 0x09, (uint)System.Windows.Forms.Keys.D8, (uint)System.Windows.Forms.Keys.D8, "D8"),
            new HIDUsageIDTable_Entry(0x26, 0x0A, (uint)System.Windows.Forms.Keys.D9, (uint)System.Windows.Forms.Keys.D9, "D9"),
            new HIDUsageIDTable_Entry(0x27, 0x0B, (uint)System.Windows.Forms.Keys.D0, (uint)System.Windows.Forms.Keys.D0, "D0"),
            new HIDUsageIDTable_Entry(0x28, 0x1C, (uint)System.Windows.Forms.Keys.Return, (uint)System.Windows.Forms.Keys.Return, "Return"),
            new HIDUsageIDTable_Entry(0x29, 0x01, (uint)System.Windows.Forms.Keys.Escape, (uint)System.Windows.Forms.Keys.Escape, "Escape"),
            new HIDUsageIDTable_Entry(0x2A, 0x0E, (uint)System.Windows.Forms.Keys.Back, (uint)System.Windows.Forms.Keys.Back, "Back"),
            new HIDUsageIDTable_Entry(0x2B, 0x0F, (uint)System.Windows.Forms.Keys.Tab, (uint)System.Windows.Forms.Keys.Tab, "Tab"),
            new HIDUsageIDTable_Entry(0x2C, 0x39, (uint)System.Windows.Forms.Keys.Space, (uint)System.Windows.Forms.Keys.Space, "Space"),
            new HIDUsageIDTable_Entry(0x2D, 0x0C, (uint)System.Windows.Forms.Keys.OemMinus, (uint)System.Windows.Forms.Keys.OemMinus, "Subtract"),
            new HIDUsageIDTable_Entry(0x2E, 0x0D, (uint)System.Windows.Forms.Keys.Oemplus, (uint)System.Windows.Forms.Keys.Oemplus, "Oemplus"),
            new HIDUsageIDTable_Entry(0x2F, 0x1A, (uint)System.Windows.Forms.Keys.OemOpenBrackets, (uint)System.Windows.Forms.Keys.OemOpenBrackets, "OemOpenBrackets"),
            new HIDUsageIDTable_Entry(0x30, 0x1B, (uint)System.Windows.Forms.Keys.OemCloseBrackets, (uint)System.Windows.Forms.Keys.OemCloseBrackets, "OemCloseBrackets"),
            new HIDUsageIDTable_Entry(0x31, 0x2B, (uint)System.Windows.Forms.Keys.Oem5, (uint)System.Windows.Forms.Keys.OemBackslash, "OemPipe"),
            new HIDUsageIDTable_Entry(0x32, 0x0, (uint)System.Windows.Forms.Keys.None, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x33, 0x27, (uint)System.Windows.Forms.Keys.OemSemicolon, (uint)System.Windows.Forms.Keys.OemSemicolon, "OemSemicolon"),
            new HIDUsageIDTable_Entry(0x34, 0x28, (uint)System.Windows.Forms.Keys.OemQuotes, (uint)System.Windows.Forms.Keys.OemQuotes, "OemQuotes"),
            new HIDUsageIDTable_Entry(0x35, 0x29, (uint)System.Windows.Forms.Keys.Oemtilde, (uint)System.Windows.Forms.Keys.Oemtilde, "Oemtilde"),
            new HIDUsageIDTable_Entry(0x36, 0x33, (uint)System.Windows.Forms.Keys.Oemcomma, (uint)System.Windows.Forms.Keys.Oemcomma, "Oemcomma"),
            new HIDUsageIDTable_Entry(0x37, 0x34, (uint)System.Windows.Forms.Keys.OemPeriod, (uint)System.Windows.Forms.Keys.OemPeriod, "OemPeriod"),
            new HIDUsageIDTable_Entry(0x38, 0x35, (uint)System.Windows.Forms.Keys.OemQuestion, (uint)System.Windows.Forms.Keys.OemQuestion, "OemQuestion"),
            new HIDUsageIDTable_Entry(0x39, 0x3A, (uint)System.Windows.Forms.Keys.CapsLock, (uint)System.Windows.Forms.Keys.CapsLock, "CapsLock"),
            new HIDUsageIDTable_Entry(0x3A, 0x3B, (uint)System.Windows.Forms.Keys.F1, (uint)System.Windows.Forms.Keys.F1, "F1"),
            new HIDUsageIDTable_Entry(0x3B, 0x3C, (uint)System.Windows.Forms.Keys.F2, (uint)System.Windows.Forms.Keys.F2, "F2"),
            new HIDUsageIDTable_Entry(0x3C, 0x3D, (uint)System.Windows.Forms.Keys.F3, (uint)System.Windows.Forms.Keys.F3, "F3"),
            new HIDUsageIDTable_Entry(0x3D, 0x3E, (uint)System.Windows.Forms.Keys.F4, (uint)System.Windows.Forms.Keys.F4, "F4"),
            new HIDUsageIDTable_Entry(0x3E, 0x3F, (uint)System.Windows.Forms.Keys.F5, (uint)System.Windows.Forms.Keys.F5, "F5"),
            new HIDUsageIDTable_Entry(0x3F, 0x40, (uint)System.Windows.Forms.Keys.F6, (uint)System.Windows.Forms.Keys.F6, "F6"),
            new HIDUsageIDTable_Entry(0x40, 0x41, (uint)System.Windows.Forms.Keys.F7, (uint)System.Windows.Forms.Keys.F7, "F7"),
            new HIDUsageIDTable_Entry(0x41, 0x42, (uint)System.Windows.Forms.Keys.F8, (uint)System.Windows.Forms.Keys.F8, "F8"),
            new HIDUsageIDTable_Entry(0x42, 0x43, (uint)System.Windows.Forms.Keys.F9, (uint)System.Windows.Forms.Keys.F9, "F9"),
            new HIDUsageIDTable_Entry(0x43, 0x44, (uint)System.Windows.Forms.Keys.F10, (uint)System.Windows.Forms.Keys.F10, "F10"),
            new HIDUsageIDTable_Entry(0x44, 0x57, (uint)System.Windows.Forms.Keys.F11, (uint)System.Windows.Forms.Keys.F11, "F11"),
            new HIDUsageIDTable_Entry(0x45, 0x58, (uint)System.Windows.Forms.Keys.F12, (uint)System.Windows.Forms.Keys.F12, "F12"),
            new HIDUsageIDTable_Entry(0x46, 0x54, (uint)System.Windows.Forms.Keys.PrintScreen, (uint)System.Windows.Forms.Keys.PrintScreen, "PrintScreen"),
            new HIDUsageIDTable_Entry(0x47, 0x46, (uint)System.Windows.Forms.Keys.Scroll, (uint)System.Windows.Forms.Keys.Scroll, "Scroll"),
            new HIDUsageIDTable_Entry(0x48, 0xE11D, (uint)System.Windows.Forms.Keys.Pause, (uint)System.Windows.Forms.Keys.Pause, "Pause"),
            new HIDUsageIDTable_Entry(0x49, 0xE052, (uint)System.Windows.Forms.Keys.Insert, (uint)System.Windows.Forms.Keys.Insert, "Insert"),
            new HIDUsageIDTable_Entry(0x4A, 0xE047, (uint)System.Windows.Forms.Keys.Home, (uint)System.Windows.Forms.Keys.Home, "Home"),
            new HIDUsageIDTable_Entry(0x4B, 0xE049, (uint)System.Windows.Forms.Keys.PageUp, (uint)System.Windows.Forms.Keys.PageUp, "PageUp"),
            new HIDUsageIDTable_Entry(0x4C, 0xE053, (uint)System.Windows.Forms.Keys.Delete, (uint)System.Windows.Forms.Keys.Delete, "Delete"),
            new HIDUsageIDTable_Entry(0x4D, 0xE04F, (uint)System.Windows.Forms.Keys.End, (uint)System.Windows.Forms.Keys.End, "End"),
            new HIDUsageIDTable_Entry(0x4E, 0xE051, (uint)System.Windows.Forms.Keys.PageDown, (uint)System.Windows.Forms.Keys.PageDown, "PageDown"),
            new HIDUsageIDTable_Entry(0x4F, 0xE04D, (uint)System.Windows.Forms.Keys.Right, (uint)System.Windows.Forms.Keys.Right, "Right"),
            new HIDUsageIDTable_Entry(0x50, 0xE04B, (uint)System.Windows.Forms.Keys.Left, (uint)System.Windows.Forms.Keys.Left, "Left"),
            new HIDUsageIDTable_Entry(0x51, 0xE050, (uint)System.Windows.Forms.Keys.Down, (uint)System.Windows.Forms.Keys.Down, "Down"),
            new HIDUsageIDTable_Entry(0x52, 0xE048, (uint)System.Windows.Forms.Keys.Up, (uint)System.Windows.Forms.Keys.Up, "Up"),
            new HIDUsageIDTable_Entry(0x53, 0x45, (uint)System.Windows.Forms.Keys.NumLock, (uint)System.Windows.Forms.Keys.NumLock, "NumLock"),
            new HIDUsageIDTable_Entry(0x54, 0xE035, (uint)System.Windows.Forms.Keys.Divide, (uint)System.Windows.Forms.Keys.Divide, "Divide"),
            new HIDUsageIDTable_Entry(0x55, 0x37, (uint)System.Windows.Forms.Keys.Multiply, (uint)System.Windows.Forms.Keys.Multiply, "Multiply"),
            new HIDUsageIDTable_Entry(0x56, 0x4A, (uint)System.Windows.Forms.Keys.Subtract, (uint)System.Windows.Forms.Keys.Subtract, "Subtract"),
            new HIDUsageIDTable_Entry(0x57, 0x4E, (uint)System.Windows.Forms.Keys.Add, (uint)System.Windows.Forms.Keys.Add, "Add"),
            new HIDUsageIDTable_Entry(0x58, 0xE01C, (uint)System.Windows.Forms.Keys.Separator, (uint)System.Windows.Forms.Keys.Separator, "Separator"),
            new HIDUsageIDTable_Entry(0x59, 0x4F, (uint)System.Windows.Forms.Keys.NumPad1, (uint)System.Windows.Forms.Keys.NumPad1, "NumPad1"),
            new HIDUsageIDTable_Entry(0x5A, 0x50, (uint)System.Windows.Forms.Keys.NumPad2, (uint)System.Windows.Forms.Keys.NumPad2, "NumPad2"),
            new HIDUsageIDTable_Entry(0x5B, 0x51, (uint)System.Windows.Forms.Keys.NumPad3, (uint)System.Windows.Forms.Keys.NumPad3, "NumPad3"),
            new HIDUsageIDTable_Entry(0x5C, 0x4B, (uint)System.Windows.Forms.Keys.NumPad4, (uint)System.Windows.Forms.Keys.NumPad4, "NumPad4"),
            new HIDUsageIDTable_Entry(0x5D, 0x4C, (uint)System.Windows.Forms.Keys.NumPad5, (uint)System.Windows.Forms.Keys.NumPad5, "NumPad5"),
            new HIDUsageIDTable_Entry(0x5E, 0x4D, (uint)System.Windows.Forms.Keys.NumPad6, (uint)System.Windows.Forms.Keys.NumPad6, "NumPad6"),
            new HIDUsageIDTable_Entry(0x5F, 0x47, (uint)System.Windows.Forms.Keys.NumPad7, (uint)System.Windows.Forms.Keys.NumPad7, "NumPad7"),
            new HIDUsageIDTable_Entry(0x60, 0x48, (uint)System.Windows.Forms.Keys.NumPad8, (uint)System.Windows.Forms.Keys.NumPad8, "NumPad8"),
            new HIDUsageIDTable_Entry(0x61, 0x49, (uint)System.Windows.Forms.Keys.NumPad9, (uint)System.Windows.Forms.Keys.NumPad9, "NumPad9"),
            new HIDUsageIDTable_Entry(0x62, 0x52, (uint)System.Windows.Forms.Keys.NumPad0, (uint)System.Windows.Forms.Keys.NumPad0, "NumPad0"),
            new HIDUsageIDTable_Entry(0x63, 0x53, (uint)System.Windows.Forms.Keys.Decimal, (uint)System.Windows.Forms.Keys.Decimal, "Decimal"),
            new HIDUsageIDTable_Entry(0x64, 0x56, (uint)0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x65, 0xE05D, (uint)System.Windows.Forms.Keys.Apps, (uint)System.Windows.Forms.Keys.Apps, "Apps"),
            new HIDUsageIDTable_Entry(0x66, 0xE05E, (uint)System.Windows.Forms.Keys.Sleep, (uint)System.Windows.Forms.Keys.Sleep, "Sleep"),
            new HIDUsageIDTable_Entry(0x67, 0x59, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x68, 0x64, (uint)System.Windows.Forms.Keys.F13, (uint)System.Windows.Forms.Keys.F13, "F13"),
            new HIDUsageIDTable_Entry(0x69, 0x65, (uint)System.Windows.Forms.Keys.F14, (uint)System.Windows.Forms.Keys.F14, "F14"),
            new HIDUsageIDTable_Entry(0x6A, 0x66, (uint)System.Windows.Forms.Keys.F15, (uint)System.Windows.Forms.Keys.F15, "F15"),
            new HIDUsageIDTable_Entry(0x6B, 0x67, (uint)System.Windows.Forms.Keys.F16, (uint)System.Windows.Forms.Keys.F16, "F16"),
            new HIDUsageIDTable_Entry(0x6C, 0x68, (uint)System.Windows.Forms.Keys.F17, (uint)System.Windows.Forms.Keys.F17, "F17"),
            new HIDUsageIDTable_Entry(0x6D, 0x69, (uint)System.Windows.Forms.Keys.F18, (uint)System.Windows.Forms.Keys.F18, "F18"),
            new HIDUsageIDTable_Entry(0x6E, 0x6A, (uint)System.Windows.Forms.Keys.F19, (uint)System.Windows.Forms.Keys.F19, "F19"),
            new HIDUsageIDTable_Entry(0x6F, 0x6B, (uint)System.Windows.Forms.Keys.F20, (uint)System.Windows.Forms.Keys.F20, "F20"),
            new HIDUsageIDTable_Entry(0x70, 0x6C, (uint)System.Windows.Forms.Keys.F21, (uint)System.Windows.Forms.Keys.F21, "F21"),
            new HIDUsageIDTable_Entry(0x71, 0x6D, (uint)System.Windows.Forms.Keys.F22, (uint)System.Windows.Forms.Keys.F22, "F22"),
            new HIDUsageIDTable_Entry(0x72, 0x6E, (uint)System.Windows.Forms.Keys.F23, (uint)System.Windows.Forms.Keys.F23, "F23"),
            new HIDUsageIDTable_Entry(0x73, 0x76, (uint)System.Windows.Forms.Keys.F24, (uint)System.Windows.Forms.Keys.F24, "F24"),
            new HIDUsageIDTable_Entry(0x74, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "Execute"),
            new HIDUsageIDTable_Entry(0x75, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "Help"),
            new HIDUsageIDTable_Entry(0x76, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "Menu"),
            new HIDUsageIDTable_Entry(0x77, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "Select"),
            new HIDUsageIDTable_Entry(0x78, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x79, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x7A, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x7B, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x7C, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x7D, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x7E, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x7F, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "VolumeMute"),
            new HIDUsageIDTable_Entry(0x80, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "VolumeUp"),
            new HIDUsageIDTable_Entry(0x81, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "VolumeDown"),
            new HIDUsageIDTable_Entry(0x82, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x83, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x84, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x85, 0x7e, (uint)System.Windows.Forms.Keys.Decimal, (uint)System.Windows.Forms.Keys.Decimal, "None"),
            new HIDUsageIDTable_Entry(0x86, 0x0, 0x0, (uint)System.Windows.Forms.Keys.None, "None"),
            new HIDUsageIDTable_Entry(0x87, 0x73, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x88, 0x70, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x89, 0x7d, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x8A, 0x79, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x8B, 0x7B, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x8C, 0x5C, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x8D, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x8E, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x8F, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x90, 0xF2, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x91, 0xF1, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x92, 0x78, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x93, 0x77, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x94, 0x76, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x95, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x96, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x97, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x98, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x99, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x9A, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x9B, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x9C, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x9D, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x9E, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0x9F, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0xA0, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0xA1, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0xA2, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0xA3, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0xA4, 0x0, (uint)0, 0, "None"),
            new HIDUsageIDTable_Entry(0xE0, 0x1d, (uint)System.Windows.Forms.Keys.ControlKey, (uint)System.Windows.Forms.Keys.ControlKey, "LControlKey"),
            new HIDUsageIDTable_Entry(0xE1, 0x2a, (uint)System.Windows.Forms.Keys.ShiftKey, (uint)System.Windows.Forms.Keys.ShiftKey, "LShiftKey"),
            new HIDUsageIDTable_Entry(0xE2, 0x38, (uint)System.Windows.Forms.Keys.Menu, (uint)System.Windows.Forms.Keys.Menu, "LMenu"),
            new HIDUsageIDTable_Entry(0xE3, 0xE05B, (uint)0, (uint)System.Windows.Forms.Keys.None, "LWin"),
            new HIDUsageIDTable_Entry(0xE4, 0xe01d, (uint)System.Windows.Forms.Keys.RControlKey, (uint)System.Windows.Forms.Keys.RControlKey, "RControlKey"),
            new HIDUsageIDTable_Entry(0xE5, 0x36, (uint)System.Windows.Forms.Keys.RShiftKey, (uint)System.Windows.Forms.Keys.RShiftKey, "RShiftKey"),
            new HIDUsageIDTable_Entry(0xE6, 0xE038, (uint)System.Windows.Forms.Keys.RMenu, (uint)System.Windows.Forms.Keys.RMenu, "RMenu"),
            new HIDUsageIDTable_Entry(0xE7, 0xE05C, (uint)0, (uint)System.Windows.Forms.Keys.None, "RWin"),
        };
    }

    /// <summary>
    /// Holds one row of the table. The constructor assigns its five arguments to the fields in the
    /// same order, with no checks.
    /// </summary>
    public class HIDUsageIDTable_Entry
    {
        /// <summary>
        /// Key for every usage-to-other conversion, and unique within the table.
        /// </summary>
        public uint HIDUsageID;
        /// <summary>
        /// Includes the extended prefix in bits 8 to 15, as in 0xE048 for Up, and is 0 where the
        /// row has no scan code.
        /// </summary>
        public uint ScanCode;
        /// <summary>
        /// Read only by HIDUsageIDToVK, and 0 where the row has no mapped virtual key.
        /// </summary>
        public uint VirtualKey;
        /// <summary>
        /// Read only by HIDUsageIDToKeyCode. It equals VirtualKey in every row except usage 0x31.
        /// </summary>
        public uint KeyCode;
        /// <summary>
        /// Name text for the row. Many rows carry "None", including several that do have a scan
        /// code.
        /// </summary>
        public string KeysEnum;

        public HIDUsageIDTable_Entry(uint usageID, uint scanCode, uint virtualKey, uint keyCode, string keysEnum)
        {
            HIDUsageID = usageID;
            ScanCode = scanCode;
            VirtualKey = virtualKey;
            KeyCode = keyCode;
            KeysEnum = keysEnum;
        }
    }
}
