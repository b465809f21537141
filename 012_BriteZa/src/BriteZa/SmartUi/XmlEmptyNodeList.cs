using System.Collections;
using System.Linq;
using System.Xml;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Node list with no nodes, for a query that could not run because there was no document.
    /// </summary>
    public class XmlEmptyNodeList : XmlNodeList
    {
        public override int Count => 0;

        public override XmlNode Item(int index) => null;

        public override IEnumerator GetEnumerator() => Enumerable.Empty<XmlNode>().GetEnumerator();
    }
}
