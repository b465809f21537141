/*
 * User profile file watcher whose empty-document factory yields null, not a new profile.
 */
namespace BriteZa.SmartUi
{
    public class UserProfileWatcher : XmlFileWatcher<XmlUserProfile>
    {
        public UserProfileWatcher() { }

        protected override XmlUserProfile CreateEmptyDocument()
        {
            return null;
        }
    }
}
