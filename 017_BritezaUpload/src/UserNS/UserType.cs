/*
 * Holds one user's ID as a string property that XmlSerializer reads and writes as an ID element by
 * default.
 */
namespace UserNS {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UserType {

        private string idField;

        /// <remarks/>
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
}
