namespace BritezaUpload {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Options {
        private bool ignoreMouseWheelInertiaField;
        private bool ignoreMouseWheelInertiaFieldSpecified;
        private bool sendDeviceChangeEventField;
        private bool sendDeviceChangeEventFieldSpecified;
        private bool useSiOpenAppNameField;
        private bool useSiOpenAppNameFieldSpecified;
        private bool ignoreSiSetUiModeField;
        private bool ignoreSiSetUiModeFieldSpecified;
        private bool multipleDeviceAwareField;
        private bool multipleDeviceAwareFieldSpecified;
        private SyncSupport syncSupportField;
        private EventFilterType eventFilterField;
        private bool attachWinEventHookField;
        private bool attachWinEventHookFieldSpecified;
        private DisplayAppNameSourceValues displayAppNameSourceField;
        private bool displayAppNameSourceFieldSpecified;
        public bool IgnoreMouseWheelInertia {
            get {
                return this.ignoreMouseWheelInertiaField;
            }
            set {
                this.ignoreMouseWheelInertiaField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IgnoreMouseWheelInertiaSpecified {
            get {
                return this.ignoreMouseWheelInertiaFieldSpecified;
            }
            set {
                this.ignoreMouseWheelInertiaFieldSpecified = value;
            }
        }
        public bool SendDeviceChangeEvent {
            get {
                return this.sendDeviceChangeEventField;
            }
            set {
                this.sendDeviceChangeEventField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SendDeviceChangeEventSpecified {
            get {
                return this.sendDeviceChangeEventFieldSpecified;
            }
            set {
                this.sendDeviceChangeEventFieldSpecified = value;
            }
        }
        public bool UseSiOpenAppName {
            get {
                return this.useSiOpenAppNameField;
            }
            set {
                this.useSiOpenAppNameField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseSiOpenAppNameSpecified {
            get {
                return this.useSiOpenAppNameFieldSpecified;
            }
            set {
                this.useSiOpenAppNameFieldSpecified = value;
            }
        }
        public bool IgnoreSiSetUiMode {
            get {
                return this.ignoreSiSetUiModeField;
            }
            set {
                this.ignoreSiSetUiModeField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IgnoreSiSetUiModeSpecified {
            get {
                return this.ignoreSiSetUiModeFieldSpecified;
            }
            set {
                this.ignoreSiSetUiModeFieldSpecified = value;
            }
        }
        public bool MultipleDeviceAware {
            get {
                return this.multipleDeviceAwareField;
            }
            set {
                this.multipleDeviceAwareField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MultipleDeviceAwareSpecified {
            get {
                return this.multipleDeviceAwareFieldSpecified;
            }
            set {
                this.multipleDeviceAwareFieldSpecified = value;
            }
        }
        public SyncSupport SyncSupport {
            get {
                return this.syncSupportField;
            }
            set {
                this.syncSupportField = value;
            }
        }
        public EventFilterType EventFilter {
            get {
                return this.eventFilterField;
            }
            set {
                this.eventFilterField = value;
            }
        }
        public bool AttachWinEventHook {
            get {
                return this.attachWinEventHookField;
            }
            set {
                this.attachWinEventHookField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AttachWinEventHookSpecified {
            get {
                return this.attachWinEventHookFieldSpecified;
            }
            set {
                this.attachWinEventHookFieldSpecified = value;
            }
        }
        public DisplayAppNameSourceValues DisplayAppNameSource {
            get {
                return this.displayAppNameSourceField;
            }
            set {
                this.displayAppNameSourceField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DisplayAppNameSourceSpecified {
            get {
                return this.displayAppNameSourceFieldSpecified;
            }
            set {
                this.displayAppNameSourceFieldSpecified = value;
            }
        }
    }
}
