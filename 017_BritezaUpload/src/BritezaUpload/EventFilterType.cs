namespace BritezaUpload {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EventFilterType {
        private string idField;
        private string nameField;
        private EventFilterExecutable executableField;
        private EventFilterTypeFunction functionField;
        private string argField;
        private EventFilterValues typeField;
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        public EventFilterExecutable Executable {
            get {
                return this.executableField;
            }
            set {
                this.executableField = value;
            }
        }
        public EventFilterTypeFunction Function {
            get {
                return this.functionField;
            }
            set {
                this.functionField = value;
            }
        }
        public string Arg {
            get {
                return this.argField;
            }
            set {
                this.argField = value;
            }
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EventFilterValues Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
}
