// Form_ExStyle (linked from _telraNo) uses the same Windows declarations.
global using NativeMethods = _dorbeTo.NativeMethods;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Pairing.Tests")]

namespace _dorbeTo
{
    /// <summary>
    /// The settings program starts dorbeTo as: dorbeTo "&lt;receiver pid hex&gt; [adddevice] &lt;language&gt;".
    /// </summary>
    internal static class CmdLineArgs
    {
        public static bool AddDevice { get; private set; }
        public static ReceiverType ReceiverPid { get; private set; }

        public static void Parse(string[] args)
        {
            AddDevice = false;
            ReceiverPid = 0;
            foreach (var arg in string.Join(" ", args).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (arg.Equals("adddevice", StringComparison.OrdinalIgnoreCase))
                    AddDevice = true;
                else if (arg.Length == 2)
                    EmbeddedResources.SetLanguage(EmbeddedResources.ConvertCulture(arg));
                else if (int.TryParse(arg, NumberStyles.AllowHexSpecifier, null, out var pid))
                    ReceiverPid = (ReceiverType)pid;
            }
        }
    }

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Log.Init();
            CmdLineArgs.Parse(args);
            Log.WriteLine($"Started: receiver {CmdLineArgs.ReceiverPid:X}, add device {CmdLineArgs.AddDevice}");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var devices = new List<DevicePathEx>();
            if (!DevicePathEx.EnumerateDevices(devices) || !devices.Exists(d => d.IsReceiver))
            {
                Log.WriteLine("No receiver found.");
                return;
            }
            Application.Run(new OverviewPanel(devices));
        }
    }

    /// <summary>
    /// Documents of the XML string tables; dorbeTo reads only the embedded text tables.
    /// </summary>
    internal static class XMLDocs
    {
        public static System.Xml.XmlDocument defDoc = new System.Xml.XmlDocument();
        public static System.Xml.XmlDocument userDefDoc = new System.Xml.XmlDocument();
        public static System.Xml.XmlDocument EnUSDoc = new System.Xml.XmlDocument();
        public static System.Xml.XmlDocument userEnUSDoc = new System.Xml.XmlDocument();
    }

    public enum AlertPanelButtons
    {
        OK,
        YesNo,
        Close,
        Back,
    }
}
