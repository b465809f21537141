namespace BritezaUpload {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EventFilterExecutable {
        private string entryPointField;
        private string valueField;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EntryPoint {
            get {
                return this.entryPointField;
            }
            set {
                this.entryPointField = value;
            }
        }
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
