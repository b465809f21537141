/*
 * Process-wide settings for the start-up command line; each keeps its default (false, empty or
 * None) until something assigns it, so readers see those values when unset.
 */
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Holds the command line arguments the app was started with.
    /// </summary>
    static class CmdLineArgs
    {
        public static bool Edit { get; set; } = false;
        public static bool SaveAsDefault { get; set; } = false;
        public static bool Shutdown { get; set; } = false;
        public static string ProductID { get; set; } = string.Empty;
        public enum Forms
        {
            None,
            MainPanel,
            AdvancedSettings,
            Buttons,
            About = 5
        }
        public static Forms Form { get; set; } = Forms.None;
    }
}
