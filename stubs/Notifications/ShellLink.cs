// Stand-in for ShellLinkPlus.ShellLink (a Windows .lnk shortcut with an AppUserModelID and a toast
// activator CLSID). There is no Windows shell here: Save writes the shortcut's fields as text lines.
using System;
using System.IO;

namespace ShellLinkPlus
{
    public class ShellLink : IDisposable
    {
        public string TargetPath { get; set; }
        public string Arguments { get; set; }
        public string AppUserModelID { get; set; }
        public string ToastActivatorCLSID { get; set; }

        public void Save(string file)
        {
            File.WriteAllLines(file, new[]
            {
                "TargetPath=" + TargetPath, "Arguments=" + Arguments,
                "AppUserModelID=" + AppUserModelID, "ToastActivatorCLSID=" + ToastActivatorCLSID
            });
        }

        public void Dispose()
        {
        }
    }
}
