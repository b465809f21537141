/*
 * Holds one launcher entry, built from a parsed applet description and its control-file settings,
 * with icon paths, command line and working directory resolved up front. The constructor applies
 * the description's options in a fixed order. The plain Command and Arguments come first, then a
 * locale-folder command, then a URL, then up to four registry lookups that prepend an install path
 * to the command or a prefix to the arguments. Equality and hashing use only the applet's file
 * name, which is how the control file matches entries when it reads a second file.
 */
using System;
using Microsoft.Win32;
using System.Threading;
using System.IO;

namespace _obviRoHome
{
    public class Applet : IEquatable<Applet>
    {
        private string appletFileName;
        private int position;
        private bool enabled;
        private string label;
        private string iconFileName;
        private string iconSelectedFileName;
        private string iconPressedFileName;
        private string toolTip;
        private string command;
        private string arguments;
        private string pathReg;
        private string workingDirectory;
        private string driverVersion;


        /// <summary>
        /// Icon names and the default working directory are joined by plain concatenation, so
        /// _obviRoHomeDir must end in a separator: "C:\App\" and "icon.png" give "C:\App\icon.png".
        /// </summary>
        public Applet(AppletXml appletXml, string appletFileName, int yourPosition, string _obviRoHomeDir, bool enabled)
        {
            this.AppletFileName = appletFileName;
            this.Label = appletXml.Label;
            this.IconFileName = _obviRoHomeDir + appletXml.IconFileName;
            this.IconSelectedFileName = _obviRoHomeDir + appletXml.IconSelectedFileName;
            this.IconPressedFileName = _obviRoHomeDir + appletXml.IconPressedFileName;
            this.ToolTip = appletXml.ToolTip;
            this.Position = yourPosition;
            this.Enabled = enabled;
            this.WorkingDirectory = _obviRoHomeDir;

            // Absent options are skipped, so Command and Arguments can stay null, which the button
            // treats as "nothing to launch" and "no arguments".
            if (appletXml.Command != null)
            {
                this.Command = appletXml.Command;
            }
            if (appletXml.Arguments != null)
            {
                this.Arguments = appletXml.Arguments;
            }

            // A locale command replaces any plain Command and moves the working directory to the
            // locale folder, e.g. "<home>de-DE\" + "help.exe".
            if (appletXml.LocaleSpecificCommand != null)
            {
                this.WorkingDirectory = GetLocaleDir();
                this.Command = WorkingDirectory + appletXml.LocaleSpecificCommand;
            }

            // A URL overrides both earlier commands; the placeholder is filled from the registry
            // version, or with an empty string when none is recorded.
            if(appletXml.OpenURL != null)
            {
                this.Command = appletXml.OpenURL.Replace("{DriverVersion}", DriverVersion);
            }

            // Registry.GetValue returns null for a missing key, so ToString throws and the catch
            // leaves Command and WorkingDirectory as they were. A missing value name in an
            // existing key yields "" instead, which sets WorkingDirectory to "" and leaves Command
            // unchanged.
            if (appletXml.PathReg) 
            {
                try
                {
                    this.PathReg = Registry.GetValue(appletXml.PathRegKey, appletXml.PathRegValue, "").ToString();
                    this.WorkingDirectory = PathReg;
                    // The registry value has to end in a separator to form a path: "C:\Tool\" plus
                    // "bin\run.exe" gives "C:\Tool\bin\run.exe".
                    this.Command = PathReg + this.Command;
                }
                catch (Exception)
                {
                    //directory not there...  just let it be
                }
            }

            // The prefix is prepended with no separator, so any needed space must be part of the
            // stored value; when Arguments is null the result is just the prefix.
            if (appletXml.ArgPrefixPathReg)
            {
                try
                {
                    string argPrefix = Registry.GetValue(appletXml.ArgPrefixPathRegKey, appletXml.ArgPrefixPathRegValue, "").ToString();
                    this.Arguments = argPrefix + this.Arguments;
                }
                catch (Exception)
                {
                    //directory not there...  just let it be
                }
            }

            // Works like the PathReg step, but the key is relative to HKLM\SOFTWARE. When that key
            // is missing, the throw sends the lookup on to the Wow6432Node view, where 32-bit
            // software on 64-bit Windows registers.
            if (appletXml.HKLMSPathReg)
            {
                try
                {
                    string hklmPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\"; 
                    this.PathReg = Registry.GetValue(hklmPath + appletXml.HKLMSPathRegKey, appletXml.HKLMSPathRegValue, "").ToString();
                    this.WorkingDirectory = PathReg;
                    this.Command = PathReg + this.Command;
                }
                catch (Exception)
                {
                    // try looking in the Wow6432Node
                    try
                    {
                        string hklmPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\";
                        this.PathReg = Registry.GetValue(hklmPath + appletXml.HKLMSPathRegKey, appletXml.HKLMSPathRegValue, "").ToString();
                        this.WorkingDirectory = PathReg;
                        this.Command = PathReg + this.Command;
                    }
                    catch (Exception)
                    {
                        //directory not there...  just let it be
                    }
                }
            }

            // Mirrors the HKLM path lookup for the argument prefix, including the retry under
            // Wow6432Node.
            if (appletXml.HKLMSArgPrefixPathReg)
            {
                try
                {
                    string hklmPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\";
                    string argPrefix = Registry.GetValue(hklmPath + appletXml.HKLMSArgPrefixPathRegKey, appletXml.HKLMSArgPrefixPathRegValue, "").ToString();
                    this.Arguments = argPrefix + this.Arguments;
                }
                catch (Exception)
                {
                    // try looking in the Wow6432Node
                    try
                    {
                        string hklmPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\";
                        string argPrefix = Registry.GetValue(hklmPath + appletXml.HKLMSArgPrefixPathRegKey, appletXml.HKLMSArgPrefixPathRegValue, "").ToString();
                        this.Arguments = argPrefix + this.Arguments;
                    }
                    catch (Exception)
                    {
                        //directory not there...  just let it be
                    }
                }

            }
        }

        #region IEquatable interface methods
        /// <summary>
        /// Null or any non-Applet object is unequal; otherwise the typed overload compares file
        /// names.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Applet appletObj = obj as Applet;
            if (appletObj == null)
            {
                return false;
            }
            else
            {
                return Equals(appletObj);
            }
        }

        public override int GetHashCode()
        {
            // Hashes the same file name that Equals compares, so the two stay consistent.
            return AppletFileName.GetHashCode();
        }

        public bool Equals(Applet other)
        {
            if (other == null)
            {
                return false;
            }
            //ok to use name as unique id because filesystem does not allow duplicates
            return this.AppletFileName.Equals(other.AppletFileName);
        }
        #endregion

        #region  private methods
        /// <summary>
        /// Locale folders sit directly under the home directory, not under obviRoHome. The en-US
        /// folder is returned without checking that it exists.
        /// </summary>
        private string GetLocaleDir()
        {
            // A missing key makes GetValue return null, and the ?? turns it into "", so the locale
            // folder is then checked relative to the current directory.
            string _obviRoHomeDir = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare",
                                                       "Home Directory", "") ?? "").ToString();

            // The UI culture name, e.g. "de-DE", is appended directly, so the registry home
            // directory must end in a separator.
            string localeStr = Thread.CurrentThread.CurrentUICulture.ToString();
            if (Directory.Exists(_obviRoHomeDir + localeStr))
            {
                return _obviRoHomeDir + localeStr + "\\";
            }
            else
            {
                return _obviRoHomeDir + "en-US" + "\\";
            }
        }
        #endregion

        /// <summary>
        /// Read lazily from the registry and cached; an empty result does not count as cached, so a
        /// missing version is read again on every access.
        /// </summary>
        private string DriverVersion
        {
            get
            {
                if(string.IsNullOrEmpty(driverVersion))
                {
                    this.driverVersion = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare",
                                                                        "Version", string.Empty) ?? string.Empty).ToString();
                }
                return driverVersion;
            }
        }

        /// <summary>
        /// The applet's identity: the control file stores this name, and Equals, GetHashCode and
        /// the control file's merge all key on it.
        /// </summary>
        public string AppletFileName
        {
            get
            {
                return this.appletFileName;
            }
            set
            {
                this.appletFileName = value;
            }
        }

        /// <summary>
        /// Ordering key used by the control file's GetNextApplet, which expects list order to
        /// follow ascending positions.
        /// </summary>
        public int Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// Disabled applets stay in the list so that the add dialog can offer them again;
        /// GetNextApplet skips them.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// Also the key used by the control file's AddApplet and DeleteApplet and shown in the add
        /// dialog; if two applets share a label, only the first in list order is affected.
        /// </summary>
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
        /// Fully resolved at construction; the button uses it as the process file name and launches
        /// only when it is non-null.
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

        public string PathReg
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
        /// The constructor sets it in turn from the home directory, the locale folder and any
        /// registry path, so the last step that succeeded wins.
        /// </summary>
        public string WorkingDirectory
        {
            get
            {
                return this.workingDirectory;
            }
            set
            {
                this.workingDirectory = value;
            }
        }
    }
}
