/*
 * Reads an XML file into LcdCfgData by finding the first LCDCfg element and turning each Device
 * child into an entry keyed by its hex product ID. The data stays null when there is no LCDCfg
 * element or it has no element children. File and XML errors are not caught here.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace BriteZa
{
    namespace Lcd
    {
        public class XmlLcdCfgReader : Reader
        {
            public XmlLcdCfgReader(string filename)
            {
                Filename = filename;
            }

            public string Filename { get; private set; }

            protected override void ReadData(out LcdCfgData data)
            {
                data = null;

                using (StreamReader streamReader = File.OpenText(Filename))
                {
                    // Comments, processing instructions and whitespace are dropped, so the
                    // navigator steps over elements only.
                    XmlReaderSettings settings = new XmlReaderSettings()
                    {
                        IgnoreComments = true,
                        IgnoreProcessingInstructions = true,
                        IgnoreWhitespace = true
                    };

                    using (XmlReader reader = XmlReader.Create(streamReader, settings))
                    {
                        XPathDocument doc = new XPathDocument(reader);
                        XPathNavigator navigator = doc.CreateNavigator();

                        if (!navigator.MoveToFollowing("LCDCfg", string.Empty))
                        {
                            // fall back we can't do anything
                            return;
                        }

                        if (navigator.MoveToChild(XPathNodeType.Element))
                        {
                            // An LCDCfg with element children yields a non-null table, which is
                            // empty if none of the children is a Device.
                            data = new LcdCfgData();

                            do
                            {
                                if (navigator.LocalName == "Device")
                                {
                                    XmlDeviceNode device = new XmlDeviceNode(navigator);
                                    // ProductID is parsed as hex, e.g. "0A2F" gives 2607; an ID of
                                    // zero is skipped, and a repeated ID replaces the earlier
                                    // device.
                                    int pid = Convert.ToInt32(device.ProductID, 16);

                                    if (pid != 0)
                                    {
                                        data[pid] = device;
                                    }
                                }
                            } while (navigator.MoveToNext(XPathNodeType.Element));
                        }
                    }
                }
            }
        }
    }
}
