namespace _solneLioControlNS
{
	using System.Xml.Serialization;


	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class _solneLioControl {
        
        private DataCollection[] analyticsField;
        
        private decimal _solneLioControlFormatVersionField;
        
        private decimal thisFileVersionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DataCollection[] Analytics {
            get {
                return this.analyticsField;
            }
            set {
                this.analyticsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal _solneLioControlFormatVersion {
            get {
                return this._solneLioControlFormatVersionField;
            }
            set {
                this._solneLioControlFormatVersionField = value;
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
	public partial class DataCollection {
		
		private string versionField;

		private RecordType recordField;
		
		/// <remarks/>
		public string Version {
			get {
				return this.versionField;
			}
			set {
				this.versionField = value;
			}
		}

		/// <remarks/>
		public RecordType Record {
			get {
				return this.recordField;
			}
			set {
				this.recordField = value;
			}
		}
	}

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RecordType
    {
        
        private bool userIDField;
        
        private bool userIDFieldSpecified;
        
        private bool userNameField;
        
        private bool userNameFieldSpecified;
        
        private bool dateField;
        
        private bool dateFieldSpecified;
        
        private bool _obviRoWareVersionField;
        
        private bool _obviRoWareVersionFieldSpecified;
        
        private bool _obviRoWinCoreVersionField;
        
        private bool _obviRoWinCoreVersionFieldSpecified;
        
        private bool windowsField;
        
        private bool windowsFieldSpecified;

        private HWType hwField;

        private bool swField;
        
        private bool swFieldSpecified;
        
        private bool appUsageStatsField;
        
        private bool appUsageStatsFieldSpecified;
        
        private bool userCfgFilesField;
        
        private bool userCfgFilesFieldSpecified;
        
        private bool userNavlibFilesField;
        
        private bool userNavlibFilesFieldSpecified;
        
        private bool run3DxDiagField;
        
        private bool run3DxDiagFieldSpecified;
        
        private bool upload3DxDiagFilesField;
        
        private bool upload3DxDiagFilesFieldSpecified;
        
        /// <remarks/>
        public bool UserID {
            get {
                return this.userIDField;
            }
            set {
                this.userIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UserIDSpecified {
            get {
                return this.userIDFieldSpecified;
            }
            set {
                this.userIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UserNameSpecified {
            get {
                return this.userNameFieldSpecified;
            }
            set {
                this.userNameFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateSpecified {
            get {
                return this.dateFieldSpecified;
            }
            set {
                this.dateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool _obviRoWareVersion {
            get {
                return this._obviRoWareVersionField;
            }
            set {
                this._obviRoWareVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool _obviRoWareVersionSpecified {
            get {
                return this._obviRoWareVersionFieldSpecified;
            }
            set {
                this._obviRoWareVersionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool _obviRoWinCoreVersion {
            get {
                return this._obviRoWinCoreVersionField;
            }
            set {
                this._obviRoWinCoreVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool _obviRoWinCoreVersionSpecified {
            get {
                return this._obviRoWinCoreVersionFieldSpecified;
            }
            set {
                this._obviRoWinCoreVersionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Windows {
            get {
                return this.windowsField;
            }
            set {
                this.windowsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WindowsSpecified {
            get {
                return this.windowsFieldSpecified;
            }
            set {
                this.windowsFieldSpecified = value;
            }
        }

        /// <remarks/>
        public HWType HW {
            get {
                return this.hwField;
            }
            set {
                this.hwField = value;
            }
        }

        /// <remarks/>
        public bool SW {
            get {
                return this.swField;
            }
            set {
                this.swField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SWSpecified {
            get {
                return this.swFieldSpecified;
            }
            set {
                this.swFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool AppUsageStats {
            get {
                return this.appUsageStatsField;
            }
            set {
                this.appUsageStatsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AppUsageStatsSpecified {
            get {
                return this.appUsageStatsFieldSpecified;
            }
            set {
                this.appUsageStatsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool UserCfgFiles {
            get {
                return this.userCfgFilesField;
            }
            set {
                this.userCfgFilesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UserCfgFilesSpecified {
            get {
                return this.userCfgFilesFieldSpecified;
            }
            set {
                this.userCfgFilesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool UserNavlibFiles {
            get {
                return this.userNavlibFilesField;
            }
            set {
                this.userNavlibFilesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UserNavlibFilesSpecified {
            get {
                return this.userNavlibFilesFieldSpecified;
            }
            set {
                this.userNavlibFilesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Run3DxDiag {
            get {
                return this.run3DxDiagField;
            }
            set {
                this.run3DxDiagField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Run3DxDiagSpecified {
            get {
                return this.run3DxDiagFieldSpecified;
            }
            set {
                this.run3DxDiagFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Upload3DxDiagFiles {
            get {
                return this.upload3DxDiagFilesField;
            }
            set {
                this.upload3DxDiagFilesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Upload3DxDiagFilesSpecified {
            get {
                return this.upload3DxDiagFilesFieldSpecified;
            }
            set {
                this.upload3DxDiagFilesFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class HWType {
		
		private bool pcField;
		
		private bool pcFieldSpecified;
		
		private bool connectionsField;
		
		private bool connectionsFieldSpecified;

		private VideoType videoField;
		
		private bool miceField;
		
		private bool miceFieldSpecified;
		
		private bool keyboardsField;
		
		private bool keyboardsFieldSpecified;
		
		private bool _obviRoDevicesField;
		
		private bool _obviRoDevicesFieldSpecified;
		
		/// <remarks/>
		public bool PC {
			get {
				return this.pcField;
			}
			set {
				this.pcField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool PCSpecified {
			get {
				return this.pcFieldSpecified;
			}
			set {
				this.pcFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		public bool Connections {
			get {
				return this.connectionsField;
			}
			set {
				this.connectionsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ConnectionsSpecified {
			get {
				return this.connectionsFieldSpecified;
			}
			set {
				this.connectionsFieldSpecified = value;
			}
		}

		/// <remarks/>
		public VideoType Video {
			get {
				return this.videoField;
			}
			set {
				this.videoField = value;
			}
		}
		
		/// <remarks/>
		public bool Mice {
			get {
				return this.miceField;
			}
			set {
				this.miceField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MiceSpecified {
			get {
				return this.miceFieldSpecified;
			}
			set {
				this.miceFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		public bool Keyboards {
			get {
				return this.keyboardsField;
			}
			set {
				this.keyboardsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool KeyboardsSpecified {
			get {
				return this.keyboardsFieldSpecified;
			}
			set {
				this.keyboardsFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		public bool _obviRoDevices {
			get {
				return this._obviRoDevicesField;
			}
			set {
				this._obviRoDevicesField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _obviRoDevicesSpecified {
			get {
				return this._obviRoDevicesFieldSpecified;
			}
			set {
				this._obviRoDevicesFieldSpecified = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class VideoType {
		
		private bool gPUsField;
		
		private bool gPUsFieldSpecified;
		
		private bool monitorsField;
		
		private bool monitorsFieldSpecified;
		
		/// <remarks/>
		public bool GPUs {
			get {
				return this.gPUsField;
			}
			set {
				this.gPUsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool GPUsSpecified {
			get {
				return this.gPUsFieldSpecified;
			}
			set {
				this.gPUsFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		public bool Monitors {
			get {
				return this.monitorsField;
			}
			set {
				this.monitorsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MonitorsSpecified {
			get {
				return this.monitorsFieldSpecified;
			}
			set {
				this.monitorsFieldSpecified = value;
			}
		}
	}
}
