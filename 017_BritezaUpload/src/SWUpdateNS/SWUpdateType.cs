namespace SWUpdateNS {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SWUpdateType {
        
        private System.DateTime lastCheckDateField;
        
        private string lastWarningVersionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime LastCheckDate {
            get {
                return this.lastCheckDateField;
            }
            set {
                this.lastCheckDateField = value;
            }
        }
        
        /// <remarks/>
        public string LastWarningVersion {
            get {
                return this.lastWarningVersionField;
            }
            set {
                this.lastWarningVersionField = value;
            }
        }
    }
}
