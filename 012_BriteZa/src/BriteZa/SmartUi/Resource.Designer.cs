namespace BriteZa.SmartUi {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteZa.SmartUi.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap AdvancedSettingsBack {
            get {
                object obj = ResourceManager.GetObject("AdvancedSettingsBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Arrow {
            get {
                object obj = ResourceManager.GetObject("Arrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Arrow_active {
            get {
                object obj = ResourceManager.GetObject("Arrow_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Arrow_hover {
            get {
                object obj = ResourceManager.GetObject("Arrow_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ButtonConfigBack {
            get {
                object obj = ResourceManager.GetObject("ButtonConfigBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ButtonConfigBackMiddle {
            get {
                object obj = ResourceManager.GetObject("ButtonConfigBackMiddle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ButtonConfigBackSmall {
            get {
                object obj = ResourceManager.GetObject("ButtonConfigBackSmall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ButtonConfigBackWide {
            get {
                object obj = ResourceManager.GetObject("ButtonConfigBackWide", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ButtonConfigBottom {
            get {
                object obj = ResourceManager.GetObject("ButtonConfigBottom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteMacroBack {
            get {
                object obj = ResourceManager.GetObject("DeleteMacroBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string DiscontinuedDeviceLinkTemplate {
            get {
                return ResourceManager.GetString("DiscontinuedDeviceLinkTemplate", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap EuclidAdvancedSettingsBack {
            get {
                object obj = ResourceManager.GetObject("EuclidAdvancedSettingsBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap FileSelectionPanelBack {
            get {
                object obj = ResourceManager.GetObject("FileSelectionPanelBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ICO_about {
            get {
                object obj = ResourceManager.GetObject("ICO_about", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ICO_export {
            get {
                object obj = ResourceManager.GetObject("ICO_export", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ICO_help {
            get {
                object obj = ResourceManager.GetObject("ICO_help", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ICO_import {
            get {
                object obj = ResourceManager.GetObject("ICO_import", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ICO_reset {
            get {
                object obj = ResourceManager.GetObject("ICO_reset", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap IconSelectorBack {
            get {
                object obj = ResourceManager.GetObject("IconSelectorBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Install_3dxicon {
            get {
                object obj = ResourceManager.GetObject("Install_3dxicon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap KeyboardAdvancedSettingsBack {
            get {
                object obj = ResourceManager.GetObject("KeyboardAdvancedSettingsBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MacroEditorBack {
            get {
                object obj = ResourceManager.GetObject("MacroEditorBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MainPanelBack {
            get {
                object obj = ResourceManager.GetObject("MainPanelBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RadialMenuBack {
            get {
                object obj = ResourceManager.GetObject("RadialMenuBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] Radial_Menu_Icon {
            get {
                object obj = ResourceManager.GetObject("Radial_Menu_Icon", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_2_BtnDevice_Key_Left {
            get {
                object obj = ResourceManager.GetObject("SmartUI_2_BtnDevice_Key_Left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_2_BtnDevice_Key_Right {
            get {
                object obj = ResourceManager.GetObject("SmartUI_2_BtnDevice_Key_Right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Alert_Icon {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Alert_Icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BG_About {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BG_About", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BG_LCDSetting {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BG_LCDSetting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BG_Manuals {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BG_Manuals", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BG_alert {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BG_alert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BG_alert_wide {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BG_alert_wide", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BTN_Close {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BTN_Close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BTN_Close_hover {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BTN_Close_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BTN_Delete {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BTN_Delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BTN_Delete_hover {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BTN_Delete_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BTN_Edit {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BTN_Edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BTN_Edit_hover {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BTN_Edit_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BTN_Min {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BTN_Min", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_BTN_Min_hover {
            get {
                object obj = ResourceManager.GetObject("SmartUI_BTN_Min_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Battery_100 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Battery_100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Battery_25 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Battery_25", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Battery_50 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Battery_50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Battery_75 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Battery_75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Battery_Charging_1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Battery_Charging_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Battery_Charging_2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Battery_Charging_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Battery_Critical {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Battery_Critical", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Battery_Low {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Battery_Low", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Battery_Unknown {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Battery_Unknown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Box_checked {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Box_checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Box_checked_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Box_checked_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Box_indeterminate {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Box_indeterminate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Box_unchecked {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Box_unchecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Button_ArrowDown {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Button_ArrowDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Button_ArrowDown_hover {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Button_ArrowDown_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Button_ArrowUp {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Button_ArrowUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Button_ArrowUp_hover {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Button_ArrowUp_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Button_resize_handle_icon {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Button_resize_handle_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Device_EditMode {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Device_EditMode", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Device_SN {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Device_SN", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_PanH {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_PanH", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_PanH_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_PanH_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_PanV {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_PanV", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_PanV_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_PanV_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_Roll {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_Roll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_Roll_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_Roll_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_Spin {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_Spin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_Spin_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_Spin_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_Tilt {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_Tilt", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_Tilt_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_Tilt_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_Zoom {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_Zoom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DoFIcon_Zoom_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DoFIcon_Zoom_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_DragDrop {
            get {
                object obj = ResourceManager.GetObject("SmartUI_DragDrop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_10 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_11 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_11", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_12 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_13 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_13", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_14 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_14", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_15 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_15", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_16 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_17 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_17", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_18 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_18", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_19 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_19", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_20 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_21 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_21", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_22 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_22", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_23 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_23", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_24 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_3 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_4 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_5 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_6 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_7 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_8 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_FunctionKey_9 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_FunctionKey_9", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Icon_Magnifier {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Icon_Magnifier", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Icon_warning_black {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Icon_warning_black", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Icon_warning_grey {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Icon_warning_grey", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Key_3D_Lock {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Key_3D_Lock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Key_DEL {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Key_DEL", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Key_NormalTo {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Key_NormalTo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Key_VIEW_1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Key_VIEW_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Key_VIEW_2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Key_VIEW_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_MediaKey_Mic_Mute {
            get {
                object obj = ResourceManager.GetObject("SmartUI_MediaKey_Mic_Mute", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_MediaKey_Volume_Down {
            get {
                object obj = ResourceManager.GetObject("SmartUI_MediaKey_Volume_Down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_MediaKey_Volume_Mute {
            get {
                object obj = ResourceManager.GetObject("SmartUI_MediaKey_Volume_Mute", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_MediaKey_Volume_Up {
            get {
                object obj = ResourceManager.GetObject("SmartUI_MediaKey_Volume_Up", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_ALT {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_ALT", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_B {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_B", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_BK {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_BK", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_Backspace {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_Backspace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_CTRL {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_CTRL", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_CloseParenthesis {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_CloseParenthesis", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_DELETE {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_DELETE", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_ENTER {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_ENTER", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_ESC {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_ESC", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_Equals {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_Equals", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_Explorer {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_Explorer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_F {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_F", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_F_SMP {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_F_SMP", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_ISO1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_ISO1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_ISO2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_ISO2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_L {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_Lock {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_Lock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_MENU1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_MENU1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_MENU2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_MENU2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_MENU3 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_MENU3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_MENU4 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_MENU4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_MENU5 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_MENU5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_MENU6 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_MENU6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_MENU7 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_MENU7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_MENU8 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_MENU8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_OpenParenthesis {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_OpenParenthesis", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_R {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_R", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_ROL_ {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_ROL_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_ROL_1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_ROL_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_ROL__SMP {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_ROL__SMP", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_R_SMP {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_R_SMP", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_SAVE_VIEW_1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_SAVE_VIEW_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_SAVE_VIEW_2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_SAVE_VIEW_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_SAVE_VIEW_3 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_SAVE_VIEW_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_SHIFT {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_SHIFT", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_SPACE {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_SPACE", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_SpinCCW {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_SpinCCW", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_SpinCW {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_SpinCW", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_T {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_T", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_TAB {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_TAB", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_T_SMP {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_T_SMP", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_TiltCCW {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_TiltCCW", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_TiltCW {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_TiltCW", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_VIEW_1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_VIEW_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_VIEW_2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_VIEW_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_VIEW_3 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_VIEW_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_OtherKey_VirtualLCD {
            get {
                object obj = ResourceManager.GetObject("SmartUI_OtherKey_VirtualLCD", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_4_0 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_4_0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_4_1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_4_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_4_2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_4_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_4_3 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_4_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_4_4 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_4_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_8_0 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_8_0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_8_1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_8_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_8_2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_8_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_8_3 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_8_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_8_4 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_8_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_8_5 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_8_5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_8_6 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_8_6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_8_7 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_8_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_RadialMenu_8_8 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_RadialMenu_8_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Radio_selected {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Radio_selected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_Radio_unselected {
            get {
                object obj = ResourceManager.GetObject("SmartUI_Radio_unselected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T10 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T11 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T11", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T12 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T3 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T4 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T5 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T6 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T7 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T8 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_Button_T9 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_Button_T9", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T0 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T10 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T11 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T11", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T12 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T2 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T3 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T4 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T5 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T6 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T7 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T8 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_TouchCenter_T9 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_TouchCenter_T9", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_V2DKey_Backward {
            get {
                object obj = ResourceManager.GetObject("SmartUI_V2DKey_Backward", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_V2DKey_Forward {
            get {
                object obj = ResourceManager.GetObject("SmartUI_V2DKey_Forward", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_V2DKey_Left {
            get {
                object obj = ResourceManager.GetObject("SmartUI_V2DKey_Left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_V2DKey_Middle {
            get {
                object obj = ResourceManager.GetObject("SmartUI_V2DKey_Middle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_V2DKey_RadialMenu {
            get {
                object obj = ResourceManager.GetObject("SmartUI_V2DKey_RadialMenu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_V2DKey_Right {
            get {
                object obj = ResourceManager.GetObject("SmartUI_V2DKey_Right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_V2DKey_Wheel {
            get {
                object obj = ResourceManager.GetObject("SmartUI_V2DKey_Wheel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_bluetooth_active {
            get {
                object obj = ResourceManager.GetObject("SmartUI_bluetooth_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_bluetooth_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_bluetooth_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_divider_icons {
            get {
                object obj = ResourceManager.GetObject("SmartUI_divider_icons", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_dongle_active {
            get {
                object obj = ResourceManager.GetObject("SmartUI_dongle_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_dongle_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_dongle_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_keyboard_active {
            get {
                object obj = ResourceManager.GetObject("SmartUI_keyboard_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_keyboard_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_keyboard_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey_2D {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey_2D", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey_CONFIG {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey_CONFIG", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey_DOM {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey_DOM", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey_FIT {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey_FIT", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey_MENU {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey_MENU", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey_PANEL {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey_PANEL", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey_PANZOOM {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey_PANZOOM", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey_ROT {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey_ROT", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey__ {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey__", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_obviRoKey__1 {
            get {
                object obj = ResourceManager.GetObject("SmartUI_obviRoKey__1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_usb_active {
            get {
                object obj = ResourceManager.GetObject("SmartUI_usb_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_usb_inactive {
            get {
                object obj = ResourceManager.GetObject("SmartUI_usb_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmartUI_warning_icon {
            get {
                object obj = ResourceManager.GetObject("SmartUI_warning_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ThumbDisabled {
            get {
                object obj = ResourceManager.GetObject("ThumbDisabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ThumbEnabled {
            get {
                object obj = ResourceManager.GetObject("ThumbEnabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ThumbPressed {
            get {
                object obj = ResourceManager.GetObject("ThumbPressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ThumbPressedBlue {
            get {
                object obj = ResourceManager.GetObject("ThumbPressedBlue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap UserDefinedMacros {
            get {
                object obj = ResourceManager.GetObject("UserDefinedMacros", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap folder_closed {
            get {
                object obj = ResourceManager.GetObject("folder_closed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap folder_open {
            get {
                object obj = ResourceManager.GetObject("folder_open", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] ic_fluent_headset_16_filled {
            get {
                object obj = ResourceManager.GetObject("ic_fluent_headset_16_filled", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_clock {
            get {
                object obj = ResourceManager.GetObject("icon_clock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_clock_hover {
            get {
                object obj = ResourceManager.GetObject("icon_clock_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_command {
            get {
                object obj = ResourceManager.GetObject("icon_command", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_command_hover {
            get {
                object obj = ResourceManager.GetObject("icon_command_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_drag {
            get {
                object obj = ResourceManager.GetObject("icon_drag", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_text {
            get {
                object obj = ResourceManager.GetObject("icon_text", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_text_hover {
            get {
                object obj = ResourceManager.GetObject("icon_text_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_x {
            get {
                object obj = ResourceManager.GetObject("icon_x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_x_hover {
            get {
                object obj = ResourceManager.GetObject("icon_x_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
