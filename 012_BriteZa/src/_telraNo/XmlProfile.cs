using System.Xml;


namespace _telraNo
{
    /// <summary>
    /// Лайт-версия см. obviRoProfile, созданная специально для внутренней работы с профилями без внешних ссылок см. _obviRo.Com dll.
    /// </summary>
    internal class XmlProfile : XmlDocument
    {
        protected XPathCustomFormatter xpathCustomFormatter = new XPathCustomFormatter();


        #region Constructors
        public XmlProfile()
        {
        }

        /// <summary>
        /// Builds a profile holding only the root element's tag and attributes, without its
        /// children. Only when cfgInfo has children are they deep-imported under the root, followed
        /// by an empty Settings element.
        /// </summary>
        public XmlProfile(XmlDeclaration xmlDeclaration, XmlElement documentElement, XmlNode cfgInfo = null)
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
        #endregion

        #region Methods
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
