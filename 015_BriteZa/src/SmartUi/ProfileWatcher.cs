namespace BriteZa.SmartUi
{
    /// <summary>
    /// Watches for changes in global properties files.
    /// </summary>
    public class ProfileWatcher : XmlFileWatcher<XmlProfile>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileWatcher"/> class.
        /// </summary>
        public ProfileWatcher()
            : base()
        { }

        /// <inheritdoc/>
        protected override XmlProfile CreateEmptyDocument()
        {
            // Returning null means that no document is supplied in its place when a changed file
            // cannot be read.
            return null;
        }
    }
}
