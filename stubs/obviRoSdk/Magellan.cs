// Stand-in for the _obviRo device SDK (the 3D input device driver's client library) that
// 006_3DDemo calls. It is not the SDK: it plays one device whose input comes from a text file
// named by the environment variable OBVIRO_DEVICE (read as it grows; a run appends lines):
//   motion X Y Z A B C   one motion event (pan X/Y/Z, rotation about X/Y/Z)
//   button               one button press      zero   the cap is back at rest
//   wait MS              pause before the next line
// OBVIRO_DEVICE_TYPE names the device model (default SpaceMouse; an unknown name gives
// UnknownDevice). Each event is posted to the window given to InitDevice as a message
// (Mono's XplatUI.PostMessage), which GetDeviceMessage decodes in the form's WndProc.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace _obviRo
{
	public static class CommonTypes
	{
		public enum InitCode { Success, NoDevice }
	}

	public static class BriteZa
	{
		public static void SiTerminate() { }
	}

	public static class Magellan
	{
		public enum DeviceType { SpaceBall, SpaceMouse, CadMan, Traveler, SpacePilot, UnknownDevice }
		public enum MagellanEventTypes { MotionEvent, ButtonPressEvent, ZeroEvent }
		// One value per tab of the trainer: which axis UpdateTransformMatrix lets through.
		public enum MotionData { None = 1, PanUD, PanLR, Zoom, RotY, RotX, RotZ, All }

		public struct MagellanEvent
		{
			public MagellanEventTypes EventType;
			public int XData, YData, ZData, AData, BData, CData;
		}

		// Column-major 4x4 pose of the model: three axis columns and the translation (12..14).
		public static double[] mathFrame = Identity();
		// Scale of motion to pose change (set by the speed control).
		public static double Speed = 1;

		const int DeviceMsg = 0x8000 + 0x3D;
		static DeviceType type = DeviceType.UnknownDevice;
		static MotionData allowed = MotionData.All;
		static IntPtr window;
		static Timer timer;
		static string source;
		static long readPos;
		static DateTime waitUntil;
		static readonly Queue<string> lines = new Queue<string>();
		static readonly Queue<MagellanEvent> events = new Queue<MagellanEvent>();

		public static int InitDevice(string appName, uint hwnd)
		{
			source = Environment.GetEnvironmentVariable("OBVIRO_DEVICE");
			if (string.IsNullOrEmpty(source))
			{
				type = DeviceType.UnknownDevice;
				return (int)CommonTypes.InitCode.NoDevice;
			}
			if (!Enum.TryParse(Environment.GetEnvironmentVariable("OBVIRO_DEVICE_TYPE") ?? "SpaceMouse", out type))
				type = DeviceType.UnknownDevice;
			File.AppendAllText(source, "");
			readPos = new FileInfo(source).Length;
			lines.Clear();
			events.Clear();
			window = new IntPtr(hwnd);
			timer = new Timer { Interval = 20 };
			timer.Tick += delegate { Poll(); };
			timer.Start();
			return (int)CommonTypes.InitCode.Success;
		}

		public static void CloseDevice()
		{
			if (timer != null) timer.Dispose();
			timer = null;
		}

		public static DeviceType GetDeviceType() { return type; }

		public static void ResetView() { mathFrame = Identity(); }

		public static void SetAllowedMotion(MotionData motion) { allowed = motion; }

		public static void SetWindowSize(int width, int height) { }

		public static bool GetDeviceMessage(ref Message m, ref MagellanEvent e)
		{
			if (m.Msg != DeviceMsg || events.Count == 0)
				return false;
			e = events.Dequeue();
			return true;
		}

		public static void UpdateTransformMatrix(MagellanEvent e)
		{
			if (e.EventType != MagellanEventTypes.MotionEvent)
				return;
			double[] v = { e.XData, e.YData, e.ZData, e.AData, e.BData, e.CData };
			// Order of the axes as the tabs teach them (after None): Y, X, Z, B, A, C.
			int[] tabAxis = { 1, 0, 2, 4, 3, 5 };
			for (int i = 0; i < 6; i++)
			{
				bool pass = allowed == MotionData.All || (allowed > MotionData.None && tabAxis[allowed - MotionData.PanUD] == i);
				v[i] = pass ? v[i] * Speed / 5000 : 0;
			}
			mathFrame[12] += v[0];
			mathFrame[13] += v[1];
			mathFrame[14] += v[2];
			Rotate(1, 2, v[3]);
			Rotate(2, 0, v[4]);
			Rotate(0, 1, v[5]);
		}

		static void Rotate(int i, int j, double r)
		{
			double c = Math.Cos(r), s = Math.Sin(r);
			for (int k = 0; k < 12; k += 4)
			{
				double p = mathFrame[k + i], q = mathFrame[k + j];
				mathFrame[k + i] = c * p - s * q;
				mathFrame[k + j] = s * p + c * q;
			}
		}

		static double[] Identity() { return new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }; }

		static void Poll()
		{
			using (var f = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			{
				f.Position = readPos;
				string text = new StreamReader(f).ReadToEnd();
				int end = text.LastIndexOf('\n') + 1;
				readPos += System.Text.Encoding.UTF8.GetByteCount(text.Substring(0, end));
				foreach (string l in text.Substring(0, end).Split('\n'))
					if (l.Trim().Length > 0) lines.Enqueue(l.Trim());
			}
			while (lines.Count > 0 && DateTime.Now >= waitUntil)
			{
				string[] w = lines.Dequeue().Split(' ');
				var e = new MagellanEvent();
				if (w[0] == "wait") { waitUntil = DateTime.Now.AddMilliseconds(int.Parse(w[1])); continue; }
				if (w[0] == "button") e.EventType = MagellanEventTypes.ButtonPressEvent;
				else if (w[0] == "zero") e.EventType = MagellanEventTypes.ZeroEvent;
				else if (w[0] == "motion")
				{
					e.XData = int.Parse(w[1]); e.YData = int.Parse(w[2]); e.ZData = int.Parse(w[3]);
					e.AData = int.Parse(w[4]); e.BData = int.Parse(w[5]); e.CData = int.Parse(w[6]);
				}
				else continue;
				events.Enqueue(e);
				Post();
			}
		}

		static void Post()
		{
			Assembly swf = typeof(Form).Assembly;
			Type msg = swf.GetType("System.Windows.Forms.Msg");
			swf.GetType("System.Windows.Forms.XplatUI")
				.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null)
				.Invoke(null, new object[] { window, Enum.ToObject(msg, DeviceMsg), IntPtr.Zero, IntPtr.Zero });
		}
	}
}
