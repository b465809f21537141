namespace UserInfoNS {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class UserInfo {
        
        private UserNS.UserType userField;
        
        private LogAppUsageNS.LogAppUsageType logAppUsageField;

        private SWUpdateNS.SWUpdateType sWUpdateField;

        private decimal userInfoFormatVersionField;

        private decimal thisFileVersionField;

        /// <remarks/>
        public UserNS.UserType User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
        
        /// <remarks/>
        public LogAppUsageNS.LogAppUsageType LogAppUsage {
            get {
                return this.logAppUsageField;
            }
            set {
                this.logAppUsageField = value;
            }
        }

        /// <remarks/>
        public SWUpdateNS.SWUpdateType SWUpdate {
            get {
                return this.sWUpdateField;
            }
            set {
                this.sWUpdateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal UserInfoFormatVersion {
            get {
                return this.userInfoFormatVersionField;
            }
            set {
                this.userInfoFormatVersionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal ThisFileVersion {
            get {
                return this.thisFileVersionField;
            }
            set {
                this.thisFileVersionField = value;
            }
        }
    }
}
