/*
 * Wraps a native firmware-update library through a handle to a snapshot of attached devices.
 * GetDevices creates the snapshot on its first call, then lists one Device per index whose product
 * id passes the filter. Each Device holds only its snapshot and index and queries the library
 * again on every property read. UpdateFirmare runs the native update for that index and passes the
 * library's progress callbacks on as Progress events. Each Device keeps a reference to its
 * snapshot, and the finalizer releases the native handle once neither is reachable.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LibDFU
{
	class DeviceSnapshot
    {
        /// <summary>
        /// Payload of a Progress event: the percentage and message exactly as the library passed
        /// them.
        /// </summary>
        internal class ProgressArgs
        {
			internal UInt32 percent;
			internal String msg;
			internal ProgressArgs(UInt32 percent, String msg)
			{
				this.percent = percent;
				this.msg = msg;
			}
        }

        internal class Device
        {
            private DeviceSnapshot _deviceSnapshot;
            private UInt32 _index;

			internal Device(DeviceSnapshot deviceSnapshot, UInt32 index)
			{
				this._deviceSnapshot = deviceSnapshot;
				this._index = index;
            }

			internal UInt16 Vid
            {
                get
                {
                    return _deviceSnapshot.GetDeviceVid(_index);
                }
            }

			internal UInt16 Pid
			{
				get
				{
					return _deviceSnapshot.GetDevicePid(_index);
				}
			}

			internal UInt16 Bcd
			{
				get
				{
					return _deviceSnapshot.GetDeviceBcd(_index);
				}
			}

			internal string Path
			{
				get
				{
					return _deviceSnapshot.GetDevicePath(_index);
				}
			}

			internal string Name
			{
				get
				{
					return _deviceSnapshot.GetDeviceName(_index);
				}
			}

			internal UInt16 FirmwareBcd
			{
				get
				{
					return _deviceSnapshot.GetDeviceFirmwareBcd(_index);
				}
			}

            /// <summary>
            /// Returns the library's ReturnCode as an int, where 0 is Success.
            /// </summary>
            internal int UpdateFirmare()
            {
                return _deviceSnapshot.UpdateFirmware(_index, OnUpdateReport);
            }

            public event EventHandler<ProgressArgs> Progress;

			/// <summary>
			/// Ignores msg_type and msg_size and always returns 0 to the library. msg arrives
			/// already converted from UTF-8 by the FPUpdate marshaling.
			/// </summary>
			private UInt32 OnUpdateReport(IntPtr context, UInt32 percent, UInt32 msg_type, UInt32 msg_size, String msg)
			{
				Progress?.Invoke(this, new ProgressArgs(percent, msg));
				return 0;
			}


        }

        /// <summary>
        /// Zero means no snapshot yet. GetDevices creates one on demand, and the finalizer releases
        /// it when nonzero.
        /// </summary>
        private UInt32 _snapshot = 0;

        ~DeviceSnapshot()
        {
            if (_snapshot != 0)
            {
                NativeMethods.LibDfuReleaseSnapshot(_snapshot);
                _snapshot = 0;
            }
        }

		/// <summary>
		/// filter_pid reaches snapshot creation only on the first call; later calls reuse that
		/// snapshot and just filter its entries, with 0xFFFF meaning all. For example, a call with
		/// 0xFFFF followed by one with a specific pid returns the matching subset of the first
		/// snapshot.
		/// </summary>
		internal List<Device> GetDevices(UInt16 filter_pid = 0xFFFF)
        {
            List<Device> devices = new List<Device>();
            try
            {
                if (_snapshot == 0)
                {
                    ReturnCode rc = NativeMethods.LibDfuCreateSnapshot(out _snapshot, filter_pid);
                    if (rc != ReturnCode.Success)
                    {
                        throw new InvalidOperationException($"CreateSnapshot failed with error code {rc}");
                    }
                    // A success code with a zero handle is rejected, because zero is the "no
                    // snapshot" marker.
                    if (_snapshot == 0)
                    {
                        throw new InvalidOperationException("CreateSnapshot return invalid handle");
                    }
                }

                UInt32 devCount = 0;
                ReturnCode result = NativeMethods.LibDfuGetDeviceCount(_snapshot, out devCount);
                if (result != ReturnCode.Success)
                {
                    throw new InvalidOperationException($"GetDeviceCount failed with error code {result}");
                }

                // Each index reads its pid from the library. A failed read leaves 0, which passes
                // only a 0xFFFF filter or a filter of 0.
                for (UInt32 i = 0; i < devCount; i++)
                {
                    UInt16 pid = GetDevicePid(i);
                    if (filter_pid == 0xFFFF || filter_pid == pid)
                    {
                        devices.Add(new Device(this, i));
                    }
                }
            }
            catch (InvalidOperationException)
            {

            }
            // Failures in creation or counting are swallowed, so the caller gets an empty list
            // instead of an exception.
            return devices;
        }

		/// <summary>
		/// The 16-bit getters here and below ignore the return code and yield 0 when the library
		/// call fails.
		/// </summary>
		private UInt16 GetDeviceVid(UInt32 index)
		{
			UInt16 vid = 0;
			NativeMethods.LibDfuGetDeviceVID(_snapshot, index, out vid);
			return vid;
		}

		private UInt16 GetDevicePid(UInt32 index)
		{
			UInt16 vid = 0;
			NativeMethods.LibDfuGetDevicePID(_snapshot, index, out vid);
			return vid;
		}

		private UInt16 GetDeviceBcd(UInt32 index)
		{
			UInt16 vid = 0;
			NativeMethods.LibDfuGetDeviceBCD(_snapshot, index, out vid);
			return vid;
		}

		/// <summary>
		/// Two calls: a query with a null buffer returns the needed size, then a StringBuilder
		/// sized from it is filled. Any failure returns null instead of throwing.
		/// </summary>
		private String GetDevicePath(UInt32 index)
		{
			StringBuilder path = null;
			try
			{
				UInt32 size = 0;
				ReturnCode rc = NativeMethods.LibDfuGetDevicePath(_snapshot, index, path, ref size);
				if (rc != ReturnCode.Success)
				{
					throw new InvalidOperationException($"{nameof(GetDevicePath)} failed with error code {rc}");
				}
				path = new StringBuilder((int)size - 1);
				rc = NativeMethods.LibDfuGetDevicePath(_snapshot, index, path, ref size);
				if (rc != ReturnCode.Success)
				{
					throw new InvalidOperationException($"{nameof(GetDevicePath)} failed with error code {rc}");
				}
			}
			catch (InvalidOperationException)
			{
			}
			return path?.ToString();
		}

		/// <summary>
		/// Uses the same two-call sizing and null-on-failure as GetDevicePath.
		/// </summary>
		private String GetDeviceName(UInt32 index)
		{
			StringBuilder name = null;
			try
			{
				UInt32 size = 0;
				ReturnCode rc = NativeMethods.LibDfuGetDeviceName(_snapshot, index, name, ref size);
				if (rc != ReturnCode.Success)
				{
					throw new InvalidOperationException($"{nameof(GetDeviceName)} failed with error code {rc}");
				}
				name = new StringBuilder((int)size - 1);
				rc = NativeMethods.LibDfuGetDeviceName(_snapshot, index, name, ref size);
				if (rc != ReturnCode.Success)
				{
					throw new InvalidOperationException($"{nameof(GetDeviceName)} failed with error code {rc}");
				}
			}
			catch (InvalidOperationException)
			{
			}
			return name?.ToString();
		}

		private UInt16 GetDeviceFirmwareBcd(UInt32 index)
		{
            UInt16 fw_bcd = 0;
            NativeMethods.LibDfuGetDeviceFirmwareBCD(_snapshot, index, out fw_bcd);
            return fw_bcd;
		}

		/// <summary>
		/// The context argument is always IntPtr.Zero. Callbacks reach their Device through the
		/// delegate's target instance instead, and a null cb passes a null function pointer.
		/// </summary>
		private int UpdateFirmware(UInt32 index, FPUpdate cb = null)
		{
            ReturnCode rc = NativeMethods.LibDfuUpdateDevice(_snapshot, index, cb, IntPtr.Zero);
            return (int)rc;
        }

		/// <summary>
		/// Cdecl delegate matching the library's progress callback; the message is marshaled from
		/// UTF-8 into a managed string.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate UInt32 FPUpdate(IntPtr context, UInt32 percent, UInt32 msg_type, UInt32 msg_size, [MarshalAs(UnmanagedType.LPUTF8Str)] String msg);

		/// <summary>
		/// Every entry point uses Cdecl and returns ReturnCode; snapshot handles pass as 32-bit
		/// unsigned values.
		/// </summary>
		private static class NativeMethods
		{
			private const string NativeAssemblyName = "libdfu.dll";

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuCreateSnapshot", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuCreateSnapshot(out UInt32 handle, [In] UInt32 pid);

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuReleaseSnapshot", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuReleaseSnapshot([In] UInt32 handle);

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceCount", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuGetDeviceCount([In] UInt32 handle, out UInt32 dev_count);

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceVID", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuGetDeviceVID([In] UInt32 handle, [In] UInt32 index, out UInt16 vid);

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDevicePID", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuGetDevicePID([In] UInt32 handle, [In] UInt32 index, out UInt16 pid);

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceBCD", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuGetDeviceBCD([In] UInt32 handle, [In] UInt32 index, out UInt16 bcd);

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceName", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuGetDeviceName([In] UInt32 handle, [In] UInt32 index, [In, Out] StringBuilder name, [In, Out] ref UInt32 size);

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDevicePath", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuGetDevicePath([In] UInt32 handle, [In] UInt32 index, [In, Out] StringBuilder path, [In, Out] ref UInt32 size);

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceFirmwareBCD", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuGetDeviceFirmwareBCD([In] UInt32 handle, [In] UInt32 index, out UInt16 fw_bcd);

			[DllImport(NativeAssemblyName, EntryPoint = "LibDfuUpdateDevice", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			internal static extern ReturnCode LibDfuUpdateDevice([In] UInt32 handle, [In] UInt32 index, [In] FPUpdate cb, [In] IntPtr context);
		}

		/// <summary>
		/// Integer results of the library. Only Success is tested by name; other values appear in
		/// exception messages or as the int returned from UpdateFirmware.
		/// </summary>
		private enum ReturnCode : int
		{
			Success = 0,
			ErrorNoData = 1,
			ErrorInvalidArgument = 2,
			ErrorInsufficientBuffer = 3,
			ErrorInternal = 4,
			ErrorCancelled = 5,
			ErrorNotImplemented = 6,
		}
    }
}
