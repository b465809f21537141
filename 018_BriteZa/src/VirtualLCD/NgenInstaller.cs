using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace BriteZa.VirtualLCD
{
    [RunInstaller(true)]
    public partial class NgenInstaller : System.Configuration.Install.Installer
    {
        public NgenInstaller()
        {
            InitializeComponent();
        }

        //	Overridden Install method.  Makes sure that its Context is not null, in which case extracts
        //	a value from it and passes it to the method which executes ngen.exe.
        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Install(IDictionary stateSaver)
        {
            //	Base implementation of Install method.
            base.Install(stateSaver);

            //	Take extra actions at install time.
            String assemblyPath = this.Context.Parameters["assemblypath"];
            Ngen("install \"" + assemblyPath + "\" /queue:2", false);
            Ngen("update", false);
        }

        //	Overridden Commit method.
        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Commit(IDictionary savedState)
        {
            //	Base implementation of Commit method.
            base.Commit(savedState);
        }

        //	Overridden Rollback method.
        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Rollback(IDictionary savedState)
        {
            //	Base implementation of Rollback method.
            base.Rollback(savedState);
        }

        //	Overridden Uninstall method.
        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Uninstall(IDictionary savedState)
        {
            //	Base implementation of Uninstall method.
            base.Uninstall(savedState);

            //	Take custom actions.
            String assemblyPath = this.Context.Parameters["assemblypath"];
            Ngen("uninstall \"" + assemblyPath + "\"", true);
        }

        //	Execute NGEN.exe with the specified parameters.
        //	Must alway execute from C:\Windows\Microsoft.NET\Framework\[Version]
        private static void Ngen(string parameters, bool waitForExit)
        {
            string pathNgenDir = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "ngen.exe");

            //	Create a new Process.
            using (System.Diagnostics.Process pr = new System.Diagnostics.Process())
            {
                pr.StartInfo.FileName = pathNgenDir;
                pr.StartInfo.Arguments = parameters;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                pr.StartInfo.CreateNoWindow = true;

                pr.Start();

                if (waitForExit)
                {
                    pr.WaitForExit();
                }
            }
        }
    }
}
