using System.Runtime.InteropServices;
using System.Windows;

namespace ZenviZo
{
	internal class NativeMethods
	{
		[DllImport("user32.dll")]
		internal static extern bool GetCursorPos(out POINT lpPoint);

		/// <summary>
		/// Field order and int width must match the native POINT layout for GetCursorPos.
		/// </summary>
		internal struct POINT
		{
			// POINT defines the x and y coordinate of the location of the cursor relative to the window receiving the input event.
			internal int X;
			internal int Y;

			/// <summary>
			/// Converts to a WPF Point without any DPI or coordinate-space change.
			/// </summary>
			public static implicit operator Point(POINT pt)
			{
				return new Point(pt.X, pt.Y);
			}
		}
	}
}
