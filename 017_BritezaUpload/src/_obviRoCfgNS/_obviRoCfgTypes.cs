namespace _obviRoCfgNS
{
	// Schema types that Global and CfgProperties name; no job of this program reads their content.

	/// <remarks/>
	public enum GrabValues { }

	/// <remarks/>
	public partial class Access { }

	/// <remarks/>
	public partial class ApplicationIconImage { }

	/// <remarks/>
	public partial class AuthorInfo { }

	/// <remarks/>
	public partial class GlobalCfgSettings { }

	/// <remarks/>
	public partial class CfgChainType { }

	/// <remarks/>
	public partial class GlobalMenus { }

	/// <remarks/>
	public partial class Device { }

	/// <remarks/>
	public partial class UI { }
}
