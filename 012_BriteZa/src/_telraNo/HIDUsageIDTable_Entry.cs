/*
 * Holds one row of a keyboard lookup table. It pairs a HID usage ID with a scan code, a virtual
 * key, a key code and a Keys enum name, all public fields filled by the constructor.
 */
namespace _telraNo
{
    public class HIDUsageIDTable_Entry
    {
        public uint HIDUsageID;       // HID Usage 1 - 2
        public uint ScanCode;
        public uint VirtualKey;
        public uint KeyCode;
        public string KeysEnum;       // Keyboard keys enum value

        public HIDUsageIDTable_Entry(
            uint usageID,
            uint scanCode,
            uint virtualKey,
            uint keyCode,
            string keysEnum)
        {
            HIDUsageID = usageID;
            ScanCode = scanCode;            
            VirtualKey = virtualKey;
            KeyCode = keyCode;
            KeysEnum = keysEnum;
        }
    }
}
