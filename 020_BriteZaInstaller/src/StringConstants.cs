/*
 * Holds one fixed analytics address as a static string property.
 */
namespace BriteZa.Installer
{
    static class StringConstants
    {
        public static string ShareAnalyticsURL => "http://www.vendor.example/driver-analytics/?utm_source=obviRoWare&amp;utm_medium=Installer&amp;utm_campaign=Analytics";
    }
}
