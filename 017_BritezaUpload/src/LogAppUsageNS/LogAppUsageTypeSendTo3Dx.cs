namespace LogAppUsageNS {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class LogAppUsageTypeSendTo3Dx {
        
        private bool enabledField;
        
        private bool enabledFieldSpecified;
        
        private StorageType storageField;
        
        private bool storageFieldSpecified;

        private LogAppUsageTypeSendTo3DxTriggers triggersField;
        
        /// <remarks/>
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnabledSpecified {
            get {
                return this.enabledFieldSpecified;
            }
            set {
                this.enabledFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public StorageType Storage {
            get {
                return this.storageField;
            }
            set {
                this.storageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StorageSpecified {
            get {
                return this.storageFieldSpecified;
            }
            set {
                this.storageFieldSpecified = value;
            }
        }

        /// <remarks/>
        public LogAppUsageTypeSendTo3DxTriggers Triggers {
            get {
                return this.triggersField;
            }
            set {
                this.triggersField = value;
            }
        }
    }

}
