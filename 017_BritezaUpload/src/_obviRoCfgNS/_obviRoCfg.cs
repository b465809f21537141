namespace _obviRoCfgNS
{
	using System.Xml.Serialization;


	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public partial class Global {
		
		private CfgProperties cfgPropertiesField;
		
		private AuthorInfo authorInfoField;
		
		private GlobalCfgSettings settingsField;
		
		private CfgChainType cfgChainField;
		
		private object[] axisActionsField;
		
		private object[] buttonActionsField;
		
		private GlobalMenus menusField;
		
		private Device[] devicesField;
		
		private UI uiField;
		
		private string[] popupMenuField;
		
		private bool defaultField;
		
		private decimal cfgFormatVersionField;
		
		private decimal thisFileVersionField;
		
		/// <remarks/>
		public CfgProperties CfgProperties {
			get {
				return this.cfgPropertiesField;
			}
			set {
				this.cfgPropertiesField = value;
			}
		}
		
		/// <remarks/>
		public AuthorInfo AuthorInfo {
			get {
				return this.authorInfoField;
			}
			set {
				this.authorInfoField = value;
			}
		}
		
		/// <remarks/>
		public GlobalCfgSettings Settings {
			get {
				return this.settingsField;
			}
			set {
				this.settingsField = value;
			}
		}
		
		/// <remarks/>
		public CfgChainType CfgChain {
			get {
				return this.cfgChainField;
			}
			set {
				this.cfgChainField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("AxisAction", IsNullable=false)]
		public object[] AxisActions {
			get {
				return this.axisActionsField;
			}
			set {
				this.axisActionsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("ButtonAction", IsNullable=false)]
		public object[] ButtonActions {
			get {
				return this.buttonActionsField;
			}
			set {
				this.buttonActionsField = value;
			}
		}
		
		/// <remarks/>
		public GlobalMenus Menus {
			get {
				return this.menusField;
			}
			set {
				this.menusField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
		public Device[] Devices {
			get {
				return this.devicesField;
			}
			set {
				this.devicesField = value;
			}
		}
		
		/// <remarks/>
		public UI UI {
			get {
				return this.uiField;
			}
			set {
				this.uiField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("ActionID", IsNullable=false)]
		public string[] PopupMenu {
			get {
				return this.popupMenuField;
			}
			set {
				this.popupMenuField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Default {
			get {
				return this.defaultField;
			}
			set {
				this.defaultField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal CfgFormatVersion {
			get {
				return this.cfgFormatVersionField;
			}
			set {
				this.cfgFormatVersionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal ThisFileVersion {
			get {
				return this.thisFileVersionField;
			}
			set {
				this.thisFileVersionField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class CfgProperties {
		
		private string idField;
		
		private string nameField;
		
		private string inheritsFromIDField;
		
		private ApplicationIcon applicationIconField;
		
		private Access accessField;
		
		private GrabValues grabField;
		
		private bool grabFieldSpecified;
		
		private GrabValues onlyWithGrabField;
		
		private bool onlyWithGrabFieldSpecified;
		
		/// <remarks/>
		public string ID {
			get {
				return this.idField;
			}
			set {
				this.idField = value;
			}
		}
		
		/// <remarks/>
		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
		
		/// <remarks/>
		public string InheritsFromID {
			get {
				return this.inheritsFromIDField;
			}
			set {
				this.inheritsFromIDField = value;
			}
		}
		
		/// <remarks/>
		public ApplicationIcon ApplicationIcon {
			get {
				return this.applicationIconField;
			}
			set {
				this.applicationIconField = value;
			}
		}
		
		/// <remarks/>
		public Access Access {
			get {
				return this.accessField;
			}
			set {
				this.accessField = value;
			}
		}
		
		/// <remarks/>
		public GrabValues Grab {
			get {
				return this.grabField;
			}
			set {
				this.grabField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool GrabSpecified {
			get {
				return this.grabFieldSpecified;
			}
			set {
				this.grabFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		public GrabValues OnlyWithGrab {
			get {
				return this.onlyWithGrabField;
			}
			set {
				this.onlyWithGrabField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool OnlyWithGrabSpecified {
			get {
				return this.onlyWithGrabFieldSpecified;
			}
			set {
				this.onlyWithGrabFieldSpecified = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class ApplicationIcon {
		
		private ApplicationIconImage imageField;
		
		/// <remarks/>
		public ApplicationIconImage Image {
			get {
				return this.imageField;
			}
			set {
				this.imageField = value;
			}
		}
	}
}
