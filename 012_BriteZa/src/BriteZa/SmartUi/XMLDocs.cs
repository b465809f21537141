/*
 * Loads and layers the XML configuration documents the UI reads settings from, and keeps the
 * per-user copies in sync with disk. The static constructor finds the install home in the
 * registry, builds three search directories (per-user roaming data, all-users data, install home),
 * and loads Base.xml and the Global profiles; LoadAppcfg later builds the application profile
 * chain in Appcfgs. Lookups try the Global profiles first, then Appcfgs from most derived to
 * least, and finally BaseCfg. Each user document has a file watcher that is switched off while the
 * code saves, and file changes are raised as events on the dispatcher captured at start-up.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using Microsoft.Win32;

namespace BriteZa.SmartUi
{
    internal static class XMLDocs
    {
        /// <summary>
        /// Root element names; code compares DocumentElement.Name or LocalName against these to
        /// tell what kind of profile a document is.
        /// </summary>
        public const string AppDefCfgType = "AppDefCfg";
        public const string AppCfgType = "AppCfg";
        public const string BaseType = "Base";
        public const string CfgType = "Cfg";
        public const string GlobalType = "Global";
        /// <summary>
        /// Prefixed to each file path to form the base URI passed to XmlTextReader, so a loaded
        /// document's BaseURI is a file URL; CreateUserProfileDocument takes its file name from
        /// that URI.
        /// </summary>
        private const string FileUrl = "file:///";
        /// <summary>
        /// Captured once in the static constructor from the thread that first touches this class;
        /// change events are always raised on it.
        /// </summary>
        private static readonly Dispatcher Dispatcher;
        private static readonly string HomeDirectory = null;
        /// <summary>
        /// Searched in index order: per-user roaming data, all-users data, then the install home.
        /// Index 0 is also the user profile directory that is written to.
        /// </summary>
        private static readonly List<string> ProfilePaths;
        /// <summary>
        /// Index 0 is the user's own Global profile and index 1 the first default Global found. The
        /// slice from index 1 on holds only non-null profiles; index 0 may briefly be null during
        /// the static constructor.
        /// </summary>
        private static readonly List<XmlProfile> Globals = new List<XmlProfile>();
        private static readonly UserProfileWatcher UserCommonCfgFileWatcher;
        private static readonly UserProfileWatcher UserAppcfgFileWatcher;
        private static readonly UserProfileWatcher UserGlobalFileWatcher;
        private static readonly XmlProfile UserInfo;

        public static XmlDocument AppCommandsExt { get; set; } = new XmlDocument();
        public static XmlDocument AppSettingsExt { get; set; } = new XmlDocument();
        public static XmlDocument AppImagesExt { get; set; } = new XmlDocument();

        static XMLDocs()
        {
            // Formatter and list are created before anything else, because Find and the later
            // lookups depend on them.
            XPathCustomFormatter = new XPathCustomFormatter();
            Appcfgs = new List<XmlProfile>();
            Dispatcher = Dispatcher.CurrentDispatcher;

            string registryHive32HomeDir = "HKEY_LOCAL_MACHINE\\SOFTWARE\\dravaNo\\obviRoWare";
            string registryHive64HomeDir = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\dravaNo\\obviRoWare";
            // A 64-bit process reads the Wow6432Node key path, and a 32-bit process reads the
            // plain SOFTWARE path.
            if (IntPtr.Size == 8)
            {
                registryHive32HomeDir = registryHive64HomeDir;
            }
            object value = Registry.GetValue(registryHive32HomeDir, "Home Directory", null);
            if (value != null)
            {
                HomeDirectory = value.ToString();
            }
            else
            {
                // Without the registry value the user is shown the missing key and the WinForms
                // application is asked to exit.
                System.Windows.Forms.MessageBox.Show(string.Format(EmbeddedResources.GetString("RegKeyNotFound"), registryHive32HomeDir), EmbeddedResources.GetString("Error"));
                System.Windows.Forms.Application.Exit();
            }

            // Index 0 must stay the per-user folder; saving, watching and the FindMacro scans all
            // rely on it.
            ProfilePaths = new List<string>
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dravaNo\\obviRoWare\\Cfg\\"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "dravaNo\\obviRoWare\\Cfg\\"),
                Path.Combine(HomeDirectory, "Cfg\\")
            };

            // Find the Base.xml and Global.xml documents.
            // These are special cases because they are not defined as inheriting from anything at all.
            // So they cannot be handled by the general LoadAppcfg method.
            // Base is used to supply defaults to everything.
            // Global contains defaults shared by all apps.
            BaseCfg = Find<XmlDocument>(Path.Combine(HomeDirectory, "Cfg\\"), "/BaseCfg/CfgProperties[ID='ID_Base_Cfg']");
            // Base.xml supplies the last-resort values for every lookup, so its absence is
            // reported as an install fault.
            if (BaseCfg == null)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(EmbeddedResources.GetString("FileNotExistInstallDriver"), Path.Combine(HomeDirectory, "Cfg\\Base.xml")), EmbeddedResources.GetString("Error"));
                System.Windows.Forms.Application.Exit();
            }

            const string userGlobalQuery = "/Global/CfgProperties[ID='ID_Global_Cfg']";
            // Added even when null, so the user's Global always holds slot 0 and the defaults
            // start at slot 1.
            Globals.Add(Find<XmlUserProfile>(ProfilePaths[0], userGlobalQuery));
            for (var i = 1; i < ProfilePaths.Count; ++i)
            {
                XmlProfile globalProfile = Find<XmlProfile>(ProfilePaths[i], userGlobalQuery);
                if (globalProfile != null) Globals.Add(globalProfile);
            }

            // Fewer than two entries means no default Global was found in the all-users or install
            // folders.
            if (Globals.Count < 2)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(EmbeddedResources.GetString("FileNotExistInstallDriver"), Path.Combine(HomeDirectory, "Cfg\\Global.xml")), EmbeddedResources.GetString("Error"));
                System.Windows.Forms.Application.Exit();
            }

            // The user Global is derived from DefaultGlobal (slot 1), so this must run after the
            // default Globals are loaded.
            if (Globals[0] == null)
            {
                Globals[0] = CreateUserGlobalDocument();
            }

            // Only the Global watcher is enabled here; the Appcfg and shared Cfg watchers get a
            // Filter and are enabled later by LoadAppcfg or SetUserCommonCfgFromButtonBank.
            UserGlobalFileWatcher = new UserProfileWatcher {Path = Path.GetDirectoryName(Globals[0].Path), Filter = Path.GetFileName(Globals[0].Path)};
            UserGlobalFileWatcher.Changed += UserGlobalFile_Changed;
            UserGlobalFileWatcher.EnableRaisingEvents = true;

            UserAppcfgFileWatcher = new UserProfileWatcher {Path = Path.GetDirectoryName(ProfilePaths[0])};
            UserAppcfgFileWatcher.Changed += UserAppcfgFile_Changed;
            UserCommonCfgFileWatcher = new UserProfileWatcher {Path = Path.GetDirectoryName(ProfilePaths[0])};
            UserCommonCfgFileWatcher.Changed += UserCommonCfgFile_Changed;

            // Queued rather than called, so subscribers that attach after the static constructor
            // still receive one initial UserGlobalChanged.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { OnUserGlobalChanged(EventArgs.Empty); }));

            // User Info
            const string query = "/UserInfo/User";
            // May stay null when no such file exists; SelectSingleUserInfoNode allows for that.
            UserInfo = Find<XmlProfile>(ProfilePaths[0], query);
        }

        public static event EventHandler UserGlobalChanged;
        public static event EventHandler UserAppcfgChanged;
        public static event EventHandler UserCommonCfgChanged;

        public static string UserProfileDirectory => ProfilePaths[0];
        /// <summary>
        /// The writable user profile at the head of Appcfgs, set by LoadAppcfg and replaced by the
        /// file-change handler.
        /// </summary>
        public static XmlUserProfile UserAppcfg { get; private set; }
        /// <summary>
        /// The user profile that holds shared (ID_Shared_Cfg) settings, or null when the current
        /// chain has none.
        /// </summary>
        public static XmlUserProfile UserCommonCfg { get; private set; }
        public static XmlUserProfile UserGlobal
        {
            get { return (XmlUserProfile) Globals[0]; }
            set { Globals[0] = value; }
        }

        public static XmlProfile DefaultAppcfg { get; private set; }
        public static XmlDocument BaseCfg { get; private set; }
        public static XmlProfile DefaultGlobal
        {
            get { return Globals[1]; }
            private set { Globals[1] = value; }
        }

        public static XPathCustomFormatter XPathCustomFormatter { get; }

        /// <summary>
        /// Application profile chain ordered from most derived (the user Appcfg at index 0) down to
        /// the profile just above Base.
        /// </summary>
        public static List<XmlProfile> Appcfgs { get; }

        /// <summary>
        /// Scans every *.xml file in the directory and returns the first one whose content matches
        /// the query, or null when the directory is missing or nothing matches. T decides whether
        /// the result is a writable user profile or a read-only default.
        /// </summary>
        public static T Find<T>(string path, string query) where T : XmlDocument, new()
        {
            if (!Directory.Exists(path)) return null;
            var xmlFiles = Directory.GetFiles(path, "*.xml");

            // Because one instance is reused, a file that fails to parse can leave the content of
            // the previous file in doc. A query match is still tested only after a successful
            // Load.
            var doc = new T();
            foreach (var filePath in xmlFiles)
            {
                // An IOException (for example a file that is still being written) retries the same
                // file after 5ms, up to 10 times; a file that is gone or stays unreadable is skipped.
                // An XmlException skips to the next file. The same document instance is reused across
                // files, so a returned doc holds the first file whose content matches the query.
                for (int attempt = 0; attempt < 10; attempt++)
                {
                    try
                    {
                        try
                        {
                            using (var sr = new StreamReader(filePath, Encoding.UTF8))
                            using (var reader = new XmlTextReader(FileUrl + filePath, sr))
                                doc.Load(reader);
                        }
                        catch (XmlException e)
                        {
                            Log.Message($"File: {filePath}, XmlException: {e.Message}", true);
                            // Leaves the retry loop, so a malformed file is tried only once.
                            break;
                        }

                        XmlNode node = doc.DocumentElement.SelectSingleNode(query);
                        if (node != null) return doc;
                    }
                    catch (IOException e)
                    {
                        Log.Message($"IOException: {e.Message} Sleeping for 5ms and trying again", true);
                        if (e is FileNotFoundException || e is DirectoryNotFoundException) break;
                        Thread.Sleep(5);
                        continue;
                    }
                    // Reached after a successful load with no match; moves on to the next file
                    // without retrying.
                    break; // go to next file
                }
            }

            return null;
        }

        /// <summary>
        /// Loads every XML file in the user profile directory in parallel and collects the names
        /// each document's FindMacroUsage reports for actionId. A ConcurrentBag is used because the
        /// worker threads add to it concurrently, so the order is unspecified and duplicates are
        /// kept.
        /// </summary>
        public static ConcurrentBag<string> FindMacroUsage(string actionId)
        {
            ConcurrentBag<string> macroUsage = new ConcurrentBag<string>();
            string[] files = Directory.GetFiles(UserProfileDirectory, "*.xml");
            Parallel.ForEach(files, item =>
            {
                // A fresh document per file is needed, since the parallel iterations would
                // otherwise share state.
                var doc = new XmlUserProfile();
                try
                {
                    using (var sr = new StreamReader(item, Encoding.UTF8))
                    using (var reader = new XmlTextReader(FileUrl + item, sr))
                        doc.Load(reader);
                }
                catch (XmlException e)
                {
                    // A malformed file is logged and skipped; the other files are still scanned.
                    Log.Message($"File: {item}, XmlException: {e.Message}", true);
                    return;
                }

                List<string> usedIn = doc.FindMacroUsage(actionId);
                if (usedIn != null)
                {
                    foreach (string name in usedIn)
                    {
                        macroUsage.Add(name);
                    }
                }
            });

            return macroUsage;
        }

        /// <summary>
        /// Works like FindMacroUsage but collects, for each file, both the radial menu entries and
        /// the macros that refer to actionId into one bag.
        /// </summary>
        public static ConcurrentBag<string> FindMacroOrMenuUsageOf(string actionId)
        {
            var usedBy = new ConcurrentBag<string>();
            var files = Directory.GetFiles(UserProfileDirectory, "*.xml");

            Parallel.ForEach(files, item =>
            {
                var doc = new XmlUserProfile();
                try
                {
                    using (var sr = new StreamReader(item, Encoding.UTF8))
                    using (var reader = new XmlTextReader(FileUrl + item, sr))
                        doc.Load(reader);
                }
                catch (XmlException e)
                {
                    Log.Message($"File: {item}, XmlException: {e.Message}", true);
                    return;
                }

                List<string> usedIn = doc.FindRadialMenuUsage(actionId);
                if (usedIn != null)
                {
                    foreach (string name in usedIn)
                    {
                        usedBy.Add(name);
                    }
                }

                usedIn = doc.FindMacroUsage(actionId);
                if (usedIn != null)
                {
                    foreach (string name in usedIn)
                    {
                        usedBy.Add(name);
                    }
                }
            });

            return usedBy;
        }

        /// <summary>
        /// Chooses the save routine by reference identity, so only the exact instances held by this
        /// class are saved with their watcher paused; any other user profile is saved directly.
        /// </summary>
        public static void SaveUserDocument(XmlUserProfile doc)
        {
            if (ReferenceEquals(doc, UserAppcfg))
            {
                SaveUserAppcfgDocument();
            }
            else if (ReferenceEquals(doc, UserGlobal))
            {
                SaveUserGlobalDocument();
            }
            else if (ReferenceEquals(doc, UserCommonCfg))
            {
                SaveUserCommonDocument();
            }
            else
            {
                doc.Save();
            }
        }

        /// <summary>
        /// The watcher is disabled during the write so the program's own save is not read back as
        /// an external change. The finally block turns it back on even if the save fails; the
        /// failure is only logged.
        /// </summary>
        public static void SaveUserAppcfgDocument()
        {
            UserAppcfgFileWatcher.EnableRaisingEvents = false;
            try
            {
                UserAppcfg.Save();
            }
            catch (Exception e)
            {
                Log.Message($"Exception: {e.Message}", true);
            }
            finally
            {
                UserAppcfgFileWatcher.EnableRaisingEvents = true;
            }
        }

        public static void SaveUserCommonDocument()
        {
            UserCommonCfgFileWatcher.EnableRaisingEvents = false;
            try
            {
                UserCommonCfg.Save();
            }
            catch (Exception e)
            {
                Log.Message($"Exception: {e.Message}", true);
            }
            finally
            {
                UserCommonCfgFileWatcher.EnableRaisingEvents = true;
            }
        }

        public static void SaveUserGlobalDocument()
        {
            UserGlobalFileWatcher.EnableRaisingEvents = false;
            try
            {
                UserGlobal.Save();
            }
            catch (Exception e)
            {
                Log.Message($"Exception: {e.Message}", true);
            }
            finally
            {
                UserGlobalFileWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Returns the first match, trying the user Global before the defaults in search-path
        /// order, so a user value overrides a default one.
        /// </summary>
        public static XmlNode SelectSingleGlobalNode(string xpath)
        {
            XmlNode node = null;
            foreach (var profile in Globals)
            {
                node = profile.SelectSingleNode(xpath);
                if (node != null) break;
            }

            return node;
        }

        /// <summary>
        /// Concatenates the matches of every Global profile in slot order; the sequence is built
        /// lazily with Concat.
        /// </summary>
        public static IEnumerable<XmlNode> SelectGlobalNodes(string xpath)
        {
            IEnumerable<XmlNode> nodes = null;
            foreach (var profile in Globals)
            {
                IEnumerable<XmlNode> temp = profile.DocumentElement.SelectNodes(xpath).Cast<XmlNode>();
                nodes = nodes?.Concat(temp) ?? temp;
            }

            return nodes;
        }

        public static XmlNode SelectSingleUserInfoNode(string xpath)
        {
            return UserInfo?.SelectSingleNode(xpath);
        }

        /// <summary>
        /// Searches the given profile, then only the profiles after it in Appcfgs, then BaseCfg.
        /// Example: with Appcfgs [user, A, B] and profile A, the loop below stops at index 1, so B
        /// and then BaseCfg are searched. A null profile, or one not in the list, leaves start
        /// equal to Count, so only BaseCfg is searched.
        /// </summary>
        public static XmlNode SelectSingleNode(XmlProfile profile, string xpath)
        {
            XmlNode node = profile?.SelectSingleNode(xpath);
            if (node != null) return node;

            // Start from the currently selected application profile 
            // to capture any settings inheriting from that profile.
            int start = 0;
            for (; start < Appcfgs.Count; ++start)
            {
                if (ReferenceEquals(profile, Appcfgs[start])) break;
            }

            // Search down the document hierarchy.
            // Starting from the currently selected application profile if any.
            for (int i = start + 1; i < Appcfgs.Count; ++i)
            {
                node = Appcfgs[i].SelectSingleNode(xpath);
                if (node != null) return node;
            }

            node = BaseCfg.SelectSingleNode(xpath);
            return node;
        }

        /// <summary>
        /// Full precedence lookup: Globals, then every Appcfgs entry from most derived down, then
        /// BaseCfg.
        /// </summary>
        public static XmlNode SelectSingleNode(string xpath)
        {
            XmlNode node = SelectSingleGlobalNode(xpath);
            if (node != null) return node;

            // Search down the document hierarchy.
            foreach (XmlProfile appcfg in Appcfgs)
            {
                node = appcfg.SelectSingleNode(xpath);
                if (node != null) return node;
            }

            node = BaseCfg.SelectSingleNode(xpath);
            return node;
        }

        /// <summary>
        /// Concatenates matches from every layer in the same order as SelectSingleNode, so callers
        /// that take the first node of a given kind see the overriding value first.
        /// </summary>
        public static IEnumerable<XmlNode> SelectNodes(string xpath)
        {
            IEnumerable<XmlNode> nodes = SelectGlobalNodes(xpath);

            // Search down the document hierarchy.
            foreach (var profile in Appcfgs)
            {
                IEnumerable<XmlNode> temp = profile.DocumentElement.SelectNodes(xpath).Cast<XmlNode>();
                nodes = nodes?.Concat(temp) ?? temp;
            }

            var baseNodes = BaseCfg.DocumentElement.SelectNodes(xpath).Cast<XmlNode>();
            nodes = nodes?.Concat(baseNodes) ?? baseNodes;

            return nodes;
        }

        /// <summary>
        /// Rebuilds the application chain for the profile id. Both user watchers stay off until
        /// their documents and file names are settled. If no profile is found, the watchers stay
        /// disabled and UserAppcfg keeps its previous value.
        /// </summary>
        public static void LoadAppcfg(string id, string deviceId)
        {
            UserAppcfgFileWatcher.EnableRaisingEvents = false;
            UserCommonCfgFileWatcher.EnableRaisingEvents = false;
            UserCommonCfg = null;

            Appcfgs.Clear();

            // The "*" root name lets the chain include profiles of any root element type.
            AppendProfiles(Appcfgs, id, "*");
            if (Appcfgs.Count > 0)
            {
                UserAppcfg = Appcfgs[0] as XmlUserProfile;
                // The head of the chain must be a writable AppCfg. Otherwise a new user document
                // is created and inserted in front so that user edits override the found profile.
                if (UserAppcfg == null || UserAppcfg.DocumentElement.Name != AppCfgType)
                {
                    UserAppcfg = CreateUserProfileDocument(Appcfgs[0], deviceId);
                    Appcfgs.Insert(0, UserAppcfg);
                }
                // After the insert above, index 1 is the first profile found for id.
                DefaultAppcfg = Appcfgs[1];

                const string userCommonCfgQuery = "/Cfg/CfgProperties[ID='ID_Shared_Cfg']";
                for (int i = 0; i < Appcfgs.Count; ++i)
                {
                    XmlProfile profile = Appcfgs[i];

                    if (profile.SelectSingleNode(userCommonCfgQuery) != null)
                    {
                        if (profile is XmlUserProfile userProfile)
                        {
                            UserCommonCfg = userProfile;
                        }
                        else
                        {
                            UserCommonCfg = CreateUserProfileDocument(profile, deviceId);
                            // Inserting at i places the new user document just ahead of the shared
                            // profile, which moves to i+1, so the user's shared settings take
                            // precedence over it.
                            Appcfgs.Insert(i, UserCommonCfg);
                        }

                        // Watches only this file name inside the user profile directory.
                        UserCommonCfgFileWatcher.Filter = Path.GetFileName(UserCommonCfg.Path);
                        UserCommonCfgFileWatcher.EnableRaisingEvents = true;
                        break;
                    }
                }

                UserAppcfgFileWatcher.Filter = Path.GetFileName(UserAppcfg.Path);
                UserAppcfgFileWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Makes the Cfg document that defines the given ButtonBank the target for shared user
        /// settings. A ButtonBank owned by a document of any other root type leaves everything
        /// unchanged.
        /// </summary>
        public static void SetUserCommonCfgFromButtonBank(string buttonBankId)
        {
            string buttonBankQuery = string.Format(XPathCustomFormatter, "/*/Devices/Device/ButtonBank[ID={0:V}]", buttonBankId);
            XmlDocument buttonBankDoc = SelectSingleNode(buttonBankQuery)?.OwnerDocument;
            if (buttonBankDoc?.DocumentElement.LocalName != CfgType) // if not Cfg, could also maybe be AppDefCfg
            {
                return;
            }
            UserCommonCfgFileWatcher.EnableRaisingEvents = false;

            // Yields null when the owning document is a read-only default, which leads to the
            // search below for, or creation of, a writable overlay.
            UserCommonCfg = buttonBankDoc as XmlUserProfile;
            if (UserCommonCfg == null)
            {
                for (var i = 0; i < Appcfgs.Count; ++i)
                {
                    if (ReferenceEquals(Appcfgs[i], buttonBankDoc))
                    {
                        // To be able to save this file, this profile's base must be the profile containing the ButtonBank.
                        // If a new <Cfg ...> element had to be created, it's base would be the device's AppDefCfg profile.
                        if (Appcfgs[i - 1].SelectSingleNode($"/Cfg/CfgProperties/ID")?.InnerText
                            == buttonBankDoc.SelectSingleNode("/Cfg/CfgProperties/ID").InnerText)
                        {
                            // Reuses the user profile that already overlays this Cfg, which sits
                            // directly before it in the chain.
                            UserCommonCfg = Appcfgs[i - 1] as XmlUserProfile;
                        }

                        if (UserCommonCfg == null)
                        {
                            UserCommonCfg = XmlUserProfile.DeriveFromProfile(buttonBankDoc as XmlProfile);
                            UserCommonCfg.Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dravaNo\\obviRoWare\\Cfg\\");
                            // The new overlay is inserted in front of the ButtonBank's document,
                            // so its values override that document in SelectSingleNode.
                            Appcfgs.Insert(i, UserCommonCfg);
                        }
                    }
                }
            }

            // Stays null if the ButtonBank's document is not in Appcfgs, and the watcher is then
            // left disabled.
            if (UserCommonCfg!= null)
            {
                UserCommonCfgFileWatcher.Filter = Path.GetFileName(UserCommonCfg.Path);
                UserCommonCfgFileWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Clears the user's settings in memory only; a Save call is still needed to write the
        /// change to disk.
        /// </summary>
        public static void ResetUserAppcfgDocument()
        {
            UserAppcfg.RemoveAllSettings();
        }

        public static void ResetUserCommonDocument()
        {
            UserCommonCfg?.RemoveAllSettings();
        }

        public static void ResetUserGlobalDocument()
        {
            UserGlobal?.RemoveAllSettings();
        }

        /// <summary>
        /// Derives an empty user Global from the first default Global; the result has only a path
        /// until it is saved.
        /// </summary>
        private static XmlUserProfile CreateUserGlobalDocument()
        {
            var global = XmlUserProfile.DeriveFromProfile(DefaultGlobal);
            global.Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
                "dravaNo\\obviRoWare\\Cfg\\Global.xml");
            return global;
        }

        /// <summary>
        /// Builds a new writable user profile that overlays defaultProfile. Outside edit mode, for
        /// AppCfg or AppDefCfg roots, the file name and creation data come from the device's
        /// CreateCfgInfo in the service state document. Otherwise a derived copy is placed in the
        /// user folder under the first file name not already taken.
        /// </summary>
        private static XmlUserProfile CreateUserProfileDocument(XmlProfile defaultProfile, string deviceid)
        {
            XmlUserProfile result = null;

            // Since smart ui is being used, we will derive from the firmware's definition of the file.
            if (!CmdLineArgs.Edit && (defaultProfile.DocumentElement.Name == AppCfgType || defaultProfile.DocumentElement.Name == AppDefCfgType))
            {
                XmlNode createCfgInfoNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode(
                    $"//DeviceTypeList/Device[ID='{deviceid}']/AppInfo/CreateCfgInfo");
                // Get the create cfg info node for the device type from the state xml.
                if (createCfgInfoNode == null)
                {
                    // If it is null (as in, missing from the file), then get the create config info from the device type this device inherits from, if it has one.
                    string inheritsFromDevice = BaseCfg.DocumentElement
                        .SelectSingleNode($"//Devices/Device[ID='{deviceid}']/InheritsFromID")?.InnerText;
                    // Falls back to the CreateCfgInfo of the device type named by the BaseCfg
                    // InheritsFromID entry.
                    if (!string.IsNullOrEmpty(inheritsFromDevice))
                    {// Baseline pro devices inherit from device profiles of lite devices
                        createCfgInfoNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode(
                            $"//DeviceTypeList/Device[ID='{inheritsFromDevice}']/AppInfo/CreateCfgInfo");
                    }
                }

                // Having no CreateCfgInfo on either the device or its parent type makes the
                // creation fail with this exception.
                if (createCfgInfoNode == null) throw new SettingsPropertyNotFoundException("No <CreateCfgInfo> element found in the driver state file");
                
                var fname = createCfgInfoNode["Filename"].InnerText;
                string formatVersion = ServiceState.XmlDoc.DocumentElement.Attributes["FormatVersion"].Value;

                // A missing ThisFileVersion attribute produces an empty attribute value in the new
                // root.
                string thisFileVersion = defaultProfile.DocumentElement.Attributes["ThisFileVersion"]?.Value;
                string xml = $"<{AppCfgType}  xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" Default=\"false\" CfgFormatVersion=\"{formatVersion}\" ThisFileVersion=\"{thisFileVersion}\"/>";
                var doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", "no");
                // Reading the root with fname as the base URI ties the new element to its target
                // file name.
                XmlNode root = doc.ReadNode(XmlReader.Create(new StringReader(xml), new XmlReaderSettings(), fname));
                result = new XmlUserProfile(xmldecl, (XmlElement)root, createCfgInfoNode) {Path = fname};
            }
            else
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
                    "dravaNo\\obviRoWare\\Cfg\\");
                // Takes the base name from the file URL produced by FileUrl when the profile was
                // loaded.
                string pname = Path.GetFileNameWithoutExtension(defaultProfile.DocumentElement.BaseURI);
                string baseName = pname + ".xml";
                int suffix = 0;

                // Example: with pname "Foo", if Foo.xml exists Foo0.xml is tried next, then
                // Foo1.xml, and so on until a free name is found.
                while (File.Exists(Path.Combine(path, baseName)))
                {
                    baseName = pname + suffix + ".xml";
                    ++suffix;
                }

                result = XmlUserProfile.DeriveFromProfile(defaultProfile);
                result.Path = Path.Combine(path, baseName);
            }
            return result;
        }

        /// <summary>
        /// Follows the InheritsFromID chain starting at id and appends each profile it finds, most
        /// derived first. For each id the three search directories are tried in order, and the walk
        /// restarts at the user directory whenever it moves to a parent id. ID_Base_Cfg ends the
        /// chain, since Base is held separately in BaseCfg.
        /// </summary>
        private static void AppendProfiles(this List<XmlProfile> list, string id, string cfgType)
        {
            // Used to avoid circular inheritance.
            var pastIds = new List<string>();

            // The interpolation produces "/{cfgType}//CfgProperties[ID={0:V}]"; {0:V} is filled in
            // by XPathCustomFormatter below.
            string query = $"/{cfgType}/{"/CfgProperties[ID={0:V}]"}";
            string inheritQuery = $"/{cfgType}/CfgProperties/InheritsFromID";

            if (!string.IsNullOrEmpty(id))
            {
                int dir = 0;
                string lastId = string.Empty;
                while (dir < ProfilePaths.Count)
                {
                    string path = string.Format(XPathCustomFormatter, query, id);
                    string configDir = ProfilePaths[dir];
                    XmlProfile doc;
                    // Only the user directory yields writable XmlUserProfile instances; the other
                    // folders give read-only profiles.
                    if (dir == 0)
                        doc = Find<XmlUserProfile>(configDir, path);
                    else
                        doc = Find<XmlProfile>(configDir, path);
                    dir++;
                    
                    if (doc != null)
                    {
                        list.Add(doc);
                        lastId = id;
                        id = doc.DocumentElement.SelectSingleNode(inheritQuery)?.InnerText;
                        // When a profile names itself as parent, the id stays the same and the
                        // search continues in the next directory instead of restarting.
                        if (lastId != id)
                        {
                            // Don't allow circular inheritence.
                            if (string.IsNullOrEmpty(id) || id ==  "ID_Base_Cfg") break;
                            pastIds.Add(lastId);
                            // Don't allow infinite circularity.
                            if (pastIds.FindIndex(x => x == id) != -1) break;
                            // Example: id X found in the all-users folder with parent Y resets dir
                            // to 0, so Y is looked up first in the user folder.
                            dir = 0; // start over since inheritance has changed.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change to the watched shared Cfg file. No document clears the settings in
        /// memory; otherwise the new XML is copied into the existing instance so that references
        /// held in Appcfgs stay valid.
        /// </summary>
        private static void UserCommonCfgFile_Changed(object sender,
            XmlFileChangedEventArgs<XmlUserProfile> e)
        {
            if (e.Document == null)
            {
                UserCommonCfg.RemoveAllSettings();
            }
            else
            {
                UserCommonCfg.InnerXml = e.Document.InnerXml;
                UserCommonCfg.Path = e.Document.Path;
            }

            // Subscribers run on the dispatcher captured in the static constructor, whichever
            // thread raised the watcher event.
            Dispatcher.InvokeAsync(() => { OnUserCommonCfgChanged(e); });
        }

        private static void UserAppcfgFile_Changed(object sender,
            XmlFileChangedEventArgs<XmlUserProfile> e)
        {
            if (e.Document == null)
            {
                UserAppcfg.RemoveAllSettings();
            }
            else
            {
                // Here the instance is replaced, so both UserAppcfg and Appcfgs[0] are updated to
                // keep the head of the chain and the property the same object.
                UserAppcfg = e.Document;
                Appcfgs[0] = e.Document;
            }

            Dispatcher.InvokeAsync(() => { OnUserAppcfgChanged(e); });
        }

        /// <summary>
        /// Works like the shared Cfg handler, copying into the existing Globals[0] instance.
        /// Failures are logged, and the event is still raised afterwards.
        /// </summary>
        private static void UserGlobalFile_Changed(object source, XmlFileChangedEventArgs<XmlUserProfile> e)
        {
            try
            {
                if (e.Document == null)
                {
                    UserGlobal.RemoveAllSettings();
                }
                else
                {
                    UserGlobal.InnerXml = e.Document.InnerXml;
                    UserGlobal.Path = e.Document.Path;
                }
            }
            catch (Exception exception)
            {
                Log.Message($"Exception: {exception.Message}", true);
            }

            Dispatcher.InvokeAsync(() => { OnUserGlobalChanged(e); });
        }

        private static void OnUserCommonCfgChanged(EventArgs eventArgs)
        {
            // The sender is null because the events are static.
            UserCommonCfgChanged?.Invoke(null, eventArgs);
        }

        private static void OnUserAppcfgChanged(EventArgs eventArgs)
        {
            UserAppcfgChanged?.Invoke(null, eventArgs);
        }

        private static void OnUserGlobalChanged(EventArgs eventArgs)
        {
            UserGlobalChanged?.Invoke(null, eventArgs);
        }
    }
}
