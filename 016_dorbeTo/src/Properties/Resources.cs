using System.Drawing;
using System.Reflection;

namespace _dorbeTo.Properties
{
    /// <summary>
    /// The program's images, embedded from src/Resources (blank placeholders of the sizes the panels need).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// A copy, so the image does not depend on the resource stream staying open.
        /// </summary>
        private static Bitmap Get(string name)
        {
            using (var image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("_dorbeTo.Resources." + name + ".png")))
                return new Bitmap(image);
        }

        private static Icon GetIcon(string name) => new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("_dorbeTo.Resources." + name + ".ico"));

        internal static Bitmap SmartUI_BG_DeviceSelection => Get("SmartUI_BG_DeviceSelection");
        internal static Bitmap SmartUI_BG_Overview => Get("SmartUI_BG_Overview");
        internal static Bitmap SmartUI_BG_Pairing => Get("SmartUI_BG_Pairing");
        internal static Bitmap SmartUI_BG_pairing_alert => Get("SmartUI_BG_pairing_alert");
        internal static Bitmap SmartUI_BTN_Close => Get("SmartUI_BTN_Close");
        internal static Bitmap SmartUI_BTN_Close_hover => Get("SmartUI_BTN_Close_hover");
        internal static Bitmap SmartUI_BTN_Min => Get("SmartUI_BTN_Min");
        internal static Bitmap SmartUI_BTN_Min_hover => Get("SmartUI_BTN_Min_hover");
        internal static Bitmap SmartUI_Detecting_Dot => Get("SmartUI_Detecting_Dot");
        internal static Bitmap SmartUI_Detecting_Dot_highlight => Get("SmartUI_Detecting_Dot_highlight");
        internal static Bitmap SmartUI_Device_Euclid => Get("SmartUI_Device_Euclid");
        internal static Bitmap SmartUI_Device_Euclid2 => Get("SmartUI_Device_Euclid2");
        internal static Bitmap SmartUI_Device_Euclid3 => Get("SmartUI_Device_Euclid3");
        internal static Bitmap SmartUI_Device_Euclid6 => Get("SmartUI_Device_Euclid6");
        internal static Bitmap SmartUI_Device_Euclid7 => Get("SmartUI_Device_Euclid7");
        internal static Bitmap SmartUI_Device_SMWBE => Get("SmartUI_Device_SMWBE");
        internal static Bitmap SmartUI_Device_SMpro => Get("SmartUI_Device_SMpro");
        internal static Bitmap SmartUI_Device_SMwireless => Get("SmartUI_Device_SMwireless");
        internal static Bitmap SmartUI_Device_Scout => Get("SmartUI_Device_Scout");
        internal static Bitmap SmartUI_Device_ScoutNP => Get("SmartUI_Device_ScoutNP");
        internal static Bitmap SmartUI_SMPW_Receiver => Get("SmartUI_SMPW_Receiver");
        internal static Bitmap SmartUI_SMW_Receiver => Get("SmartUI_SMW_Receiver");
        internal static Bitmap SmartUI_Universal_Receiver => Get("SmartUI_Universal_Receiver");
        internal static Bitmap SmartUI_icon_add_device => Get("SmartUI_icon_add_device");
        internal static Bitmap SmartUI_icon_add_device_hover => Get("SmartUI_icon_add_device_hover");
        internal static Bitmap SmartUI_icon_add_device_inactive => Get("SmartUI_icon_add_device_inactive");
        internal static Bitmap SmartUI_icon_alert_small => Get("SmartUI_icon_alert_small");
        internal static Bitmap SmartUI_pairingconfirmation_Euclid3 => Get("SmartUI_pairingconfirmation_Euclid3");
        internal static Bitmap SmartUI_pairingconfirmation_Euclid6 => Get("SmartUI_pairingconfirmation_Euclid6");
        internal static Bitmap SmartUI_pairingconfirmation_Euclid7 => Get("SmartUI_pairingconfirmation_Euclid7");
        internal static Bitmap SmartUI_pairingconfirmation_cap => Get("SmartUI_pairingconfirmation_cap");
        internal static Bitmap SmartUI_pairingconfirmation_cmw => Get("SmartUI_pairingconfirmation_cmw");
        internal static Bitmap SmartUI_pairingconfirmation_progress_bar_bg => Get("SmartUI_pairingconfirmation_progress_bar_bg");
        internal static Bitmap SmartUI_pairingstep_cmw_01 => Get("SmartUI_pairingstep_cmw_01");
        internal static Bitmap SmartUI_pairingstep_cmw_02 => Get("SmartUI_pairingstep_cmw_02");
        internal static Bitmap SmartUI_pairingstep_cmw_03 => Get("SmartUI_pairingstep_cmw_03");
        internal static Bitmap SmartUI_pairingstep_np_01 => Get("SmartUI_pairingstep_np_01");
        internal static Bitmap SmartUI_pairingstep_np_02 => Get("SmartUI_pairingstep_np_02");
        internal static Bitmap SmartUI_pairingstep_np_03 => Get("SmartUI_pairingstep_np_03");
        internal static Bitmap SmartUI_pairingstep_thumb_01 => Get("SmartUI_pairingstep_thumb_01");
        internal static Bitmap SmartUI_pairingstep_thumb_01_SMPW => Get("SmartUI_pairingstep_thumb_01_SMPW");
        internal static Bitmap SmartUI_pairingstep_thumb_02 => Get("SmartUI_pairingstep_thumb_02");
        internal static Bitmap SmartUI_remove_device_hover => Get("SmartUI_remove_device_hover");
        internal static Bitmap SmartUI_remove_device_initial => Get("SmartUI_remove_device_initial");
        internal static Bitmap SmartUI_warning_icon => Get("SmartUI_warning_icon");
        internal static Icon _3dxicon => GetIcon("_3dxicon");
        internal static Icon _obratia => GetIcon("_obratia");
    }
}

namespace _dorbeTo
{
    /// <summary>
    /// Arrows of NoSelectButton's split image; dorbeTo has no split buttons, so they are the plain dot.
    /// </summary>
    internal static class Resource
    {
        internal static Bitmap Arrow => Properties.Resources.SmartUI_Detecting_Dot;
        internal static Bitmap Arrow_hover => Properties.Resources.SmartUI_Detecting_Dot_highlight;
        internal static Bitmap Arrow_active => Properties.Resources.SmartUI_Detecting_Dot_highlight;
    }
}
