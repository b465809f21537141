using System.Xml;


namespace BriteZa
{
    /// <summary>
    /// Лайт-версия см. obviRoProfile, созданная специально для внутренней работы с профилями без внешних ссылок см. _obviRo.Com dll.
    /// </summary>
    public class XmlProfile : XmlDocument
    {
        protected XPathCustomFormatter xpathCustomFormatter = new XPathCustomFormatter();

        private string path;


        #region Constructors
        public XmlProfile()
        {
        }

        /// <summary>
        /// Builds a profile holding only the root element's tag and attributes, without its
        /// children. Only when cfgInfo has children are they deep-imported under the root, followed
        /// by an empty Settings element.
        /// </summary>
        public XmlProfile(XmlNode xmlDeclaration, XmlElement documentElement, XmlNode cfgInfo = null)
        {
            if ((xmlDeclaration != null) && (xmlDeclaration.NodeType == XmlNodeType.XmlDeclaration))
            {
                // Importing is needed because the nodes belong to another document. Only a node
                // that really is a declaration is added.
                this.AppendChild(ImportNode(xmlDeclaration, false));
            }

            if (documentElement != null)
            {
                this.AppendChild(ImportNode(documentElement, false));

                if (cfgInfo != null)
                {
                    XmlNodeList cfgInfoItems = cfgInfo.ChildNodes;
                    if (cfgInfoItems.Count > 0)
                    {
                        foreach (XmlNode item in cfgInfoItems)
                        {
                            switch (item.Name)
                            {
                                // Filename entries are not copied into the new profile.
                                case "Filename":
                                    {
                                        // фильтруем лишнее
                                        break;
                                    }
                                default:
                                    {
                                        DocumentElement.AppendChild(ImportNode(item, true));
                                        break;
                                    }
                            }
                        }
                        XmlNode settings = this.CreateNode(XmlNodeType.Element, "Settings", null);
                        this.DocumentElement.AppendChild(settings);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new profile of the same kind whose CfgProperties name it and the profile it
        /// inherits from, followed by an empty Settings element.
        /// </summary>
        public XmlProfile(XmlNode xmlDeclaration, XmlElement documentElement, string id, string @base, string name)
            : this(xmlDeclaration, documentElement)
        {
            XmlNode cfgProperties = this.CreateNode(XmlNodeType.Element, "CfgProperties", null);
            cfgProperties.AppendChild(this.CreateElement("ID")).InnerText = id;
            cfgProperties.AppendChild(this.CreateElement("Name")).InnerText = name;
            if (!string.IsNullOrEmpty(@base))
                cfgProperties.AppendChild(this.CreateElement("InheritsFromID")).InnerText = @base;
            this.DocumentElement.AppendChild(cfgProperties);
            this.DocumentElement.AppendChild(this.CreateNode(XmlNodeType.Element, "Settings", null));
        }
        #endregion

        #region Properties
        public XPathCustomFormatter XPathCustomFormatter => xpathCustomFormatter;

        /// <summary>
        /// The file of the profile: the one it was loaded from unless set. The Cfg readers load
        /// "file:///" + full path, which for a path that begins with '/' gives four slashes.
        /// </summary>
        public string Path
        {
            get => path ?? (string.IsNullOrEmpty(BaseURI) ? null : new System.Uri(BaseURI.Replace("file:////", "file:///")).LocalPath);
            set => path = value;
        }

        /// <summary>
        /// The Default attribute of the root element: true for profiles shipped with the driver.
        /// </summary>
        public bool Default
        {
            get => DocumentElement?.GetAttribute("Default") == "true";
            set => DocumentElement?.SetAttribute("Default", value ? "true" : "false");
        }
        #endregion

        #region Methods
        /// <summary>
        /// A new user profile with the same ID and name, inheriting from baseProfile.
        /// </summary>
        public static XmlProfile DeriveFromProfile(XmlProfile baseProfile)
        {
            XmlNode info = baseProfile.DocumentElement.SelectSingleNode("CfgProperties");
            string baseID = info.SelectSingleNode("ID")?.InnerText;
            string name = info.SelectSingleNode("Name")?.InnerText;

            return new XmlProfile(baseProfile.FirstChild, baseProfile.DocumentElement, baseID, baseID, name) { Default = false };
        }

        /// <summary>
        /// Empties the Settings element, as when the profile's file has gone.
        /// </summary>
        public void RemoveAllSettings()
        {
            XmlNode settings = DocumentElement?.SelectSingleNode("Settings");
            while (settings?.FirstChild != null)
                settings.RemoveChild(settings.FirstChild);
        }

        public void Save()
        {
            Save(Path);
        }

        /// <summary>
        /// The copy keeps the declaration, root attributes, AppInfo and CfgProperties, and adds an
        /// empty Settings element. Other content of the source root is not copied.
        /// </summary>
        public override XmlNode Clone()
        {
            XmlDocumentFragment docFrag;
            docFrag = CloneCfgInfo();
            // If the first child is not a declaration, the cast gives null and the copy has no
            // declaration.
            XmlProfile xmlProfile = new XmlProfile(this.FirstChild as XmlDeclaration, DocumentElement, docFrag);
            // The constructor imported copies of these nodes, so emptying the fragment does not
            // affect the new profile.
            docFrag.RemoveAll();
            return xmlProfile;
        }

        protected virtual XmlDocumentFragment CloneCfgInfo()
        {
            XmlElement profile = DocumentElement;
            XmlDocumentFragment docFrag = this.CreateDocumentFragment();

            // The "//" query searches the whole document and takes only the first match.
            XmlNode appInfo = profile.SelectSingleNode(@"//AppInfo");
            if (appInfo != null)
                docFrag.AppendChild(appInfo.CloneNode(true));
            XmlNode cfgProperties = profile.SelectSingleNode(@"//CfgProperties");
            if (cfgProperties != null)
                docFrag.AppendChild(cfgProperties.CloneNode(true));
            return docFrag;
        }
        #endregion
    }
}
