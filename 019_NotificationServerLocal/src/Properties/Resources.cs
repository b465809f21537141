namespace NotificationServer_Local.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The program's localizable strings (Resources.resx); Culture picks the language.
    /// </summary>
    internal class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("NotificationServer_Local.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string DisableNotificationsOfThisType => resourceManager.GetString("DisableNotificationsOfThisType", Culture);
    }
}
