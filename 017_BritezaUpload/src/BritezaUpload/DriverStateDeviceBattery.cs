namespace BritezaUpload {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DriverStateDeviceBattery {
        private string lifeField;
        private bool chargingField;
        private bool chargingFieldSpecified;
        private bool lowBatteryLevelWarningSentField;
        private bool lowBatteryLevelWarningSentFieldSpecified;
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Life {
            get {
                return this.lifeField;
            }
            set {
                this.lifeField = value;
            }
        }
        public bool Charging {
            get {
                return this.chargingField;
            }
            set {
                this.chargingField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChargingSpecified {
            get {
                return this.chargingFieldSpecified;
            }
            set {
                this.chargingFieldSpecified = value;
            }
        }
        public bool LowBatteryLevelWarningSent {
            get {
                return this.lowBatteryLevelWarningSentField;
            }
            set {
                this.lowBatteryLevelWarningSentField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LowBatteryLevelWarningSentSpecified {
            get {
                return this.lowBatteryLevelWarningSentFieldSpecified;
            }
            set {
                this.lowBatteryLevelWarningSentFieldSpecified = value;
            }
        }
    }
}
