/*
 * Declares the user-scoped settings with their string defaults and exposes them through one shared
 * instance.
 */
namespace BriteZa.VirtualLCD.Properties
{
    /// <summary>
    /// The program's user settings (kept in user.config). A bar position of (0,-1) means none is saved.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that calls to it from several threads are serialized.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The default string is turned into a Point by its type converter when no stored value
        /// exists.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0,0")]
        public System.Windows.Point Position { get => (System.Windows.Point)this[nameof(Position)]; set => this[nameof(Position)] = value; }

        /// <summary>
        /// The bar positions default to (0,-1), so a bar with no saved position can be told apart
        /// from one that was saved at the origin.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0,-1")]
        public System.Windows.Point KeyboardBar_Position { get => (System.Windows.Point)this[nameof(KeyboardBar_Position)]; set => this[nameof(KeyboardBar_Position)] = value; }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0,-1")]
        public System.Windows.Point MouseBar_Position { get => (System.Windows.Point)this[nameof(MouseBar_Position)]; set => this[nameof(MouseBar_Position)] = value; }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0,-1")]
        public System.Windows.Point NumpadBar_Position { get => (System.Windows.Point)this[nameof(NumpadBar_Position)]; set => this[nameof(NumpadBar_Position)] = value; }

        /// <summary>
        /// Both zoom frame counts default to 4.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("4")]
        public int SME_ZoomInFrames { get => (int)this[nameof(SME_ZoomInFrames)]; set => this[nameof(SME_ZoomInFrames)] = value; }

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("4")]
        public int SME_ZoomOutFrames { get => (int)this[nameof(SME_ZoomOutFrames)]; set => this[nameof(SME_ZoomOutFrames)] = value; }

        /// <summary>
        /// Defaults to True, so a new or reset user.config reads True until a False value is
        /// stored.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("True")]
        public bool UpgradeSettings { get => (bool)this[nameof(UpgradeSettings)]; set => this[nameof(UpgradeSettings)] = value; }
    }
}
