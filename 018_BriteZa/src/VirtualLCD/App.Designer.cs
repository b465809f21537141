namespace BriteZa.VirtualLCD
{
    public partial class App : System.Windows.Application, System.IDisposable, System.Windows.Markup.IComponentConnector
    {
        private bool disposed;
        private System.Threading.Mutex mutex;

        // Custom Types
        private enum ActionType
        {
            Show,
            Hide,
            Toggle,
            Exit,
        }

        internal struct WindowsMessage
        {
            public static readonly int ToggleWindow = Win32.User32.NativeMethods.RegisterWindowMessage("obviro_ToggleWindow");
            public static readonly int ShowWindow = Win32.User32.NativeMethods.RegisterWindowMessage("obviro_ShowWindow");
            public static readonly int HideWindow = Win32.User32.NativeMethods.RegisterWindowMessage("obviro_HideWindow");
        }

        // Application Properties
        internal static AppbarManager AppbarManager { get; private set; } = null;
        internal static BriteZa.Lcd.LcdCfgObserver LcdcfgObserver { get; private set; } = null;
        internal static ProfileManager ProfileObserver { get; set; } = null;
        internal static System.String[] CommandlineArgs { get; private set; } = null;
    }
}
