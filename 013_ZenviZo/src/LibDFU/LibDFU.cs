/*
 * Declares the entry points exported by libdfu.dll, all using the Cdecl convention and returning a
 * ReturnCode status. CreateSnapshot yields a handle, and the per-device getters take that handle
 * plus a device index. ReleaseSnapshot frees the handle. String getters fill a caller-supplied
 * StringBuilder, with the buffer size passed in and out by reference. UpdateDevice reports
 * progress through the FPUpdate callback. A separate listener handle goes through create, start,
 * wait, stop and release calls, and ListenerWaitFor reports changes through FPChanged.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace LibDFU
{
    /// <summary>
    /// Status returned by every import below; it is backed by uint so it matches the native 32-bit
    /// unsigned return value.
    /// </summary>
    internal enum ReturnCode : uint
    {
        Success = 0,
        ErrorNoData = 1,
        ErrorInvalidArgument = 2,
        ErrorInsufficientBuffer = 3,
        ErrorInternal = 4,
        ErrorCancelled = 5,
        ErrorNotImplemented = 6,
        ErrorCreateDevice = 7,
    }

    /// <summary>
    /// Wrapper for native methods in libdfu.dll
    /// </summary>
    internal static class LibDFU
    {
        /// <summary>
        /// Resolved through the normal DLL search the first time any import is called.
        /// </summary>
        const string NativeAssemblyName = "libdfu.dll";

        /// <summary>
        /// Writes the new handle to the out parameter; DeviceSnapshot treats a zero handle as a
        /// failure even when the status is Success.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuCreateSnapshot", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode CreateSnapshot(out UInt32 handle, [In] UInt32 pid);

        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuReleaseSnapshot", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode ReleaseSnapshot([In] UInt32 handle);

        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceCount", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetDeviceCount([In] UInt32 handle, [Out] out UInt32 dev_count);

        /// <summary>
        /// The numeric getters write their result through an out pointer; the returned status says
        /// whether that value is meaningful.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceVID", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetDeviceVID([In] UInt32 handle, [In] UInt32 index, [Out] out UInt16 vid);

        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDevicePID", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetDevicePID([In] UInt32 handle, [In] UInt32 index, [Out] out UInt16 pid);

        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceBCD", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetDeviceBCD([In] UInt32 handle, [In] UInt32 index, [Out] out UInt16 bcd);

        /// <summary>
        /// With CharSet.Ansi the StringBuilder is marshalled as a narrow char buffer.
        /// DeviceSnapshot first calls this with a null buffer and size 0 to learn the length, then
        /// calls it again with a buffer of that size.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceName", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetDeviceName([In] UInt32 handle, [In] UInt32 index, [In, Out] StringBuilder name, [In, Out] ref UInt32 size);

        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDevicePath", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetDevicePath([In] UInt32 handle, [In] UInt32 index, [In, Out] StringBuilder path, [In, Out] ref UInt32 size);

        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceFirmwareBCD", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetDeviceFirmwareBCD([In] UInt32 handle, [In] UInt32 index, [Out] out UInt16 fw_bcd);

        /// <summary>
        /// DeviceSnapshot calls this once, with a fixed 15-character buffer and size 16.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceSerialNumber", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetDeviceSerialNumber([In] UInt32 handle, [In] UInt32 index, [In, Out] StringBuilder sn, [In, Out] ref UInt32 size);

        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetDeviceUpdateTime", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetDeviceUpdateTime([In] UInt32 handle, [In] UInt32 index, [Out] out UInt16 time);

        /// <summary>
        /// The marshaller keeps the cb delegate alive only for the duration of this call, so the
        /// callback must not be stored natively beyond it. The context pointer is handed back
        /// unchanged as the callback's first argument.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuUpdateDevice", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode UpdateDevice([In] UInt32 handle, [In] UInt32 index, [In] FPUpdate cb, [In] IntPtr context);
        /// <summary>
        /// The message arrives as UTF-8 and may be null. The returned value goes back to the native
        /// updater, and DeviceSnapshot always returns 0.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate UInt32 FPUpdate(IntPtr context,
                                  UInt32 percent,
                                  UInt32 msg_type,
                                  UInt32 msg_size,
                                  [MarshalAs(UnmanagedType.LPUTF8Str)] string? msg);

        /// <summary>
        /// Listener handles are separate from snapshot handles and are released with
        /// ReleaseListener.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuCreateListener", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode CreateListener([Out]out UInt32 handle);

        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuReleaseListener", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode ReleaseListener([In] UInt32 handle);

        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuListenerStart", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode ListenerStart([In] UInt32 handle);
        
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuListenerStop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode ListenerStop([In] UInt32 handle);

        /// <summary>
        /// Called back from ListenerWaitFor, receiving the context pointer passed to that call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate UInt32 FPChanged(IntPtr context);
        
        /// <summary>
        /// As with UpdateDevice, the cb delegate is kept alive only while this call is running.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuListenerWaitFor", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode ListenerWaitFor([In] UInt32 handle, [In] FPChanged cb, [In] IntPtr context, [In] UInt32 timeout);
        
        /// <summary>
        /// Takes a snapshot handle and the device index of a receiver.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetReceiverSlotCount", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetReceiverSlotCount([In] UInt32 handle, [In] UInt32 index, out UInt32 slot_count);
        
        /// <summary>
        /// The slot argument selects which paired entry of the receiver to read; the serial buffer
        /// and size work as in the other string getters.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuGetReceiverSlotSerialNumber", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode GetReceiverSlotSerialNumber([In] UInt32 handle, [In] UInt32 index, UInt32 slot, [In, Out] StringBuilder sn, [In, Out] ref UInt32 size);
        
        /// <summary>
        /// The serial number is sent as an ANSI C string. DeviceSnapshot reads Success as paired
        /// and ErrorNoData as not paired.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuReceiverIsDevicePaired", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode IsDevicePaired([In] UInt32 handle, [In] UInt32 index, [In, MarshalAs(UnmanagedType.LPStr)] StringBuilder sn);

        /// <summary>
        /// The err out value carries an extra native error code, which DeviceSnapshot only logs.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuReceiverUnpair", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode ReceiverUnpair([In] UInt32 handle, [In] UInt32 index, [In, MarshalAs(UnmanagedType.LPStr)] StringBuilder sn, out int err);

        /// <summary>
        /// The pid argument is the product ID of the device being paired to the receiver at index.
        /// </summary>
        [DllImport(NativeAssemblyName, EntryPoint = "LibDfuReceiverPair", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern ReturnCode ReceiverPair([In] UInt32 handlee, [In] UInt32 index, [In] UInt16 pid, [In, MarshalAs(UnmanagedType.LPStr)] StringBuilder sn, out int err);
    }
}
