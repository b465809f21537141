namespace AppUsageStatsNS
{
	using System.Xml.Serialization;


	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class AppUsageStats {
        
        private string eIDField;
        
        private System.DateTime dateField;

        private UserNS.UserType userField;

        private AppUsageStat[] appUsageStatField;
        
        private decimal appUsageStatsFormatVersionField;
        
        private decimal thisFileVersionField;

        /// <remarks/>
        public string EID {
            get {
                return this.eIDField;
            }
            set {
                this.eIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }

        /// <remarks/>
        public UserNS.UserType User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AppUsageStat")]
        public AppUsageStat[] AppUsageStat {
            get {
                return this.appUsageStatField;
            }
            set {
                this.appUsageStatField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal AppUsageStatsFormatVersion {
            get {
                return this.appUsageStatsFormatVersionField;
            }
            set {
                this.appUsageStatsFormatVersionField = value;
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
    public partial class AppUsageStat
    {
        
        private string idField;
        
        private string exeNameField;
        
        private string compressedIDField;
        
        private string cfgNameField;
        
        private decimal timeInUseField;

        private AppUsageStatDevice[] deviceField;
        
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
        public string ExeName {
            get {
                return this.exeNameField;
            }
            set {
                this.exeNameField = value;
            }
        }
        
        /// <remarks/>
        public string CompressedID {
            get {
                return this.compressedIDField;
            }
            set {
                this.compressedIDField = value;
            }
        }
        
        /// <remarks/>
        public string CfgName {
            get {
                return this.cfgNameField;
            }
            set {
                this.cfgNameField = value;
            }
        }

        /// <remarks/>
        public decimal TimeInUse {
            get {
                return this.timeInUseField;
            }
            set {
                this.timeInUseField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Device")]
        public AppUsageStatDevice[] Device {
            get {
                return this.deviceField;
            }
            set {
                this.deviceField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class AppUsageStatDevice {
		
		private string idField;
		
		private decimal timeInUseField;

		private AppUsageStatButton[] buttonField;
		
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
		public decimal TimeInUse {
			get {
				return this.timeInUseField;
			}
			set {
				this.timeInUseField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Button")]
		public AppUsageStatButton[] Button {
			get {
				return this.buttonField;
			}
			set {
				this.buttonField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class AppUsageStatButton {
		
		private string idField;
		
		private int countField;
		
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
		public int Count {
			get {
				return this.countField;
			}
			set {
				this.countField = value;
			}
		}
	}
}
