/*
 * Parses one applet description file into plain properties for the Applet constructor. It looks
 * anywhere in the document for an element named after the current UI culture, falls back to en-US,
 * and reads every setting from that element's children. Label, Icon, IconSelected, IconPressed and
 * ToolTip must be present; Command, LocaleSpecificCommand, OpenURL and Arguments stay null when
 * absent. Each of the four registry sections switches its flag on just by being present. Errors
 * are shown in a message box or swallowed and never rethrown, so a failed parse leaves only the
 * properties set before the failure.
 */
using System.Threading;
using System.Xml;
using System;
using System.Windows.Forms;
using System.IO;

namespace _obviRoHome
{
    public class AppletXml : BaseXml
    {
        private string label;
        private string iconFileName;
        private string iconSelectedFileName;
        private string iconPressedFileName;
        private string toolTip;
        private string command;
        private string localeSpecificCommand;
        private string openURL;
        private string arguments;
        private bool pathReg;
        private string pathRegKey;
        private string pathRegValue;
        private bool argPrefixPathReg;
        private string argPrefixPathRegKey;
        private string argPrefixPathRegValue;
        private bool hklmsPathReg;
        private string hklmsPathRegKey;
        private string hklmsPathRegValue;
        private bool hklmsArgPrefixPathReg;
        private string hklmsArgPrefixPathRegKey;
        private string hklmsArgPrefixPathRegValue;

        /// <summary>
        /// Inherits an empty document and namespace manager from BaseXml; this constructor is the
        /// only place content is loaded into it.
        /// </summary>
        public AppletXml(string fileName)
        {
            try
            {
                // A missing file throws FileNotFoundException here, before any property is set, so
                // every property stays null or false.
                xmlDocument.Load(fileName);

                //First we'll look for a culture section that exactly matches the current culture
                XmlNode localeNode = xmlDocument.DocumentElement.SelectSingleNode("//" + Thread.CurrentThread.CurrentUICulture.ToString(), namespaceManager);

                //If we didn't find one, we'll look for the fallback which should always exist
                if (localeNode == null)
                {
                    // "//" searches the whole document, so the first element named, say, "fr-FR"
                    // at any depth is taken. If neither it nor en-US exists, localeNode stays null
                    // and the next line throws NullReferenceException, reported as a missing
                    // element.
                    localeNode = xmlDocument.DocumentElement.SelectSingleNode("//en-US", namespaceManager); 
                }

                // Lookups are relative to the locale element, so each setting must be a direct
                // child of it.
                XmlNode label = localeNode.SelectSingleNode("Label", namespaceManager);
                XmlNode icon = localeNode.SelectSingleNode("Icon", namespaceManager);
                XmlNode iconSelected = localeNode.SelectSingleNode("IconSelected", namespaceManager);
                XmlNode iconPressed = localeNode.SelectSingleNode("IconPressed", namespaceManager);
                XmlNode toolTip = localeNode.SelectSingleNode("ToolTip", namespaceManager);
                XmlNode command = localeNode.SelectSingleNode("Command", namespaceManager);
                XmlNode localeSpecificCommand = localeNode.SelectSingleNode("LocaleSpecificCommand", namespaceManager);
                XmlNode openURL = localeNode.SelectSingleNode("OpenURL", namespaceManager);
                XmlNode arguments = localeNode.SelectSingleNode("Arguments", namespaceManager);
                XmlNode pathReg = localeNode.SelectSingleNode("PathReg", namespaceManager);
                XmlNode argPrefixPathReg = localeNode.SelectSingleNode("ArgPrefixPathReg", namespaceManager);
                XmlNode hklmsPathReg = localeNode.SelectSingleNode("HKLMSPathReg", namespaceManager);
                XmlNode hklmsArgPrefixPathReg = localeNode.SelectSingleNode("HKLMSArgPrefixPathReg", namespaceManager);

                // These five are required: a missing one is null, InnerText throws, and the catch
                // shows "Missing element", leaving this property and every later one unset.
                this.Label = label.InnerText;
                this.IconFileName = icon.InnerText;
                this.IconSelectedFileName = iconSelected.InnerText;
                this.IconPressedFileName = iconPressed.InnerText;
                this.ToolTip = toolTip.InnerText;

                // Optional text settings; when absent the property keeps its default null, which
                // Applet relies on to skip that option.
                if (command != null)
                {
                    this.Command = command.InnerText;
                }
                if (localeSpecificCommand != null)
                {
                    this.LocaleSpecificCommand = localeSpecificCommand.InnerText;
                }
                if(openURL != null)
                {
                    this.OpenURL = openURL.InnerText;
                }
                if (arguments != null)
                {
                    this.Arguments = arguments.InnerText;
                }

                // Presence alone enables the lookup, even when Key or Value is absent; those two
                // are copied only if found.
                if (pathReg != null)
                {
                    this.PathReg = true;

                    //get the key and value nodes
                    XmlNode key = pathReg.SelectSingleNode("Key", namespaceManager);
                    XmlNode value = pathReg.SelectSingleNode("Value", namespaceManager);
                    if (key != null)
                    {
                        this.PathRegKey = key.InnerText;
                    }
                    if (value != null)
                    {
                        this.PathRegValue = value.InnerText;
                    }
                }

                // Same shape as PathReg, but Applet prepends the value it finds to Arguments
                // rather than to Command.
                if (argPrefixPathReg != null)
                {
                    this.ArgPrefixPathReg = true;

                    //get the key and value nodes
                    XmlNode key = argPrefixPathReg.SelectSingleNode("Key", namespaceManager);
                    XmlNode value = argPrefixPathReg.SelectSingleNode("Value", namespaceManager);
                    if (key != null)
                    {
                        this.ArgPrefixPathRegKey = key.InnerText;
                    }
                    if (value != null)
                    {
                        this.ArgPrefixPathRegValue = value.InnerText;
                    }
                }

                // Same shape again; here Key is a path below HKLM\SOFTWARE rather than a full key
                // name.
                if (hklmsPathReg != null)
                {
                    this.HKLMSPathReg = true;

                    //get the key and value nodes
                    XmlNode key = hklmsPathReg.SelectSingleNode("Key", namespaceManager);
                    XmlNode value = hklmsPathReg.SelectSingleNode("Value", namespaceManager);
                    if (key != null)
                    {
                        this.HKLMSPathRegKey = key.InnerText;
                    }
                    if (value != null)
                    {
                        this.HKLMSPathRegValue = value.InnerText;
                    }
                }

                // Argument-prefix variant of the HKLM\SOFTWARE lookup.
                if (hklmsArgPrefixPathReg != null)
                {
                    this.HKLMSArgPrefixPathReg = true;

                    //get the key and value nodes
                    XmlNode key = hklmsArgPrefixPathReg.SelectSingleNode("Key", namespaceManager);
                    XmlNode value = hklmsArgPrefixPathReg.SelectSingleNode("Value", namespaceManager);
                    if (key != null)
                    {
                        this.HKLMSArgPrefixPathRegKey = key.InnerText;
                    }
                    if (value != null)
                    {
                        this.HKLMSArgPrefixPathRegValue = value.InnerText;
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                // Anything these three catches do not match, such as an XmlException from
                // malformed markup or a DirectoryNotFoundException, reaches the final catch and is
                // dropped without a message.
                MessageBox.Show("AppletXml:  Missing XML file: " + e.Message, "obviRoHome");
            }
            catch (FormatException e)
            {
                MessageBox.Show("AppletXml: Invalid format: " + e.Message);
            }
            catch (NullReferenceException e)
            {
                // Covers both a missing locale element and a missing required child.
                MessageBox.Show("AppletXml: Missing element: " + e.Message);
            }
            catch (System.Exception)
            {
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
            }
        }

        /// <summary>
        /// Relative to the home directory; Applet prefixes it without adding a separator.
        /// </summary>
        public string IconFileName
        {
            get
            {
                return this.iconFileName;
            }
            set
            {
                this.iconFileName = value;
            }
        }

        public string IconSelectedFileName
        {
            get
            {
                return this.iconSelectedFileName;
            }
            set
            {
                this.iconSelectedFileName = value;
            }
        }

        public string IconPressedFileName
        {
            get
            {
                return this.iconPressedFileName;
            }
            set
            {
                this.iconPressedFileName = value;
            }
        }

        public string ToolTip
        {
            get
            {
                return this.toolTip;
            }
            set
            {
                this.toolTip = value;
            }
        }

        /// <summary>
        /// Applet ignores it when LocaleSpecificCommand or OpenURL is also set, since those
        /// overwrite it.
        /// </summary>
        public string Command
        {
            get
            {
                return this.command;
            }
            set
            {
                this.command = value;
            }
        }

        /// <summary>
        /// Applet resolves it against the locale folder chosen from the UI culture, not against the
        /// home directory.
        /// </summary>
        public string LocaleSpecificCommand
        {
            get
            {
                return this.localeSpecificCommand;
            }
            set
            {
                this.localeSpecificCommand = value;
            }
        }

        /// <summary>
        /// May contain the "{DriverVersion}" placeholder, which Applet replaces.
        /// </summary>
        public string OpenURL
        {
            get { return this.openURL; }
            set {this.openURL = value; }
        }

        /// <summary>
        /// Applet prepends any registry argument prefix to this text.
        /// </summary>
        public string Arguments
        {
            get
            {
                return this.arguments;
            }
            set
            {
                this.arguments = value;
            }
        }

        /// <summary>
        /// Set only by the presence of the PathReg element; its Key and Value give a full registry
        /// key name and a value name.
        /// </summary>
        public bool PathReg
        {
            get
            {
                return this.pathReg;
            }
            set
            {
                this.pathReg = value;
            }
        }

        /// <summary>
        /// A full key name including the hive, as Registry.GetValue expects.
        /// </summary>
        public string PathRegKey
        {
            get
            {
                return this.pathRegKey;
            }
            set
            {
                this.pathRegKey = value;
            }
        }

        public string PathRegValue
        {
            get
            {
                return this.pathRegValue;
            }
            set
            {
                this.pathRegValue = value;
            }
        }

        public bool ArgPrefixPathReg
        {
            get
            {
                return this.argPrefixPathReg;
            }
            set
            {
                this.argPrefixPathReg = value;
            }
        }

        public string ArgPrefixPathRegKey
        {
            get
            {
                return this.argPrefixPathRegKey;
            }
            set
            {
                this.argPrefixPathRegKey = value;
            }
        }

        public string ArgPrefixPathRegValue
        {
            get
            {
                return this.argPrefixPathRegValue;
            }
            set
            {
                this.argPrefixPathRegValue = value;
            }
        }

        /// <summary>
        /// Key is relative to HKLM\SOFTWARE; Applet tries that root first and then Wow6432Node.
        /// </summary>
        public bool HKLMSPathReg
        {
            get
            {
                return this.hklmsPathReg;
            }
            set
            {
                this.hklmsPathReg = value;
            }
        }

        public string HKLMSPathRegKey
        {
            get
            {
                return this.hklmsPathRegKey;
            }
            set
            {
                this.hklmsPathRegKey = value;
            }
        }

        public string HKLMSPathRegValue
        {
            get
            {
                return this.hklmsPathRegValue;
            }
            set
            {
                this.hklmsPathRegValue = value;
            }
        }

        /// <summary>
        /// Like HKLMSPathReg, but the value found is prepended to Arguments.
        /// </summary>
        public bool HKLMSArgPrefixPathReg
        {
            get
            {
                return this.hklmsArgPrefixPathReg;
            }
            set
            {
                this.hklmsArgPrefixPathReg = value;
            }
        }

        public string HKLMSArgPrefixPathRegKey
        {
            get
            {
                return this.hklmsArgPrefixPathRegKey;
            }
            set
            {
                this.hklmsArgPrefixPathRegKey = value;
            }
        }

        public string HKLMSArgPrefixPathRegValue
        {
            get
            {
                return this.hklmsArgPrefixPathRegValue;
            }
            set
            {
                this.hklmsArgPrefixPathRegValue = value;
            }
        }
    }
}
