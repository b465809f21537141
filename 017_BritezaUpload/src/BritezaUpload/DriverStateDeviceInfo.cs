namespace BritezaUpload {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DriverStateDeviceInfo {
        private DeviceIDValues idField;

        private string nameField;

        private byte[] vendorIDField;

        private byte[] productIDField;

        private string firmwareVersionField;

        private string serialNumberField;

        private string firmwareUpgradeAvailableField;

        private string lastFirmwareUpgradeNotificationField;

        private string discontinuedField;

        private string devTypeField;

        private DeviceClassValues devClassField;

        private DevConnectionValues devConnectionField;

        private DriverStateDeviceInfoLocation locationField;

        private string[] pairedDevicesField;

        private byte[] pairingCodeField;

        private DriverStateDeviceBattery batteryField;

        private string lastSeenField;

        private ActiveStateValues activeStateField;

        private bool showInGUIField;

        public DeviceIDValues ID {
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

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] VendorID {
            get {
                return this.vendorIDField;
            }
            set {
                this.vendorIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] ProductID {
            get {
                return this.productIDField;
            }
            set {
                this.productIDField = value;
            }
        }

        public string FirmwareVersion {
            get {
                return this.firmwareVersionField;
            }
            set {
                this.firmwareVersionField = value;
            }
        }

        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }

        public string FirmwareUpgradeAvailable {
            get {
                return this.firmwareUpgradeAvailableField;
            }
            set {
                this.firmwareUpgradeAvailableField = value;
            }
        }

        public string LastFirmwareUpgradeNotification {
            get {
                return this.lastFirmwareUpgradeNotificationField;
            }
            set {
                this.lastFirmwareUpgradeNotificationField = value;
            }
        }

        public string Discontinued {
            get {
                return this.discontinuedField;
            }
            set {
                this.discontinuedField = value;
            }
        }

        public string DevType {
            get {
                return this.devTypeField;
            }
            set {
                this.devTypeField = value;
            }
        }

        public DeviceClassValues DevClass {
            get {
                return this.devClassField;
            }
            set {
                this.devClassField = value;
            }
        }

        public DevConnectionValues DevConnection {
            get {
                return this.devConnectionField;
            }
            set {
                this.devConnectionField = value;
            }
        }

        public DriverStateDeviceInfoLocation Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("PairedDevice", IsNullable = false)]
        public string[] PairedDevices {
            get {
                return this.pairedDevicesField;
            }
            set {
                this.pairedDevicesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] PairingCode {
            get {
                return this.pairingCodeField;
            }
            set {
                this.pairingCodeField = value;
            }
        }

        public DriverStateDeviceBattery Battery {
            get {
                return this.batteryField;
            }
            set {
                this.batteryField = value;
            }
        }

        public string LastSeen {
            get {
                return this.lastSeenField;
            }
            set {
                this.lastSeenField = value;
            }
        }

        public ActiveStateValues ActiveState {
            get {
                return this.activeStateField;
            }
            set {
                this.activeStateField = value;
            }
        }

        public bool ShowInGUI {
            get {
                return this.showInGUIField;
            }
            set {
                this.showInGUIField = value;
            }
        }
    }
}
