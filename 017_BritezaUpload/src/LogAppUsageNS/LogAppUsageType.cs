namespace LogAppUsageNS {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LogAppUsageType {
        
        private System.DateTime lastUploadDateField;
        
        private bool lastUploadDateFieldSpecified;
        
        private bool enabledField;
        
        private bool enabledFieldSpecified;
        
        private bool userEnabledField;
        
        private bool userEnabledFieldSpecified;
        
        private bool only3DxCfgsField;
        
        private bool only3DxCfgsFieldSpecified;

        private LogAppUsageTypeSendTo3Dx sendTo3DxField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime LastUploadDate {
            get {
                return this.lastUploadDateField;
            }
            set {
                this.lastUploadDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastUploadDateSpecified {
            get {
                return this.lastUploadDateFieldSpecified;
            }
            set {
                this.lastUploadDateFieldSpecified = value;
            }
        }
        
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
        public bool UserEnabled {
            get {
                return this.userEnabledField;
            }
            set {
                this.userEnabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UserEnabledSpecified {
            get {
                return this.userEnabledFieldSpecified;
            }
            set {
                this.userEnabledFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Only3DxCfgs {
            get {
                return this.only3DxCfgsField;
            }
            set {
                this.only3DxCfgsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Only3DxCfgsSpecified {
            get {
                return this.only3DxCfgsFieldSpecified;
            }
            set {
                this.only3DxCfgsFieldSpecified = value;
            }
        }

        /// <remarks/>
        public LogAppUsageTypeSendTo3Dx SendTo3Dx {
            get {
                return this.sendTo3DxField;
            }
            set {
                this.sendTo3DxField = value;
            }
        }
    }

}
