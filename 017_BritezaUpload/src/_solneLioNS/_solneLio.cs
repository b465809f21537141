/*
 * Runs one upload pass: reads the user's info XML, checks consent and whether an upload is due,
 * then builds a zip in memory and uploads it as a newly named blob. Run sets the order: consent
 * and IsDue are checked before the control file is read, so nothing is collected when no upload is
 * due. Pack walks each collection of the control file and fills a JSON record from the registry,
 * the environment and the user's files, through Hardware, Names, AddAppUsageStats and AddFiles.
 * Only after Upload returns does Run stamp LastUploadDate and write the user info back, and that
 * date is what the next IsDue reads.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Xml.Serialization;
using _solneLioControlNS;
using AppUsageStatsNS;
using Azure.Storage.Blobs;
using LogAppUsageNS;
using Microsoft.Win32;
using UserInfoNS;

namespace _solneLioNS
{
    /// <summary>
    /// Collects what the control file asks for, packs it and uploads it to the blob store that the
    /// user's info names, when the user agreed to it and an upload is due.
    /// </summary>
    public class _solneLio
    {
        /// <summary>
        /// This one key supplies both the home directory read below and the Version value recorded
        /// in Pack.
        /// </summary>
        private const string _obviRoWareKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare";
        /// <summary>
        /// Read once when the object is built; an absent value name gives the empty default, and
        /// the installed files then resolve to a solneLio folder under the current directory.
        /// </summary>
        private readonly string homeDir = Registry.GetValue(_obviRoWareKey, "Home Directory", "").ToString();
        /// <summary>
        /// Per-user roaming folder that holds the log, the saved user info, AppUsageStats.xml and
        /// the Cfg, navlib and Diag folders that Pack adds.
        /// </summary>
        private readonly string userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dravaNo", "obviRoWare");

        private string UserInfoFile => Path.Combine(userDir, "UserInfo.xml");

        /// <summary>
        /// Started without arguments it uploads once CollectionPeriod days have passed since the
        /// last upload; started with a trigger name (OnInstall, OnUpdate, OnNewDevice, OnCrash) it
        /// uploads when that trigger is on. Any error is logged and ends the run.
        /// </summary>
        public void Run()
        {
            // newLog true truncates the log, so the file holds only the current run.
            LogMessage("solneLio: Starting\n", true);
            try
            {
                // The user's own copy wins; without one the installed default applies.
                UserInfo userInfo = Read<UserInfo>(File.Exists(UserInfoFile) ? UserInfoFile : Path.Combine(homeDir, "solneLio", "UserInfo.xml"));
                LogAppUsageType usage = userInfo.LogAppUsage;
                // An explicit user choice overrides the installed Enabled default; this value and
                // SendTo3Dx.Enabled must both be true to go on.
                bool consent = usage.UserEnabledSpecified ? usage.UserEnabled : usage.Enabled;
                if (!consent || !usage.SendTo3Dx.Enabled)
                {
                    LogMessage("solneLio: Not enabled by the user\n", false);
                    return;
                }
                // IsDue also reads the command line, so a trigger run can upload before the
                // collection period has passed.
                if (!IsDue(usage))
                {
                    LogMessage("solneLio: No upload due\n", false);
                    return;
                }

                // Read only once an upload is due; a missing or malformed file throws, and the
                // catch below logs it.
                _solneLioControl control = Read<_solneLioControl>(Path.Combine(homeDir, "solneLio", "_solneLioControl.xml"));
                // Pack builds the whole zip in memory before Upload sends it.
                string blobName = Upload(usage.SendTo3Dx.Storage, Pack(control, userInfo));

                // Set only after Upload has returned, so a failed upload keeps the old date and
                // the next run tries again; the Specified flag makes XmlSerializer write the date.
                usage.LastUploadDate = DateTime.Today;
                usage.LastUploadDateSpecified = true;
                // Always saved to the user's copy, even when the installed default was read, so
                // later runs read this copy.
                Directory.CreateDirectory(userDir);
                using (var stream = File.Create(UserInfoFile))
                {
                    new XmlSerializer(typeof(UserInfo)).Serialize(stream, userInfo);
                }
                LogMessage("solneLio: Uploaded " + blobName + "\n", false);
            }
            catch (Exception e)
            {
                // A failure anywhere above ends the run here without saving, so no upload date is
                // stamped.
                LogMessage("solneLio: " + e.Message + "\n", false);
            }
        }

        /// <summary>
        /// Writes to the console and to solneLio.log in the user's folder; newLog starts the file anew.
        /// </summary>
        public void LogMessage(string message, bool newLog)
        {
            // The directory is created on every call because logging can be the first thing that
            // touches the user folder.
            Console.Write(message);
            Directory.CreateDirectory(userDir);
            string logFile = Path.Combine(userDir, "solneLio.log");
            if (newLog)
            {
                File.WriteAllText(logFile, message);
            }
            else
            {
                File.AppendAllText(logFile, message);
            }
        }

        /// <summary>
        /// The first argument after the program path picks a trigger; for example, OnCrash returns
        /// triggers.OnCrash whatever the date. Any other argument, or none, falls through to the
        /// period check.
        /// </summary>
        private bool IsDue(LogAppUsageType usage)
        {
            LogAppUsageTypeSendTo3DxTriggers triggers = usage.SendTo3Dx.Triggers;
            switch (Environment.GetCommandLineArgs().Skip(1).FirstOrDefault())
            {
                case "OnInstall": return triggers.OnInstall;
                case "OnUpdate": return triggers.OnUpdate;
                case "OnNewDevice": return triggers.OnNewDevice;
                case "OnCrash": return triggers.OnCrash;
            }
            // Due when no upload was ever recorded; otherwise due from LastUploadDate plus
            // CollectionPeriod days. With a period of "30", 30 days after the last upload is due
            // and 29 is not. A non-numeric period makes int.Parse throw.
            return !usage.LastUploadDateSpecified || DateTime.Today >= usage.LastUploadDate.AddDays(int.Parse(triggers.CollectionPeriod));
        }

        /// <summary>
        /// A zip of Analytics.json (one record per collection of the control file, holding what it
        /// lists) and the files it asks for, under Cfg/, navlib/, Diag/ and AppUsageStats.xml.
        /// </summary>
        private byte[] Pack(_solneLioControl control, UserInfo userInfo)
        {
            // ToArray sits outside the inner using because ZipArchive writes its central directory
            // only when it is disposed.
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    var records = new List<Dictionary<string, object>>();
                    // Each collection adds one record and its own file entries, so two collections
                    // that ask for the same folder add its files twice under the same entry names.
                    foreach (DataCollection collection in control.Analytics)
                    {
                        RecordType r = collection.Record;
                        // Version is always present; every other key appears only when its flag is
                        // set, so records can differ in shape.
                        var record = new Dictionary<string, object> { ["Version"] = collection.Version };
                        // Null when the user info has no User element; JsonSerializer writes it as
                        // a JSON null.
                        if (r.UserID) record["UserID"] = userInfo.User?.ID;
                        if (r.UserName) record["UserName"] = Environment.UserName;
                        if (r.Date) record["Date"] = DateTime.Today.ToString("yyyy-MM-dd");
                        // Registry.GetValue returns the null default when the value is absent.
                        if (r._obviRoWareVersion) record["obviRoWareVersion"] = Registry.GetValue(_obviRoWareKey, "Version", null);
                        if (r._obviRoWinCoreVersion) record["obviRoWinCoreVersion"] = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWinCore", "Version", null);
                        if (r.Windows) record["Windows"] = Environment.OSVersion.VersionString;
                        if (r.HW != null) record["HW"] = Hardware(r.HW);
                        // The key's own value names come first, then each Uninstall subkey's
                        // DisplayName, or the subkey name where it has none.
                        if (r.SW) record["SW"] = Names(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", "DisplayName");
                        if (r.AppUsageStats) AddAppUsageStats(zip, userInfo);
                        if (r.UserCfgFiles) AddFiles(zip, "Cfg");
                        if (r.UserNavlibFiles) AddFiles(zip, "navlib");
                        // Blocks until obviRoDiag exits, with the user's Diag folder as its quoted
                        // argument, so the Upload3DxDiagFiles step on the next line packs what it
                        // wrote.
                        if (r.Run3DxDiag) Process.Start(new ProcessStartInfo("obviRoDiag", "\"" + Path.Combine(userDir, "Diag") + "\"") { UseShellExecute = false }).WaitForExit();
                        if (r.Upload3DxDiagFiles) AddFiles(zip, "Diag");
                        records.Add(record);
                    }
                    // Written last, after every file entry, because the records list is complete
                    // only here.
                    using (Stream entry = zip.CreateEntry("Analytics.json").Open())
                    {
                        // The list of dictionaries becomes a JSON array with one object per
                        // collection.
                        byte[] json = JsonSerializer.SerializeToUtf8Bytes(records);
                        entry.Write(json, 0, json.Length);
                    }
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Each set flag adds one key; the GPUs and Monitors keys also need the Video element to be
        /// present.
        /// </summary>
        private static Dictionary<string, object> Hardware(HWType hw)
        {
            var found = new Dictionary<string, object>();
            if (hw.PC) found["PC"] = new Dictionary<string, object> { ["Name"] = Environment.MachineName, ["Processors"] = Environment.ProcessorCount, ["Is64Bit"] = Environment.Is64BitOperatingSystem };
            if (hw.Connections) found["Connections"] = Names(@"SYSTEM\CurrentControlSet\Enum\USB", null);
            if (hw.Video != null && hw.Video.GPUs) found["GPUs"] = Names(@"HARDWARE\DEVICEMAP\VIDEO", null);
            if (hw.Video != null && hw.Video.Monitors) found["Monitors"] = Names(@"SYSTEM\CurrentControlSet\Enum\DISPLAY", null);
            if (hw.Mice) found["Mice"] = Names(@"HARDWARE\DEVICEMAP\PointerClass", null);
            if (hw.Keyboards) found["Keyboards"] = Names(@"HARDWARE\DEVICEMAP\KeyboardClass", null);
            if (hw._obviRoDevices) found["obviRoDevices"] = Names(@"SOFTWARE\dravaNo\obviRoWare\Devices", null);
            return found;
        }

        /// <summary>
        /// The value and subkey names of an HKLM key, or each subkey's given value where one is named.
        /// </summary>
        private static List<string> Names(string key, string subkeyValue)
        {
            var names = new List<string>();
            // OpenSubKey returns null for an absent key, which gives an empty list instead of an
            // error.
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
            {
                if (k == null) return names;
                names.AddRange(k.GetValueNames());
                foreach (string sub in k.GetSubKeyNames())
                {
                    using (RegistryKey s = k.OpenSubKey(sub))
                    {
                        // With no value name the subkey name is used; otherwise the named value is
                        // used, falling back to the subkey name when the subkey can't be opened or
                        // lacks that value.
                        names.Add(subkeyValue == null ? sub : s?.GetValue(subkeyValue)?.ToString() ?? sub);
                    }
                }
            }
            return names;
        }

        private void AddAppUsageStats(ZipArchive zip, UserInfo userInfo)
        {
            string file = Path.Combine(userDir, "AppUsageStats.xml");
            // Without a stats file no entry is added.
            if (!File.Exists(file)) return;
            AppUsageStats stats = Read<AppUsageStats>(file);
            // The user and date are replaced only in the copy written to the zip; the file on disk
            // keeps its contents.
            stats.User = userInfo.User;
            stats.Date = DateTime.Today;
            using (Stream entry = zip.CreateEntry("AppUsageStats.xml").Open())
            {
                new XmlSerializer(typeof(AppUsageStats)).Serialize(entry, stats);
            }
        }

        private void AddFiles(ZipArchive zip, string folder)
        {
            string dir = Path.Combine(userDir, folder);
            if (!Directory.Exists(dir)) return;
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                // The part of the path below the folder becomes the entry name with forward
                // slashes, so userDir\Cfg\a\b.xml becomes Cfg/a/b.xml; the +1 drops the separator
                // after dir.
                using (Stream entry = zip.CreateEntry(folder + "/" + file.Substring(dir.Length + 1).Replace('\\', '/')).Open())
                using (Stream source = File.OpenRead(file))
                {
                    source.CopyTo(entry);
                }
            }
        }

        /// <summary>
        /// The storage's connection string is the program setting named after it (BritezaUpload.exe.config).
        /// </summary>
        private static string Upload(StorageType storage, byte[] package)
        {
            // The connection string comes from appSettings under the enum's name, so
            // StorageType.Azure reads the key Azure; the container is always solnelio.
            var container = new BlobContainerClient(ConfigurationManager.AppSettings[storage.ToString()], "solnelio");
            container.CreateIfNotExists();
            // A UTC timestamp to the second plus a dashless GUID, so two uploads in the same
            // second still get different names.
            string name = DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "-" + Guid.NewGuid().ToString("N") + ".zip";
            container.UploadBlob(name, new BinaryData(package));
            return name;
        }

        /// <summary>
        /// Deserializes a whole XML file as T; a missing file or a root element that doesn't match
        /// throws, and that error reaches Run's catch.
        /// </summary>
        private static T Read<T>(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
