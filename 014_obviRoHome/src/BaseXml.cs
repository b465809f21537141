/*
 * Gives each derived XML reader its own empty XmlDocument, plus a namespace manager sharing that
 * document's name table for all XPath lookups.
 */
using System.Xml;

namespace _obviRoHome
{
    public class BaseXml
    {
        protected XmlDocument xmlDocument;
        protected XmlNamespaceManager namespaceManager;

        public BaseXml()
        {
            this.xmlDocument = new XmlDocument();
            this.namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        }
    }
}
