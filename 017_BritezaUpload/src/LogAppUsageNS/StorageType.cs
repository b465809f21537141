namespace LogAppUsageNS {
    using System.Xml.Serialization;


    /// <summary>
    /// The blob store an upload goes to; its connection string is the program setting of the same name.
    /// </summary>
    [System.SerializableAttribute()]
    public enum StorageType {

        /// <remarks/>
        Azure,
    }
}
