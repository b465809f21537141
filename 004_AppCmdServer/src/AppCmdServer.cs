/*
 * Lists and reads the resources embedded in another assembly file for COM callers. GetResources
 * loads the assembly, opens its first manifest resource as a ResourceSet held in a field, and
 * returns a lazy enumerator of its keys. GetResourceValue reads one entry of that set as bytes, so
 * GetResources must be called first.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace AppCmdServer
{
    [ComVisible(true), Guid("9E2D2ECB-B5D7-40D8-A186-835F02CF8834"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAppCommands
    {
        IEnumerator GetResources([In] string path);

        byte[] GetResourceValue([In] string name);
    }

    [ComVisible(true), Guid("204C18EE-1D85-46AB-91C8-60218E17E7FB"), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAppCommands))]
    public class AppCommands : IAppCommands, IEnumerable<string>, IDisposable
    {
        ResourceSet resSet = null;

        public IEnumerator GetResources([In] string path)
        {
            // The previous set is disposed before it is replaced, so at most one set is open at a
            // time.
            if (resSet != null)
            {
                resSet.Dispose();
                resSet = null;
            }

            Assembly asm = Assembly.LoadFile(path);
            string[] res = asm.GetManifestResourceNames();
            // Only the first manifest resource name is used, so the assembly must embed at least
            // one.
            resSet = new ResourceSet(asm.GetManifestResourceStream(res[0]));

            return this.GetEnumerator();
        }

        public byte[] GetResourceValue([In] string name)
        {
            MemoryStream ms = new MemoryStream();
            // The entry must be stored as a stream, because any other resource type fails this
            // cast.
            UnmanagedMemoryStream us = (UnmanagedMemoryStream)resSet.GetObject(name);
            us.Position = 0;
            us.CopyTo(ms);
            return ms.ToArray();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<string> GetEnumerator()
        {
            // Keys are produced lazily as the caller advances the enumerator, and a null set gives
            // an empty sequence.
            if (resSet != null)
                foreach (DictionaryEntry r in resSet)
                    yield return r.Key.ToString ();
        }

        public void Dispose()
        {
            if (resSet != null)
            {
                resSet.Dispose();
                resSet = null;
            }
        }
    }

    public class Version
    {
        public const string AssemblyVersion = "1.0.0.0";
        public const string AssemblyFileVersion = "1.0.18346.15660";
    }
}
