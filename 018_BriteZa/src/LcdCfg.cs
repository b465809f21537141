using System;
using System.IO;

namespace BriteZa
{
    namespace Lcd
    {
        /// <summary>
        /// Holds the LCD configuration and notifies when it has been read.
        /// </summary>
        public class LcdCfg
        {
            private Reader reader;

            public LcdCfgData LcdCfgData { get; private set; } = new LcdCfgData();

            public event EventHandler<LcdCfgChangedEventArgs> LcdCfgChanged;

            /// <summary>
            /// Gets or sets the reader; setting it reads the configuration.
            /// </summary>
            public Reader Reader
            {
                get
                {
                    return reader;
                }
                set
                {
                    // Every assignment triggers a read, even when the same reader is assigned
                    // again.
                    reader = value;
                    try
                    {
                        // Read failures, such as a missing or malformed file, are swallowed here
                        // so setting the reader never throws.
                        Read();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            /// <summary>
            /// Gets the configuration directory, optionally creating it.
            /// </summary>
            /// <param name="lcdcfgpath">Receives the configuration directory.</param>
            /// <param name="create">true to create missing directories.</param>
            /// <returns>true if the directory exists; otherwise, false.</returns>
            public static bool GetDir(ref string lcdcfgpath, bool create = true)
            {
                lcdcfgpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                lcdcfgpath = lcdcfgpath + "\\dravaNo";
                if (!Directory.Exists(lcdcfgpath) && create)
                {
                    Directory.CreateDirectory(lcdcfgpath);
                }

                lcdcfgpath = lcdcfgpath + "\\obviRoWare";
                if (!Directory.Exists(lcdcfgpath) && create)
                {
                    Directory.CreateDirectory(lcdcfgpath);
                }

                lcdcfgpath = lcdcfgpath + "\\Cfg";
                if (!Directory.Exists(lcdcfgpath) && create)
                {
                    Directory.CreateDirectory(lcdcfgpath);
                }

                // With create false, this shows whether the whole path already exists.
                return Directory.Exists(lcdcfgpath);
            }

            /// <summary>
            /// Reads the configuration using the current <see cref="Reader"/>.
            /// </summary>
            public void Read()
            {
                LcdCfgData data = null;
                // With no reader the data stays null, so neither the data nor the listeners
                // change.
                reader?.Read(out data);
                if (data == null)
                {
                    return;
                }

                // The data is replaced only on a successful read, and only then is the change
                // event raised.
                this.LcdCfgData = data;
                OnLcdCfgChanged(new LcdCfgChangedEventArgs(data));
            }

            protected virtual void OnLcdCfgChanged(LcdCfgChangedEventArgs e)
            {
                LcdCfgChanged?.Invoke(this, e);
            }
        }
    }
}
