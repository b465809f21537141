/*
 * Loads and queries the XML configuration documents used across the program, held in static state
 * that the static constructor sets up once. The install directory is read from the registry. From
 * it and two application data folders come the base configuration and an ordered list of global
 * profiles, with the user profile first. Single-node queries search globals, then app
 * configurations, then the base configuration and return the first match; multi-node queries
 * concatenate all matches in that order. A watcher on the user global file replaces the user entry
 * on change and raises UserGlobalChanged through the dispatcher captured at startup.
 */
namespace BriteZa.SmartUi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Threading;
    using System.Xml;
    using Microsoft.Win32;

    internal static class XMLDocs
    {
        /// <summary>
        /// Dispatcher of the thread that first touched this class. UserGlobalChanged is raised only
        /// through it, so handlers run on that thread.
        /// </summary>
        private static readonly Dispatcher Dispatcher;

        private static readonly string HomeDirectory = null;

        /// <summary>
        /// Search folders in priority order: user roaming data, machine-wide data, then the install
        /// Cfg folder, with the user folder at index 0.
        /// </summary>
        private static readonly List<string> ProfilePaths;
        /// <summary>
        /// Index 0 holds the user global, which may be null, and index 1 the first global found in
        /// the remaining folders; a third entry is added when both are found.
        /// </summary>
        private static readonly List<XmlProfile> Globals = new List<XmlProfile>();
        private static readonly ProfileWatcher GlobalFileWatcher;

        static XMLDocs()
        {
            XPathCustomFormatter = new XPathCustomFormatter();
            Appcfgs = new List<XmlProfile>();

            Dispatcher = Dispatcher.CurrentDispatcher;

            string key;
            // A 64-bit process reads the key under Wow6432Node, the 32-bit registry view.
            if (IntPtr.Size == 8)
            {
                key = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\dravaNo\\obviRoWare";
            }
            else
            {
                key = "HKEY_LOCAL_MACHINE\\SOFTWARE\\dravaNo\\obviRoWare";
            }

            object value = Registry.GetValue(key, 'H' + "ome Directory", null);
            if (value != null)
            {
                HomeDirectory = value.ToString();
            }
            else
            {
                MessageBox.Show(string.Format(EmbeddedResources.GetString("RegKeyNotFound"), key), EmbeddedResources.GetString("Error"));
                Application.Exit();
            }

            ProfilePaths = new List<string>
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), '3' + "Dconnexion\\obviRoWare\\Cfg\\"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), '3' + "Dconnexion\\obviRoWare\\Cfg\\"),
                Path.Combine(HomeDirectory, "Cfg\\")
            };

            // Base config file
            BaseCfg = Find<XmlDocument>(Path.Combine(HomeDirectory, "Cfg\\"), '/' + "BaseCfg"+ '/' + "CfgProperties"
                + '[' + "ID" + '=' + '\'' + "ID" + '_' + "Base" + '_' + "Cfg" + '\'' + ']');
            // Null means no file in the install Cfg folder matched the base query.
            if (BaseCfg == null)
            {
                MessageBox.Show(string.Format(EmbeddedResources.GetString("FileNotExistInstallDriver"), Path.Combine(HomeDirectory, "Cfg\\Base.xml")), EmbeddedResources.GetString("Error"));
                Application.Exit();
            }

            string xpath = '/' + "Global" + '/' + "CfgProperties" + '[' + "ID" + '=' + '\'' + "ID" + '_' + "Global" + '_' + "Cfg" + '\'' + ']';
            // The user entry is added even when null so that it always sits at index 0, and
            // UserGlobal relies on that; the file watcher is set up only when it exists.
            Globals.Add(Find<XmlProfile>(ProfilePaths[0], xpath));
            // Later folders add their global only if one is found, so DefaultGlobal is the
            // machine-wide global if present, otherwise the install folder's.
            for (int i = 1; i < ProfilePaths.Count; i++)
            {
                XmlProfile doc = Find<XmlProfile>(ProfilePaths[i], xpath);
                if (doc != null)
                {
                    Globals.Add(doc);
                }
            }

            // Index 0 is always present, so fewer than two entries means neither the machine-wide
            // nor the install global was found.
            if (Globals.Count < 2)
            {
                MessageBox.Show(string.Format(EmbeddedResources.GetString("FileNotExistInstallDriver"), Path.Combine(HomeDirectory, "Cfg\\Global.xml")), EmbeddedResources.GetString("Error"));
                Application.Exit();
            }

            // Watches only the user file's own name in its folder.
            if (Globals[0] != null)
            {
                GlobalFileWatcher = new ProfileWatcher
                {
                    Path = Path.GetDirectoryName(Globals[0].Path),
                    Filter = Path.GetFileName(Globals[0].Path)
                };

                GlobalFileWatcher.Changed += GlobalFile_Changed;
                GlobalFileWatcher.EnableRaisingEvents = true;
            }

            // Queues an initial notification, so subscribers attached after startup get the
            // starting user global once the dispatcher runs the queued call.
            Dispatcher.InvokeAsync(() => OnUserGlobalChanged(EventArgs.Empty));
        }

        public static event EventHandler UserGlobalChanged;

        /// <summary>
        /// Gets path to user profiles.
        /// </summary>
        public static string UserProfileDirectory
        {
            get
            {
                return ProfilePaths[0];
            }
        }

        /// <summary>
        /// Gets user global profile.
        /// </summary>
        public static XmlProfile UserGlobal
        {
            get
            {
                // May be null when no user global existed at startup and the watcher hasn't
                // supplied one.
                return Globals[0];
            }

            set
            {
                Globals[0] = value;
            }
        }

        /// <summary>
        /// Gets application settings.
        /// </summary>
        public static XmlDocument AppSettingsExt
        {
            get;
            set;
        } = new XmlDocument();

        /// <summary>
        /// Gets application manifest.
        /// </summary>
        public static XmlDocument AppCommandsExt
        {
            get;
            set;
        } = new XmlDocument();

        /// <summary>
        /// Gets application manifest.
        /// </summary>
        public static XmlDocument AppImagesExt
        {
            get;
            set;
        } = new XmlDocument();

        /// <summary>
        /// Gets default profile.
        /// </summary>
        public static XmlProfile DefaultAppcfg { get; private set; }

        /// <summary>
        /// Gets <see cref="XmlDocument"/> of base config file.
        /// </summary>
        public static XmlDocument BaseCfg { get; private set; }

        /// <summary>
        /// Gets default global document.
        /// </summary>
        public static XmlProfile DefaultGlobal
        {
            get
            {
                // Throws if fewer than two globals were loaded, because the list indexer is out of
                // range.
                return Globals[1];
            }

            private set
            {
                Globals[1] = value;
            }
        }

        /// <summary>
        /// Gets the custom formatter.
        /// </summary>
        public static XPathCustomFormatter XPathCustomFormatter { get; }

        /// <summary>
        /// Gets the list of profiles loaded from Appcfg directory.
        /// </summary>
        public static List<XmlProfile> Appcfgs { get; }

        /// <summary>
        /// Returns the first XML file in path whose query matches, or null if the folder is missing
        /// or nothing matches. File order is whatever Directory.GetFiles yields, and one document
        /// instance is reused because each Load replaces its content.
        /// </summary>
        public static T Find<T>(string path, string query)
            where T : XmlDocument, new()
        {
            if (!Directory.Exists(path))
            {
                return null;
            }

            var files = Directory.GetFiles(path, '*' + ".xml");
            T document = new T();

            foreach (string file in files)
            {
                // Per-file retry loop: a parse error moves on, an I/O error retries after 5 ms
                // while the file still exists, and a load without a match also moves on.
                for (; ; )
                {
                    try
                    {
                        try
                        {
                            using (StreamReader sr = new StreamReader(file, Encoding.UTF8))
                            using (XmlTextReader xtr = new XmlTextReader('f' + "ile" + ':' + '/' + '/' + '/' + file, sr))
                            {
                                // A null resolver keeps external references such as DTDs from
                                // being fetched.
                                xtr.XmlResolver = null;
                                document.Load(xtr);
                            }
                        }
                        catch (XmlException e)
                        {
                            Log.Message(string.Format("File: {0}, XmlException: {1}", file, e.Message), true);
                            break;
                        }

                        if (document.DocumentElement.SelectSingleNode(query) != null)
                        {
                            return document;
                        }
                    }
                    catch (IOException e)
                    {
                        Log.Message(string.Format("IOException: {0} Sleeping for 5ms and trying again", e.Message), true);
                        if (!File.Exists(file))
                        {
                            break;
                        }
                        // There is no retry limit: a file that keeps failing with I/O errors is
                        // retried until it succeeds or disappears.
                        Thread.Sleep(5);
                        continue;
                    }

                    break;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first match in Globals order, skipping null entries, so the user global
        /// overrides the machine-wide one; returns null if nothing matches.
        /// </summary>
        public static XmlNode SelectSingleGlobalNode(string xpath)
        {
            XmlNode node = null;
            foreach (var global in Globals)
            {
                node = global?.SelectSingleNode(xpath);
                if (node != null)
                {
                    break;
                }
            }

            return node;
        }

        public static IEnumerable<XmlNode> SelectGlobalNodes(string xpath)
        {
            // Stays null when every global is null, which SelectNodes handles.
            IEnumerable<XmlNode> nodes = null;

            foreach (var global in Globals)
            {
                if (global == null)
                {
                    continue;
                }

                var globalNodes = global.DocumentElement.SelectNodes(xpath).Cast<XmlNode>();
                // Concat chains the sequences lazily, so matches are produced on enumeration in
                // Globals order.
                nodes = (nodes == null) ? globalNodes : nodes.Concat(globalNodes);
            }

            return nodes;
        }

        /// <summary>
        /// Select a node from a document corresponding with given xpath expression.
        /// </summary>
        /// <param name="xpath">The xpath expression.</param>
        /// <returns>Selected node if a matching node is found; otherwise <see langword="null"/>.</returns>
        public static XmlNode SelectSingleNode(string xpath)
        {
            // Priority order: globals first, then each app configuration in list order, then the
            // base configuration.
            var node = SelectSingleGlobalNode(xpath);
            if (node != null)
            {
                return node;
            }

            foreach (XmlProfile appCfg in Appcfgs)
            {
                node = appCfg.SelectSingleNode(xpath);
                if (node != null)
                {
                    return node;
                }
            }

            // BaseCfg must be non-null here.
            node = BaseCfg.SelectSingleNode(xpath);
            return node;
        }

        /// <summary>
        /// Same order as SelectSingleNode but keeps every match; the result isn't null, since the
        /// base configuration is always appended.
        /// </summary>
        public static IEnumerable<XmlNode> SelectNodes(string xpath)
        {
            var nodes = SelectGlobalNodes(xpath);

            foreach (XmlProfile appCfg in Appcfgs)
            {
                var appCfgNodes = appCfg.DocumentElement.SelectNodes(xpath).Cast<XmlNode>();
                nodes = (nodes == null) ? appCfgNodes : nodes.Concat(appCfgNodes);
            }

            var baseCfgNodes = BaseCfg.DocumentElement.SelectNodes(xpath).Cast<XmlNode>();
            nodes = (nodes == null) ? baseCfgNodes : nodes.Concat(baseCfgNodes);
            return nodes;
        }

        private static void GlobalFile_Changed(object source, XmlFileChangedEventArgs<XmlProfile> e)
        {
            // Replaces the user entry right away. The queued handler reads UserGlobal only when it
            // runs, so its sender is the latest document.
            UserGlobal = e.Document;
            Dispatcher.InvokeAsync(() => OnUserGlobalChanged(e));
        }

        private static void OnUserGlobalChanged(EventArgs eventArgs)
        {
            EventHandler handler = UserGlobalChanged;
            handler?.Invoke(UserGlobal, eventArgs);
        }
    }
}
