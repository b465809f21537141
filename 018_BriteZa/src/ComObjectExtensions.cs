using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BriteZa
{
	public static class ComObjectExtensions
	{
		/// <summary>
		/// Releases the runtime callable wrapper of a COM object; other objects are left alone.
		/// </summary>
		public static void ReleaseComObject(this object comObject)
		{
			if (Marshal.IsComObject(comObject))
			{
				Marshal.ReleaseComObject(comObject);
			}
		}

		/// <summary>
		/// Disposes every item of the sequence.
		/// </summary>
		public static void Dispose(this IEnumerable<IDisposable> items)
		{
			foreach (IDisposable item in items)
			{
				item?.Dispose();
			}
		}
	}
}
