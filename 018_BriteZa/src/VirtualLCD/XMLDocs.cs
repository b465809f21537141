using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Microsoft.Win32;

namespace BriteZa.VirtualLCD
{
    // Manage access to XML documents of interest
    //
    internal static class XMLDocs
    {
        static readonly System.Windows.Threading.Dispatcher Dispatcher;
        static readonly string HomeDirectory = null;
        static readonly List<string> ProfilePaths;
        static readonly XmlFileWatcher<XmlProfile> UserGlobalFileWatcher;
        static readonly List<XmlProfile> Globals = new();

        // Constraint as a static constructor that initializes all the static fields.
        //
        static XMLDocs()
        {
            Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            string registryKey = (IntPtr.Size == 8)
                ? @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\dravaNo\obviRoWare"
                : @"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare";

            object key = Registry.GetValue(registryKey, "Home Directory", null);

            if (key != null)
            {
                HomeDirectory = key.ToString();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Registry Key Not Found: " + registryKey, "Error");
                System.Windows.Forms.Application.Exit();
            }

            ProfilePaths = new List<string>()
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoWare\Cfg\"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"dravaNo\obviRoWare\Cfg\"),
                Path.Combine(HomeDirectory, @"Cfg\")
            };

            BaseCfg = Find<XmlDocument>(Path.Combine(HomeDirectory, @"Cfg\"), "/BaseCfg/CfgProperties[ID='ID_Base_Cfg']");

            const string query = "/Global/CfgProperties[ID='ID_Global_Cfg']";

            Globals.Add(Find<XmlProfile>(ProfilePaths[0], query));

            for (int i = 1; i < ProfilePaths.Count; i++)
            {
                XmlProfile doc = Find<XmlProfile>(ProfilePaths[i], query);

                if (doc != null)
                {
                    Globals.Add(doc);
                }
            }

            if (Globals[0] == null)
            {
                Globals[0] = CreateUserGlobalDocument();
            }

            UserGlobalFileWatcher = new XmlFileWatcher<XmlProfile>
            {
                Path = Path.GetDirectoryName(Globals[0].Path),
                Filter = Path.GetFileName(Globals[0].Path)
            };

            UserGlobalFileWatcher.Changed += new EventHandler<XmlFileChangedEventArgs<XmlProfile>>(UserGlobalFile_Changed);
            UserGlobalFileWatcher.EnableRaisingEvents = true;

            // Raise the UserGlobalChanged event on the mainWindow's dispatcher once all constructors have returned
            //
            Dispatcher.InvokeAsync(() => OnUserGlobalChanged(EventArgs.Empty));
        }

        // Declare an event for changes to UserGlobal Profiles
        public static event EventHandler UserGlobalChanged;

        // Return the directory for the obviRoSoftware³ profiles
        public static string UserProfileDirectory => ProfilePaths[0];

        // BaseCfg is currently only read once (when the driver loads).  No event support.
        //
        public static XmlDocument BaseCfg { get; private set; }

        public static XmlProfile UserGlobal
        {
            get
            {
                return Globals[0];
            }

            // Maybe Obsolete
            set
            {
                Globals[0] = value;
            }
        }

        public static XmlProfile DefaultGlobal
        {
            get 
            {
                return Globals[Globals.Count - 1];
            }
            private set
            {
                Globals[Globals.Count - 1] = value;
            }
        }

        public static T Find<T>(string path, string query) where T : XmlDocument, new()
        {
            if (!Directory.Exists(path))
            {
                return null;
            }

            string[] xmlFiles = Directory.GetFiles(path, "*.xml");

            T result = new();

            foreach (string file in xmlFiles)
            {
                int attempts = 0;

                while (true)
                {

                    try
                    {
                        using var reader = new StreamReader(file, Encoding.UTF8);
                        using var xmlTextReader = new XmlTextReader("file:///" + file, reader);

                        result.Load(xmlTextReader);
                    }
                    catch (System.Xml.XmlException exception)
                    {
                        Log.Message(String.Format("File: {0}, XmlException: {1}", file, exception.Message), log: true);
                        break;
                    }
                    catch (System.IO.IOException exception)
                    {
                        if (!File.Exists(file) || ++attempts >= 200)
                        {
                            Log.Message(String.Format("File: {0}, IOException: {1}", file, exception.Message), log: true);
                            break;
                        }

                        Log.Message(String.Format("IOException: {0} Sleeping for 5ms and trying again", exception.Message), log: true);
                        Thread.Sleep(5);
                        continue;
                    }


                    if (result.DocumentElement.SelectSingleNode(query) != null)
                    {
                        return result;
                    }

                    break;
                }
            }

            return null;
        }

        // Used by SMELCD to save current values before exiting.
        // Must temporarily EnableRaisingEvents = false so that we don't layer on more changes.
        public static void SaveUserGlobalDocument()
        {
            UserGlobalFileWatcher.EnableRaisingEvents = false;
            try
            {
                UserGlobal.Save();
            }
            catch (Exception exception)
            {
                Log.Message(String.Format("Exception: {0}", exception.Message), log: true);
            }
            finally
            {
                // Restore the File Watcher once obviRoPanelEffect has done its work at exit.
                UserGlobalFileWatcher.EnableRaisingEvents = true;
            }
        }

        // Avoid returning null entirely by not allowing instances of XmlDocument to be created which don't have a DocumentElement!
        // Would be cleaner not to return null at all, but instead return an empty document in this case.
        //
        public static XmlNode SelectSingleGlobalNode(string xpath)
        {

            XmlNode node = null;

            // If xpath is found in UserGlobal then don't look any further
            //
            foreach (var globalDocument in Globals)
            {
                node = globalDocument.SelectSingleNode(xpath);
                if (node != null)
                {
                    break;
                }
            }

            return node;
        }

        public static IEnumerable<XmlNode> SelectGlobalNodes(string xpath)
        {
            IEnumerable<XmlNode> nodes = null;

            // if xpath is found in the xml documents then return concatenation of all documents' found Nodes
            //
            foreach (var globalDocument in Globals)
            {
                IEnumerable<XmlNode> docNodes = globalDocument.DocumentElement.SelectNodes(xpath).Cast<XmlNode>();
                nodes = (nodes == null) ? docNodes : nodes.Concat(docNodes);
            }

            return nodes;
        }

        public static IEnumerable<XmlNode> SelectNodes(string xpath)
        {
            return XMLDocs.SelectGlobalNodes(xpath);
        }

        static XmlProfile CreateUserGlobalDocument()
        {
            XmlProfile userDocument = XmlProfile.DeriveFromProfile(DefaultGlobal);

            userDocument.Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoWare\Cfg\Global.xml");

            return userDocument;
        }

        static void UserGlobalFile_Changed(object source, XmlFileChangedEventArgs<XmlProfile> e)
        {
            if (e.Document == null)
            {
                UserGlobal.RemoveAllSettings();
            }
            else
            {
                UserGlobal = e.Document;
            }

            // Asynchronous 'callback' to CurManager to regenerate LCD configurations etc.
            Dispatcher.InvokeAsync(() => OnUserGlobalChanged(e));
        }


        static void OnUserGlobalChanged(EventArgs eventArgs)
        {
            if (UserGlobalChanged != null)
            {
                UserGlobalChanged(UserGlobal, eventArgs);
            }
        }
    }
}
