namespace BriteZa.Installer
{
    /// <summary>
    /// A language the installer offers: its culture name and the name shown in the language list.
    /// </summary>
    public class Language
    {
        public static readonly Language[] AvailableLanguages =
        {
            new Language("en-US", "English"),
            new Language("de-DE", "Deutsch"),
            new Language("fr-FR", "Français"),
            new Language("ja-JP", "日本語"),
            new Language("zh-CN", "中文(简体)"),
        };

        public Language(string cultureName, string displayName)
        {
            this.CultureName = cultureName;
            this.DisplayName = displayName;
        }
        public string CultureName { get; private set; }
        public string DisplayName { get; private set; }
    }
}
