/*
 * Watches one device on a background thread and raises two events: OnDeviceConnected when a docked
 * or state packet carries a nonzero second byte, and OnDataReceived with an integer taken from
 * axis packets or from raw-input mouse and keyboard messages. StartTracking collects raw-input
 * handles for mouse and keyboard types, creates a manual-reset close event and then starts
 * ThreadProc. ThreadProc loops on overlapped HID reads until that event, a read error or a wait
 * error ends it. StopTracking signals the event and joins the thread. For raw input, the window
 * procedure first calls the static GetWmInputMessage, which stores the message in shared static
 * state, and then calls DispatchWmInputMessage on a context to filter it by device handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace _dorbeTo
{
	public class DeviceContext
	{
		/// <summary>
		/// Worker thread; non-null from StartTracking until StopTracking has joined it.
		/// </summary>
		private Thread _thread;
		/// <summary>
		/// Close event for the worker. The worker closes it itself and sets this back to
		/// IntPtr.Zero on exit, which is how StopTracking knows to skip SetEvent.
		/// </summary>
		private IntPtr _closeEvent;
		private DeviceInfo _device;
		/// <summary>
		/// Keeps OnDeviceConnected to one firing per tracking session; StartTracking resets it to
		/// false.
		/// </summary>
		private bool _isConnected;

		public event Action<DevicePathEx> OnDeviceConnected;
		public event Action<int> OnDataReceived;

		/// <summary>
		/// Raw-input device handles whose names match this device's HID or consumer path.
		/// OpenRawInput fills the list and DispatchWmInputMessage uses it as a filter.
		/// </summary>
		List<IntPtr> _riHandleList = new List<IntPtr>();

		public DeviceContext(DeviceInfo device)
		{
			_device = device;
		}

		public bool ExistingPairing { get; private set; }

		public DeviceType Type { get { return _device.Type; } }
		public bool IsMouse { get { return _device.IsMouse; } }
		public bool IsKeyboard { get { return _device.IsKeyboard; } }

		public void StartTracking()
		{
			_isConnected = false;
			if (_device.IsMouse || _device.IsKeyboard)
			{
				OpenRawInput();
			}
			// The event must exist before the thread starts, because ThreadProc puts it into its
			// wait array at index 1.
			_closeEvent = NativeMethods.CreateEvent(IntPtr.Zero, true, false, "");
			_thread = new Thread(ThreadProc);
			_thread.IsBackground = true;
			_thread.Start();
		}

		public void StopTracking()
		{
			// When the worker has already exited and zeroed the handle, SetEvent is skipped and
			// Join returns at once.
			if (_closeEvent != IntPtr.Zero && !NativeMethods.SetEvent(_closeEvent))
			{
				Log.WriteLine($"Failed to SetEvent, error {Marshal.GetLastWin32Error()}");
			}
			if (_thread != null)
			{
				_thread.Join();
				_thread = null;
			}
		}

		private void ThreadProc()
		{
			Log.WriteLine($"Started thread for {_device.DevicePath}, path: {_device.DevicePath.Path}");
			// If the open fails, only the close event is released; nothing else has been allocated
			// yet.
			IntPtr client = EuclidControl.HidClientOpen(_device.DevicePath.Path);
			if (client == EuclidControl.InvalidHandleValue)
			{
				Log.WriteLine("Failed to open HID client");
				NativeMethods.CloseHandle(_closeEvent);
				_closeEvent = IntPtr.Zero;
				return;
			}
			NativeOverlapped readOverlapped = new NativeOverlapped();
			readOverlapped.OffsetHigh = 0;
			readOverlapped.OffsetLow = 0;
			// Manual-reset, initially non-signaled event that the read's OVERLAPPED uses to signal
			// completion.
			readOverlapped.EventHandle = NativeMethods.CreateEvent(IntPtr.Zero, true, false, "");

			// NativeOverlapped is a struct, so Alloc boxes and pins a copy. The OS writes to that
			// copy through nativeOverlapped, and the local keeps only the event handle value,
			// which cleanup uses.
			GCHandle gcHandle = GCHandle.Alloc(readOverlapped, GCHandleType.Pinned);
			IntPtr nativeOverlapped = gcHandle.AddrOfPinnedObject();

			// Two-handle wait array: index 0 is the read event and index 1 is the close event, so
			// the result minus WAIT_OBJECT_0 tells which one fired. If both are set, the lower
			// index (the read) is reported first.
			IntPtr hArr = Marshal.AllocHGlobal(IntPtr.Size * 2);
			Marshal.WriteIntPtr(hArr, 0, readOverlapped.EventHandle);
			Marshal.WriteIntPtr(hArr, IntPtr.Size, _closeEvent);

			// Each read asks for up to 32 bytes into one unmanaged buffer that every iteration
			// reuses.
			uint messageSize = 32;
			IntPtr data = Marshal.AllocHGlobal((int)messageSize);

			bool isTerminated = false;
			while (!isTerminated)
			{
				uint received = 0;
				// A read either completes at once or returns 997 (ERROR_IO_PENDING) while still in
				// flight. Both cases go on to the wait; any other error ends the loop.
				if (NativeMethods.ReadFile(client, data, messageSize, out received, nativeOverlapped) || Marshal.GetLastWin32Error() == 997)
				{
					// uint.MaxValue is an infinite timeout, so the thread blocks until a read
					// completes or StopTracking signals.
					uint waitResult = NativeMethods.WaitForMultipleObjects(2, hArr, false, uint.MaxValue);
					switch (waitResult)
					{
						case NativeMethods.WAIT_OBJECT_0 + 0:
							{
								// bWait false is enough because the event already signaled
								// completion. A zero-byte result is handled like a failure and
								// ends the thread.
								if (NativeMethods.GetOverlappedResult(client, nativeOverlapped, out received, false) && received > 0)
								{
									byte[] chunk = new byte[received];
									Marshal.Copy(data, chunk, 0, (int)received);
									switch (chunk[0])
									{
										// Packet types 23 and 27 are handled alike: the first one
										// with a nonzero second byte fires OnDeviceConnected. With
										// no subscriber attached, _isConnected stays false, so a
										// later packet can still fire it.
										case 23:
											// docked
											if (!_isConnected && chunk[1] != 0 && OnDeviceConnected != null)
											{
												OnDeviceConnected(_device.DevicePath);
												_isConnected = true;
											}
											break;
										case 27:
											// state
											if (!_isConnected && chunk[1] != 0 && OnDeviceConnected != null)
											{
												OnDeviceConnected(_device.DevicePath);
												_isConnected = true;
											}
											break;
										case 1:
											// axes
											if (OnDataReceived != null)
											{
												// Bytes 1 to 12 hold six signed 16-bit axes read
												// with BitConverter, and the reported value is the
												// largest magnitude. For example, axes -300, 20, 0,
												// 0, 5, 0 give 300.
												int[] axes = new int[6];
												for (int i = 0; i < axes.Length; i++)
													axes[i] = Math.Abs(BitConverter.ToInt16(chunk, 2 * i + 1));
												int value = axes.Max();
												OnDataReceived?.Invoke(value);
											}
											break;
										default:
											Log.WriteLine($"Unknown packet type 0x{chunk[0]:X2}");
											break;
									}
								}
								else
								{
									Log.WriteLine($"GetOverlappedResult failed, error {Marshal.GetLastWin32Error()}, exiting from thread.");
									isTerminated = true;
								}
							}
							break;
						case NativeMethods.WAIT_OBJECT_0 + 1:
							Log.WriteLine("Exit from thread by setting close event");
							isTerminated = true;
							break;
						default:
							Log.WriteLine($"WaitForMultipleObjects returned {waitResult} (error {Marshal.GetLastWin32Error()}). Exiting from thread.");
							isTerminated = true;
							break;
					}
				}
				else
				{
					Log.WriteLine($"ReadFile failed, error {Marshal.GetLastWin32Error()}, exiting from thread");
					isTerminated = true;
				}
			}

			// Cleanup runs after every exit path of the loop except a failed HID open, which
			// releases only the close event and returns before other resources are allocated.
			EuclidControl.HidClientClose(client);

			Marshal.FreeHGlobal(data);
			Marshal.FreeHGlobal(hArr);
			NativeMethods.CloseHandle(readOverlapped.EventHandle);
			NativeMethods.CloseHandle(_closeEvent);
			gcHandle.Free();
			_closeEvent = IntPtr.Zero;
			Log.WriteLine($"Ended thread for {_device.DevicePath}, path: {_device.DevicePath.Path}");
		}

		private void OpenRawInput()
		{
			// Clearing first means a repeated StartTracking rebuilds the list instead of appending
			// to it.
			_riHandleList.Clear();

			// get number of raw input devices & alloc mem
			uint deviceCount = 0;
			int size = Marshal.SizeOf(typeof(NativeMethods.RawInputDeviceList));
			// The first call passes null and only receives the count; the second fills the array
			// sized from that count.
			NativeMethods.GetRawInputDeviceList(null, ref deviceCount, size);
			NativeMethods.RawInputDeviceList[] deviceList = new NativeMethods.RawInputDeviceList[(int)deviceCount];

			// get attached devices
			NativeMethods.GetRawInputDeviceList(deviceList, ref deviceCount, size);

			// Null HID or consumer paths are skipped. A device with neither path gets an empty
			// handle list, so DispatchWmInputMessage ignores all its raw input.
			foreach (string path in new string[] { _device.DevicePathHID?.Path, _device.DevicePathConsumer?.Path }.Where(p => p != null))
			{
				// Only the part before the first '{' is compared, case-insensitively. For example,
				// "A#B#{guid}" becomes "A#B#".
				string devPath = path.Substring(0, path.IndexOf('{'));
				foreach (NativeMethods.RawInputDeviceList rawDevice in deviceList)
				{
					String name = GetRawInputDeviceName(rawDevice.hDevice);

					// A raw name is cut only when '{' appears after position 0; a name without one
					// is compared whole.
					var nextLevelIndex = name.IndexOf('{');
					if (nextLevelIndex > 0)
					{
						name = name.Substring(0, nextLevelIndex);
					}

					if (devPath.Equals(name, StringComparison.InvariantCultureIgnoreCase))
					{
						_riHandleList.Add(rawDevice.hDevice);
					}
				}
			}
		}

		private void CloseRawInput()
		{
			_riHandleList.Clear();
		}

		private string GetRawInputDeviceName(IntPtr deviceHandle)
		{
			string deviceName = string.Empty;
			uint size = 0;

			// current API override to get the name easy.
			NativeMethods.GetRawInputDeviceInfo(deviceHandle, NativeMethods.RID_DEVICE_INFO_COMMAND.RIDI_DEVICENAME, IntPtr.Zero, ref size);

			if (size > 0)
			{
				IntPtr pData = Marshal.AllocHGlobal((int)size);
				NativeMethods.GetRawInputDeviceInfo(deviceHandle, NativeMethods.RID_DEVICE_INFO_COMMAND.RIDI_DEVICENAME, pData, ref size);
				deviceName = Marshal.PtrToStringAnsi(pData);
				Marshal.FreeHGlobal(pData);
			}

			return deviceName;
		}

		/// <summary>
		/// Shared by all instances: it holds the last WM_INPUT parsed by GetWmInputMessage, and
		/// every DispatchWmInputMessage call reads it. Dispatch must therefore follow the parse of
		/// the same message.
		/// </summary>
		private static NativeMethods.RawInput _rawData;

		/// <summary>
		/// For WM_INPUT, _rawData is reset to a default before reading, so a failed read leaves an
		/// empty header rather than the previous message. Returns true only when data was read; any
		/// other message leaves _rawData as it was.
		/// </summary>
		public static bool GetWmInputMessage(ref Message m)
		{
			bool result = false;
			if (m.Msg == NativeMethods.WM_INPUT)
			{
				_rawData = new NativeMethods.RawInput();
				uint dwSize = 0;
				// The first call with a null buffer only sets dwSize; the second fills the buffer
				// allocated from it.
				NativeMethods.GetRawInputData(m.LParam, NativeMethods.RID_INPUT, IntPtr.Zero, ref dwSize, (uint)Marshal.SizeOf(typeof(NativeMethods.RawInputHeader)));
				IntPtr buff = Marshal.AllocHGlobal((int)dwSize);
				try
				{
					if (NativeMethods.GetRawInputData(m.LParam, NativeMethods.RID_INPUT, buff, ref dwSize, (uint)Marshal.SizeOf(typeof(NativeMethods.RawInputHeader))) > 0)
					{
						_rawData = (NativeMethods.RawInput)(Marshal.PtrToStructure(buff, typeof(NativeMethods.RawInput)));
						result = true;
					}
				}
				finally
				{
					Marshal.FreeHGlobal(buff);
				}
			}
			return result;
		}

		public void DispatchWmInputMessage()
		{
			// FirstOrDefault yields IntPtr.Zero when no handle matches, so this acts as a
			// membership test on the header's device handle.
			if (_riHandleList.FirstOrDefault(h => h == _rawData.Header.Device) != IntPtr.Zero)
			{
				if (_rawData.Header.Type == NativeMethods.RawInputType.Mouse)
				{
					// Reports 3 when the mouse moved on either axis, otherwise 6.
					int updown = _rawData.data.Mouse.LastX;
					int shift = _rawData.data.Mouse.LastY;
					int type = 6;
					if (updown != 0 || shift != 0)
						type = 3;

					OnDataReceived?.Invoke(type);
				}
				else if (_rawData.Header.Type == NativeMethods.RawInputType.Keyboard)
				{
					// Fires 76 only on release (KeyBreak set) of a key whose virtual key lies in
					// the VK_NUMPAD0 to VK_NUMPAD9 range. Presses and all other keys are ignored.
					bool keyReleased = (_rawData.data.Keyboard.Flags & NativeMethods.RawKeyboardFlags.KeyBreak) != 0;
					bool keypadEnter = _rawData.data.Keyboard.VKey >= NativeMethods.VK_NUMPAD0 && _rawData.data.Keyboard.VKey <= NativeMethods.VK_NUMPAD9;
					if (keyReleased && keypadEnter)
					{
						OnDataReceived?.Invoke(76);
					}
				}
			}
		}
	}
}
