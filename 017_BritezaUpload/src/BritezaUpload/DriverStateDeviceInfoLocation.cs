namespace BritezaUpload {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DriverStateDeviceInfoLocation {
        private object uSBField;
        private object btField;
        private object urField;
        private object nrField;
        private object kbField;
        public object USB {
            get {
                return this.uSBField;
            }
            set {
                this.uSBField = value;
            }
        }
        public object BT {
            get {
                return this.btField;
            }
            set {
                this.btField = value;
            }
        }
        public object UR {
            get {
                return this.urField;
            }
            set {
                this.urField = value;
            }
        }
        public object NR {
            get {
                return this.nrField;
            }
            set {
                this.nrField = value;
            }
        }
        public object KB {
            get {
                return this.kbField;
            }
            set {
                this.kbField = value;
            }
        }
    }
}
