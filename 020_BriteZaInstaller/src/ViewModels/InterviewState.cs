namespace BriteZa.Installer.ViewModels
{
    /// <summary>
    /// The detection status of the application's products.
    /// </summary>
    public enum DetectionState
    {
        /// <summary>
        /// Set to -1 so an unset value is not taken as FirstInstall, which is 0.
        /// </summary>
        Unknown = -1,
        FirstInstall = 0,
        Present,
        Upgrade,
        Downgrade,
        UninstallToUpgrade
    }

    /// <summary>
    /// The installation state of the application.
    /// </summary>
    public enum InstallationState
    {
        /// <summary>
        /// Steps run in this order, with Failed as the end state for any error.
        /// </summary>
        Initializing = 0,
        Detecting,
        Interviewing,
        Planning,
        Applying,
        Applied,
        Failed
    }
}
