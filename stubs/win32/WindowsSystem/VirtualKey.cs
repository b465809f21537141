// STAND-IN for the WinRT enum Windows.System.VirtualKey (Windows metadata, not served as a package
// for .NET Framework here). Only the members the programs name; the values are the Windows
// virtual-key codes.
namespace Windows.System
{
	public enum VirtualKey
	{
		LeftButton = 1,
		RightButton = 2,
		MiddleButton = 4,
		Shift = 16,
		Control = 17,
		Menu = 18,
		Snapshot = 44,
		LeftWindows = 91
	}
}
