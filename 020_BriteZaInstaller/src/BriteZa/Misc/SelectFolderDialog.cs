using System.Windows;
using System.Windows.Interop;
using Forms = System.Windows.Forms;

namespace BriteZa.Misc
{
    /// <summary>
    /// Lets the user pick a folder, starting at InitialDirectory; the chosen folder is FileName.
    /// </summary>
    public class SelectFolderDialog
    {
        public string InitialDirectory { get; set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Returns true when the user chose a folder.
        /// </summary>
        public bool ShowDialog(Window owner)
        {
            using (var dialog = new Forms.FolderBrowserDialog { SelectedPath = InitialDirectory })
            {
                var ownerWindow = new Forms.NativeWindow();
                ownerWindow.AssignHandle(new WindowInteropHelper(owner).Handle);
                try
                {
                    if (dialog.ShowDialog(ownerWindow) != Forms.DialogResult.OK)
                    {
                        return false;
                    }
                }
                finally
                {
                    ownerWindow.ReleaseHandle();
                }
                FileName = dialog.SelectedPath;
                return true;
            }
        }
    }
}
