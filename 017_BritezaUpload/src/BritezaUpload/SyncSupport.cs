namespace BritezaUpload {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SyncSupport {
        private bool buttonsField;
        private bool buttonsFieldSpecified;
        public bool Buttons {
            get {
                return this.buttonsField;
            }
            set {
                this.buttonsField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ButtonsSpecified {
            get {
                return this.buttonsFieldSpecified;
            }
            set {
                this.buttonsFieldSpecified = value;
            }
        }
    }
}
