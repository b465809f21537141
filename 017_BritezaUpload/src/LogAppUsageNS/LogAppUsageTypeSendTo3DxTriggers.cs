namespace LogAppUsageNS {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class LogAppUsageTypeSendTo3DxTriggers {
        
        private bool onInstallField;
        
        private bool onInstallFieldSpecified;
        
        private bool onUpdateField;
        
        private bool onUpdateFieldSpecified;
        
        private bool onNewDeviceField;
        
        private bool onNewDeviceFieldSpecified;
        
        private bool onCrashField;
        
        private bool onCrashFieldSpecified;
        
        private string collectionPeriodField;
        
        /// <remarks/>
        public bool OnInstall {
            get {
                return this.onInstallField;
            }
            set {
                this.onInstallField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OnInstallSpecified {
            get {
                return this.onInstallFieldSpecified;
            }
            set {
                this.onInstallFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool OnUpdate {
            get {
                return this.onUpdateField;
            }
            set {
                this.onUpdateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OnUpdateSpecified {
            get {
                return this.onUpdateFieldSpecified;
            }
            set {
                this.onUpdateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool OnNewDevice {
            get {
                return this.onNewDeviceField;
            }
            set {
                this.onNewDeviceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OnNewDeviceSpecified {
            get {
                return this.onNewDeviceFieldSpecified;
            }
            set {
                this.onNewDeviceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool OnCrash {
            get {
                return this.onCrashField;
            }
            set {
                this.onCrashField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OnCrashSpecified {
            get {
                return this.onCrashFieldSpecified;
            }
            set {
                this.onCrashFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CollectionPeriod {
            get {
                return this.collectionPeriodField;
            }
            set {
                this.collectionPeriodField = value;
            }
        }
    }
}
