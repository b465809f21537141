namespace NotificationServer_Local.Properties
{
    /// <summary>
    /// User settings: FilterToasts holds the actions and toast GUIDs the user turned off.
    /// </summary>
    public sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public System.Collections.Specialized.StringCollection FilterToasts
        {
            get { return (System.Collections.Specialized.StringCollection)this["FilterToasts"]; }
            set { this["FilterToasts"] = value; }
        }
    }
}
