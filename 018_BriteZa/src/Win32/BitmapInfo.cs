/*
 * Native BITMAPINFO layout: a header followed by a one-entry color table. The explicit cast copies
 * the structure from a native pointer.
 */
using System.Runtime.InteropServices;

namespace BriteZa.Win32
{
	public struct BitmapInfo
	{
		public BitmapInfoHeader Header;

		/// <summary>
		/// SizeConst 1 marshals exactly one color entry.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
		public RGBQuad[] Colors;

		public static explicit operator BitmapInfo(nint v)
		{
			return (BitmapInfo)Marshal.PtrToStructure(v, typeof(BitmapInfo));
		}
	}
}
