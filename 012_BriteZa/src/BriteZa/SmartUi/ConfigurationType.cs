namespace BriteZa.SmartUi
{
    /// <summary>
    /// Which user document a setting or button assignment lives in (ViewModel.GetUserDocument).
    /// </summary>
    public enum ConfigurationType
    {
        Application,
        Common,
        Global
    }
}
