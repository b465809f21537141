/*
 * Holds the applet list and startup settings. They are merged from a default control file under
 * the install directory and then from an optional per-user copy in the roaming application data
 * folder. Each read adds new applets and, for names already known, overwrites only position and
 * enabled state, so user settings override the defaults. Add and delete only toggle Enabled, then
 * at once write the whole list to the per-user file, which the next start reads on top of the
 * defaults. GetNextApplet walks the list for layout and needs it in ascending position order.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;


namespace _obviRoHome
{
    public class ControlXml : BaseXml 
    {
        private bool showAtStartup;
        private string showAtStartupText;
        /// <summary>
        /// Public and filled by ReadControlFile; it must exist before the first read, since reading
        /// calls Find and Add on it.
        /// </summary>
        public List<Applet> AppletList;

        /// <summary>
        /// Can be called repeatedly to layer files. An error stops processing of that file at the
        /// failing point, but applets already merged stay in the list.
        /// </summary>
        public void ReadControlFile(string fileName, string _obviRoHomeDir)
        {
            try
            {
                xmlDocument.Load(fileName);
                XmlNode atStartup = xmlDocument.DocumentElement.SelectSingleNode("//ShowAtStartup", namespaceManager);
                if (atStartup != null)
                {
                    // bool.Parse accepts "True" or "false" in any letter case; any other text
                    // throws FormatException and aborts the rest of this file.
                    ShowAtStartup = bool.Parse(atStartup.InnerText);
                }

                XmlNode atStartupText = xmlDocument.DocumentElement.SelectSingleNode("//ShowAtStartupText", namespaceManager);
                if (atStartupText != null)
                {
                    // Picks the child named after the UI culture, else en-US. If neither exists,
                    // InnerText on null throws, and this file's applets are skipped.
                    XmlNode thisLang = atStartupText.SelectSingleNode(System.Threading.Thread.CurrentThread.CurrentUICulture.ToString(), namespaceManager);
                    if(thisLang == null)
                    {
                        thisLang = atStartupText.SelectSingleNode("en-US", namespaceManager);
                    }
                    showAtStartupText = thisLang.InnerText;
                }

                // Name, Position and Enabled are required in each entry. A missing one throws
                // NullReferenceException and a non-numeric position throws FormatException, and
                // either ends the loop.
                foreach (XmlNode nextApplet in xmlDocument.DocumentElement.SelectNodes("//Applets/Applet", namespaceManager))
                {
                    XmlNode name = nextApplet.SelectSingleNode("Name", namespaceManager);
                    XmlNode position = nextApplet.SelectSingleNode("Position", namespaceManager);
                    XmlNode enabled = nextApplet.SelectSingleNode("Enabled", namespaceManager);

                    string appletFileName = name.InnerText;
                    int pos = int.Parse(position.InnerText);
                    bool appletEnabled = bool.Parse(enabled.InnerText);

                    // Entries whose description file is absent from the home directory are skipped
                    // without a message and never enter the list.
                    if (File.Exists(_obviRoHomeDir + appletFileName))
                    {
                        // Matching by file name is what lets the per-user file override the
                        // default one for the same applet.
                        Applet tempApplet = AppletList.Find(x => x.AppletFileName.Equals(appletFileName));
                        if (tempApplet == null)
                        {
                            AppletList.Add(new Applet(new AppletXml(_obviRoHomeDir + appletFileName), appletFileName, pos, _obviRoHomeDir, appletEnabled));
                        }
                        else
                        {
                            // A full Applet is built, reading its description and the registry
                            // again, but only these three values are copied; label, icons and
                            // command keep what the first read produced.
                            Applet someApplet = new Applet(new AppletXml(_obviRoHomeDir + appletFileName), appletFileName, pos, _obviRoHomeDir, appletEnabled);
                            tempApplet.AppletFileName = someApplet.AppletFileName;
                            tempApplet.Enabled = someApplet.Enabled;
                            tempApplet.Position = someApplet.Position;
                        }
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                MessageBox.Show("obviRoHome:  Missing XML file: " + e.Message, "obviRoHome");
            }
            catch (FormatException e)
            {
                MessageBox.Show("obviRoHome: Invalid format: " + e.Message);
            }
            catch (NullReferenceException e)
            {
                MessageBox.Show("obviRoHome: Missing element: " + e.Message);
            }
            catch (System.Exception)
            {
            }

        }

        public ControlXml()
        {
            // Per-user file, which Save writes; it is read second so its values win.
            string fullPathFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dravaNo\\obviRoWare\\obviRoHome\\obviRoHome.xml";
            // The registry directory must end in a separator, since names are appended directly:
            // "C:\X\" gives "C:\X\obviRoHome\".
            string _obviRoHomeDir = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare",
                                                       "Home Directory", "") ?? "").ToString() + "obviRoHome\\";
            string defaultFile = _obviRoHomeDir + "obviRoHome.xml";

            AppletList = new List<Applet>();
            // The default file is always read first. If it is missing, a message is shown and the
            // list starts empty before the user file is tried.
            ReadControlFile(defaultFile, _obviRoHomeDir);
            if (File.Exists(fullPathFileName))
            {
                ReadControlFile(fullPathFileName, _obviRoHomeDir);
            }
        }

        public int NumberOfEnabledApplets()
        {
            int enabledApplets = 0;
            foreach (Applet thisApplet in this.AppletList)
            {
                if (thisApplet.Enabled)
                {
                    enabledApplets++;
                }
            }
            return enabledApplets;
        }


        /// <summary>
        /// Matches by Label, not by file name; only the first match is disabled, and Save runs only
        /// when something matched.
        /// </summary>
        public void DeleteApplet(Applet applet)
        {
            foreach (Applet thisApplet in this.AppletList)
            {
                if (thisApplet.Label == applet.Label) 
                {
                    thisApplet.Enabled = false;
                    Save();
                    break;
                }
            }
        }

        /// <summary>
        /// Counterpart of DeleteApplet: it enables the first applet with this label and saves; an
        /// unknown label does nothing.
        /// </summary>
        public void AddApplet(string appletLabel)
        {
            foreach (Applet thisApplet in this.AppletList)
            {
                if (thisApplet.Label == appletLabel)
                {
                    thisApplet.Enabled = true;
                    Save();
                    break;
                }
            }
        }


        /// <summary>
        /// Rebuilds the document from memory instead of editing the loaded one, so anything else in
        /// a file that was read is not written back. The startup text is written only under an
        /// element named for the current culture.
        /// </summary>
        internal void Save()
        {

            string outDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dravaNo\\obviRoWare\\obviRoHome\\";
            string fullPathFileName = outDirectory + "obviRoHome.xml";

            if (xmlDocument.DocumentElement != null)
            {
                xmlDocument.DocumentElement.RemoveAll();
            }
            xmlDocument.LoadXml("<?xml version='1.0' encoding='UTF-8' standalone='no'?><Control xmlns='' FileFormatVersion='1.0' ThisFileVersion='1.0'></Control>");

            XmlElement showAtStartup = (XmlElement)xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateElement("ShowAtStartup", ""));
            showAtStartup.InnerText = this.ShowAtStartup.ToString();
            XmlElement showAtStartupText = (XmlElement)xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateElement("ShowAtStartupText", ""));
            XmlElement showAtStartupTextLocale = (XmlElement)showAtStartupText.AppendChild(xmlDocument.CreateElement(System.Threading.Thread.CurrentThread.CurrentUICulture.ToString(), ""));
            showAtStartupTextLocale.InnerText = this.ShowAtStartupText;
            XmlElement applets = (XmlElement)xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateElement("Applets", ""));

            // Writes every applet, enabled or not, with the same three fields that ReadControlFile
            // reads back.
            foreach (Applet appletToWrite in this.AppletList)
            {
                XmlElement applet = (XmlElement)applets.AppendChild(xmlDocument.CreateElement("Applet", ""));
                XmlElement appletName = (XmlElement)applet.AppendChild(xmlDocument.CreateElement("Name", ""));
                appletName.InnerText = appletToWrite.AppletFileName;
                XmlElement appletPosition = (XmlElement)applet.AppendChild(xmlDocument.CreateElement("Position", ""));
                appletPosition.InnerText = appletToWrite.Position.ToString();
                XmlElement appletEnabled = (XmlElement)applet.AppendChild(xmlDocument.CreateElement("Enabled", ""));
                appletEnabled.InnerText = appletToWrite.Enabled.ToString();
            }

            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(outDirectory))
            {
                Directory.CreateDirectory(outDirectory);
            }
            xmlDocument.Save(fullPathFileName);
        } 


        public bool ShowAtStartup
        {
            get
            {
                return this.showAtStartup;
            }
            set
            {
                this.showAtStartup = value;
            }
        }

        public string ShowAtStartupText
        {
            get
            {
                return this.showAtStartupText;
            }
            set
            {
                this.showAtStartupText = value;
            }
        }

        /// <summary>
        /// Returns the first enabled applet, in list order, whose position is above lastAppletPos,
        /// and advances lastAppletPos to it. With positions 1, 3, 2 and a start of 0, the calls
        /// return 1, then 3, and the third throws, so position 2 is never reached; the list
        /// therefore has to be sorted. It also throws once no enabled applet remains above the
        /// given position.
        /// </summary>
        public Applet GetNextApplet(ref int lastAppletPos)
        {

            foreach (Applet nextApplet in AppletList)
            {
                if (nextApplet.Enabled && (nextApplet.Position > lastAppletPos))
                {
                    lastAppletPos = nextApplet.Position;
                    return nextApplet;
                }
            }
            throw new Exception("File Author Error: The AppletList needs to be in Position value order");
        }
    }
}
