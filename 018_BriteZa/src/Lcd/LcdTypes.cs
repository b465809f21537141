using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

namespace BriteZa
{
    namespace Lcd
    {
        /// <summary>
        /// What the LCD buttons show.
        /// </summary>
        public enum ButtonStyle
        {
            IconsAndText,
            TextOnly,
            IconsOnly
        }

        public enum TextSize
        {
            Small,
            Large
        }

        /// <summary>
        /// The LCD settings of one device: its layout and the keys drawn as pressed.
        /// </summary>
        public class DeviceData
        {
            public string ProductID { get; protected set; }

            public LayoutData Layout { get; protected set; }

            protected HashSet<string> KeyPresses { get; } = new HashSet<string>();

            public bool IsKeyPress(string key)
            {
                return KeyPresses.Contains(key);
            }
        }

        /// <summary>
        /// Reads a Device element: ProductID, Layout and KeyPress children.
        /// </summary>
        public class XmlDeviceNode : DeviceData
        {
            public XmlDeviceNode(XPathNavigator navigator)
            {
                if (navigator.MoveToChild(XPathNodeType.Element))
                {
                    do
                    {
                        switch (navigator.LocalName)
                        {
                            case "ProductID":
                                ProductID = navigator.Value;
                                break;
                            case "Layout":
                                Layout = new XmlLayoutNode(navigator).Layout;
                                break;
                            case "KeyPress":
                                KeyPresses.Add(navigator.Value);
                                break;
                        }
                    } while (navigator.MoveToNext(XPathNodeType.Element));
                    navigator.MoveToParent();
                }
            }
        }

        /// <summary>
        /// Source of LCD configurations; a null result means nothing usable was read.
        /// </summary>
        public abstract class Reader
        {
            public void Read(out LcdCfgData data)
            {
                ReadData(out data);
            }

            protected abstract void ReadData(out LcdCfgData data);
        }

        public class LayoutChangedEventArgs : EventArgs
        {
            public LayoutChangedEventArgs(LayoutData layout)
            {
                Layout = layout;
            }

            public LayoutData Layout { get; private set; }
        }

        /// <summary>
        /// Reads the LCD configuration files (*.lcdcfg) in <see cref="LcdCfg.GetDir"/> and reads a
        /// file again whenever it is written, raising LcdCfgChanged each time.
        /// </summary>
        public class LcdCfgObserver : LcdCfg
        {
            private readonly FileSystemWatcher watcher;

            public LcdCfgObserver()
            {
                string directory = string.Empty;
                LcdCfg.GetDir(ref directory, true);

                foreach (string file in Directory.GetFiles(directory, "*.lcdcfg"))
                {
                    Reader = new XmlLcdCfgReader(file);
                }

                watcher = new FileSystemWatcher(directory, "*.lcdcfg");
                watcher.Changed += Watcher_Changed;
                watcher.Created += Watcher_Changed;
                watcher.EnableRaisingEvents = true;
            }

            private void Watcher_Changed(object sender, FileSystemEventArgs e)
            {
                Reader = new XmlLcdCfgReader(e.FullPath);
            }
        }
    }
}
