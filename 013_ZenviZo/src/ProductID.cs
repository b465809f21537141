/*
 * Maps device kinds to the 16-bit product IDs compared against natively read PIDs.
 */
namespace ZenviZo
{
    public enum ProductID : ushort
    {
        CMW = 0xC651,
        UR = 0xC652,
        CMPW = 0xC654,
        CMPWL = 0xC657,
        CMCW = 0xC658,
        KBP_C664 = 0xC664,
        KBP_C668 = 0xC668,
        NPP = 0xC665,
    }
}
