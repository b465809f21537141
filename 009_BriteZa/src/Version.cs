/*
 * Holds version and build strings as compile-time constants. AssemblyInformationalVersion appends
 * the private revision to the product version.
 */
namespace BriteZa
{
    public class Version
    {
        private const string revision = "034de2bc";
        public const string ProductVersion = "1.0.3";
        public const string AssemblyDescription = "Add-in for Revit Revision 034de2bc";
        public const string AssemblyFileVersion = "1.0.25188.0741";
        public const string AssemblyInformationalVersion = "1.0.3" + "." + revision;
        public const string AssemblyCopyright = "Copyright © 2020-2025 dravaNo. All rights reserved.";
    }
}
