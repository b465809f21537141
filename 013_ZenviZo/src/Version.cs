namespace ZenviZo
{
	public class Version
	{
		public const string AssemblyVersion = "1.0.26329.184";

		public const string AssemblyFileVersion = "1.0.26329.184";

		public const string AssemblyCopyright ="Copyright © 2022-2026 dravaNo. All rights reserved.";
	}
}
