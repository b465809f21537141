using System.Reflection;

namespace BriteZa.Installer
{
      /// <summary>
      /// Version values kept as constants so they can be shared by assembly attributes.
      /// </summary>
      public class ProductVersion
    {
        /// <summary>
        /// Keep the assembly and file versions equal when updating.
        /// </summary>
        public const string AssemblyVersion = "1.0.26329.2";
        public const string AssemblyFileVersion = "1.0.26329.2";
        public const string AssemblyCopyright = "© 2019-2026 Example Corp. All rights reserved.";
    }
}
