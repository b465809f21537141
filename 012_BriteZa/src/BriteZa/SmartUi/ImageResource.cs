/*
 * Loads image bytes stored as a Win32 resource inside a module file and passes them to the base
 * ImageSource's ImageFromArray. Load maps the file, finds the resource by name and type, and
 * copies its bytes into a managed array. It then releases the module in a finally block, so each
 * call opens and closes the file again. A file that cannot be loaded, or a resource that is not
 * found, makes Load return null rather than throw.
 */
using System;
using System.Runtime.InteropServices;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Image source that reads a resource of type rtype from a module file (exe or dll).
    /// </summary>
    public class ImageResource : ImageSource
    {
        /// <summary>
        /// LoadLibraryEx flag that maps the module only for reading its resources, so a dll's entry
        /// point is not run.
        /// </summary>
        private const uint LOAD_LIBRARY_AS_DATAFILE = 0x2;
        private readonly string file;
        private readonly string resourceId;
        private readonly string rtype;

        public ImageResource(string file, string resourceId, string rtype, int index = 0) : base(index)
        {
            this.file = file;
            this.resourceId = resourceId;
            this.rtype = rtype;
        }

        protected override ImageData Load()
        {
            IntPtr module = LoadLibraryEx(file, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
            if (module == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                IntPtr resource = FindResource(module, resourceId, rtype);
                if (resource == IntPtr.Zero)
                {
                    return null;
                }
                // SizeofResource gives the byte count. LockResource gives a pointer to the
                // resource bytes, and Marshal.Copy copies them into the array before FreeLibrary
                // unmaps the module.
                var data = new byte[SizeofResource(module, resource)];
                Marshal.Copy(LockResource(LoadResource(module, resource)), data, 0, data.Length);
                return ImageFromArray(data);
            }
            finally
            {
                FreeLibrary(module);
            }
        }

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryEx(string fileName, IntPtr file, uint flags);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindResource(IntPtr module, string name, string type);

        [DllImport("kernel32")]
        private static extern IntPtr LoadResource(IntPtr module, IntPtr resource);

        [DllImport("kernel32")]
        private static extern IntPtr LockResource(IntPtr data);

        [DllImport("kernel32")]
        private static extern uint SizeofResource(IntPtr module, IntPtr resource);

        [DllImport("kernel32")]
        private static extern bool FreeLibrary(IntPtr module);
    }
}
