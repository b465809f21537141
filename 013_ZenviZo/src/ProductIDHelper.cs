/*
 * Maps each supported ProductID to its display name, and both keyboard IDs share one name. Any
 * other value throws NotSupportedException, which App uses to reject a device and which
 * ViewModelBase.ProductName passes on.
 */
using System;

namespace ZenviZo
{
	public static class ProductIDHelper
	{
		public static string GetProductNameFromPID(ProductID productID)
		{
			switch (productID)
			{
				case ProductID.CMW: return "CadMouse Wireless";
				case ProductID.UR: return "Universal Receiver";
				case ProductID.CMPW: return "CadMouse Pro Wireless";
				case ProductID.CMPWL: return "CadMouse Pro Wireless Left";
				case ProductID.CMCW: return "CadMouse Compact Wireless";
				case ProductID.KBP_C664: return "Keyboard Pro";
				case ProductID.KBP_C668: return "Keyboard Pro";
				case ProductID.NPP: return "Numpad Pro";

				default:
					throw new NotSupportedException($"Unknown product ID number 0x{(ushort)productID:X4}");
			}
		}
	}
}
