/*
 * Starts the external program "obviRoViewer" with the arguments "-popupwindow -nolog", and shows
 * any launch exception in a message box.
 */
using System;
using System.Windows.Forms;

namespace RunViewer
{
    class RunViewer
    {
        static void Main(string[] args)
        {
            try
            {
                string Filename = "obviRoViewer";
                string Arguments = "-popupwindow -nolog";
                // Main returns without waiting for the started process to exit.
                System.Diagnostics.Process.Start(Filename, Arguments);
            }
            catch (Exception error)
            {
                MessageBox.Show("Exception: " + error.ToString());
            }
        }
    }
}
