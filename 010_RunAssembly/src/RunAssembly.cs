/*
 * Launches an external program with fixed command-line switches and reports any launch failure in
 * a message box.
 */
using System;
using System.Windows.Forms;

namespace RunAssembly
{
    class RunAssembly
    {
        static void Main(string[] args)
        {
            try
            {
                String program = "obviRoAssembly";
                String arguments = "-popupwindow -nolog";
                // Main returns right after this call, without waiting for the started program to
                // exit.
                System.Diagnostics.Process.Start(program, arguments);
            }
            catch (Exception caught)
            {
                MessageBox.Show("Exception: " + caught.ToString());
            }
        }
    }
}
