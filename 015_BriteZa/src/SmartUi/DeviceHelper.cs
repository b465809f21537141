/*
 * Answers device questions by querying two XML documents: XMLDocs.BaseCfg, the static catalogue of
 * devices, and ServiceState.XmlDoc, the current service-reported state. Devices are addressed
 * either by a product ID string or by a device ID string, and several lookups convert between the
 * two before querying. Most lookups return null, an empty string, 0 or false when the node is
 * missing. GetDeviceConnexions merges catalogue connections with the live states. The inheritance
 * helpers walk InheritsFromID links through the catalogue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace BriteZa.SmartUi
{
    static class DeviceHelper
    {
        public static string LastUsedDevice
        {
            // Null when the service document has no root or no LastInput/DeviceID node.
            get { return ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//LastInput/DeviceID")?.InnerText; }
        }

        /// <summary>
        /// Returns null only when BaseCfg has no root; an unknown product yields an empty list.
        /// Buttons with a missing or empty Label are skipped.
        /// </summary>
        public static List<string> GetProductButtonLabels(string productId)
        {
            List<string> buttonLabels = null;
            var buttons = XMLDocs.BaseCfg.DocumentElement?.SelectNodes(string.Format("//Devices/Device[ProductID='{0}']/ButtonInfo/Button", productId));
            if (buttons != null)
            {
                buttonLabels = new List<string>();
                foreach (XmlNode button in buttons)
                {
                    var label = button.SelectSingleNode("Label")?.InnerText;
                    if (!string.IsNullOrEmpty(label))
                    {
                        buttonLabels.Add(label);
                    }
                }
            }
            return buttonLabels;
        }

        public static string GetProductName(string productId)
        {
            // A numeric ID equal to zero, such as "0", means the generic entry and gets a
            // localized name. Hex IDs like "c636" fail TryParse and go on to the catalogue lookup.
            if (int.TryParse(productId, out int pid) && pid == 0)
            {
                return EmbeddedResources.GetString("BriteZa_Devices");
            }
            // Falls back to the raw product ID when the catalogue has no name for it.
            string name = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/Name", productId))?.InnerText ?? productId;
            if(name == "SpacePilot PRO")
            {
                name = "SpacePilot Pro";
            }
            return name;
        }

        public static string ConvertDeviceIDToPID(string deviceId)
        {
            // Empty string when no catalogue device has this ID.
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/ProductID", deviceId))?.InnerText ?? String.Empty;
        }

        public static string ConvertPIDToDeviceID(string productId)
        {
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/ID", productId))?.InnerText ?? String.Empty;
        }

        /// <summary>
        /// Maps two receiver PIDs to their matching device PIDs; every other value passes through
        /// unchanged.
        /// </summary>
        public static string ConvertReceiverToDevicePID(string productId)
        {
            if (productId == "c62f")
                return "c62e";
            else if (productId == "c632")
                return "c631";
            return productId;
        }

        /// <summary>
        /// Equality requires both Type and State to match, and GetHashCode combines the same two
        /// fields so that equal values hash alike.
        /// </summary>
        public struct DeviceConnexion
        {
            public SiDevConnection Type { get; set; }
            public SiDevActiveState State { get; set; }
            static public bool operator ==(DeviceConnexion lhs, DeviceConnexion rhs)
            {
                if(lhs.Type != rhs.Type)
                    return false;
                return lhs.State == rhs.State;
            }
            static public bool operator !=(DeviceConnexion lhs, DeviceConnexion rhs)
            {
                if(lhs.Type != rhs.Type)
                    return true;
                return lhs.State != rhs.State;
            }
            public override bool Equals(object obj)
            {
                if(obj is DeviceConnexion)
                {
                    DeviceConnexion other = (DeviceConnexion)obj;
                    return this == other;
                }

                return false;
            }

            public override int GetHashCode()
            {
                var hashCode = -1235258568;
                hashCode = hashCode * -1521134295 + Type.GetHashCode();
                hashCode = hashCode * -1521134295 + State.GetHashCode();
                return hashCode;
            }
        }

        public enum SiDevConnection
        {
            SI_CONNECTION_UKNOWN,
            SI_CONNECTION_USB,
            SI_CONNECTION_BT,
            SI_CONNECTION_UR,
            SI_CONNECTION_NR,
            SI_CONNECTION_WIRELESS,
            SI_CONNECTION_KB,
        };

        public enum SiDevActiveState
        {
            SI_ACTIVESTATE_UNKNOWN,
            SI_ACTIVESTATE_PAIREDANDSEENDATA,
            SI_ACTIVESTATE_PAIREDBUTNODATA,
            SI_ACTIVESTATE_USBCONNECTED,
            SI_ACTIVESTATE_USBDISCONNECTED,
        };

        /// <summary>
        /// Builds the list in two passes. The first adds every catalogue connection type with an
        /// Unknown state. The second replaces entries with the state the service reports, or
        /// appends types the catalogue lacks. Example: the catalogue lists USB and BT, and the
        /// service reports BT as PAIREDANDSEENDATA, which gives [USB Unknown, BT
        /// PAIREDANDSEENDATA].
        /// </summary>
        public static List<DeviceConnexion> GetDeviceConnexions(string deviceId)
        {
            List<DeviceConnexion> deviceConnexions = new List<DeviceConnexion>();
            
            // First obtain the static device list
            var connexions = XMLDocs.BaseCfg.DocumentElement.SelectNodes(string.Format("Devices/Device[ID='{0}']/Connections/Connection/DevConnection", deviceId));
            foreach (XmlNode node in connexions)
            {
                string connection = node.InnerText;
                if (!string.IsNullOrEmpty(connection))
                {
                    // Enum.Parse throws ArgumentException for text that is not a SiDevConnection
                    // name.
                    SiDevConnection connex = (SiDevConnection)Enum.Parse(typeof(SiDevConnection), connection);
                    deviceConnexions.Add(new DeviceConnexion() { Type = connex, State = SiDevActiveState.SI_ACTIVESTATE_UNKNOWN });
                }
            }

            // Then override with the freshly read state of those connections
            XmlNodeList deviceList = ServiceState.XmlDoc.DocumentElement?.SelectNodes(string.Format("//DeviceTypeList/Device[ID='{0}']/Connections/Connection", deviceId));
            // When the service document has no root, the catalogue-only list is returned.
            if (deviceList != null)
            {
                foreach (XmlNode connection in deviceList)
                {
                    XmlNode devConnection = connection.SelectSingleNode("DevConnection");
                    XmlNode activeStateNode = connection.SelectSingleNode("ActiveState");
                    // A Connection element missing DevConnection or ActiveState throws here,
                    // because InnerText is read from a null node.
                    DeviceConnexion deviceConnexion = new DeviceConnexion()
                    {
                        Type = (SiDevConnection)Enum.Parse(typeof(SiDevConnection), devConnection.InnerText),
                        State = (SiDevActiveState)Enum.Parse(typeof(SiDevActiveState), activeStateNode.InnerText)
                    };
                    // Matching is on Type only, so a type reported twice ends with the later
                    // state.
                    int index = deviceConnexions.FindIndex(x => x.Type == deviceConnexion.Type);
                    if (index != -1)
                        deviceConnexions[index] = deviceConnexion;
                    else
                        deviceConnexions.Add(deviceConnexion);
                }
            }

            return deviceConnexions;
        }

        /// <summary>
        /// Collects the PIDs of the devices the service reports, keeping first-seen order and
        /// dropping duplicates. In edit mode it also adds every catalogue device marked Supported.
        /// A device ID unknown to the catalogue converts to an empty string, which can then appear
        /// once in the list.
        /// </summary>
        public static List<string> GetDevicePIDList()
        {
            List<string> supportedDevices = new List<string>();

            // The empty-list fallback lets the loop run zero times when the service document has
            // no root.
            using (XmlNodeList deviceList = ServiceState.XmlDoc.DocumentElement?.SelectNodes("//DeviceTypeList/Device/ID") ?? new XmlEmptyNodeList())
            {
                foreach (XmlNode device in deviceList)
                {
                    string pid = ConvertDeviceIDToPID(device.InnerText);
                    if (!supportedDevices.Contains(pid))
                        supportedDevices.Add(pid);
                }
            }
            if (CmdLineArgs.Edit)
            {
                using (XmlNodeList deviceList = XMLDocs.BaseCfg.DocumentElement.SelectNodes("//Devices/Device[SupportStatus='Supported']/ID") ?? new XmlEmptyNodeList() )
                {
                    foreach (XmlNode device in deviceList)
                    {
                        string pid = ConvertDeviceIDToPID(device.InnerText);
                        if (!supportedDevices.Contains(pid))
                            supportedDevices.Add(pid);
                    }
                }
            }
            return supportedDevices;
        }

        /// <summary>
        /// Returns 0 when the node is absent. Convert.ToInt32 throws FormatException for
        /// non-numeric text.
        /// </summary>
        public static int GetDeviceHashCode(string deviceId)
        {
            var node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode(string.Format("//DeviceTypeList/Device[ID='{0}']/AppInfo/HashCode", deviceId));
            if (node == null)
                return 0;

            return Convert.ToInt32(node.InnerText);
        }

        /// <summary>
        /// The two modes use different tests. In edit mode, the catalogue's Discontinued text must
        /// be exactly "true". Otherwise, the mere presence of a Discontinued node in the service
        /// data counts, whatever its text.
        /// </summary>
        public static bool IsDiscontinuedDevice(string deviceId)
        {
            if (CmdLineArgs.Edit)
            {
                // Use the basecfg's data in order to display all the devices in edit mode
                return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Discontinued", deviceId))?.InnerText == "true";
            }
            // Otherwise rely only on the service's data
            return (ServiceState.XmlDoc.DocumentElement?.SelectSingleNode(string.Format("//DeviceTypeList/Device[ID='{0}']/Discontinued", deviceId))) != null;
        }

        /// <summary>
        /// Follows InheritsFromID links and collects ancestor IDs, nearest first. The IsAParent
        /// check is on the Device element holding the link, so the walk stops right after adding
        /// that device's parent. Example: with A→B→C and B marked IsAParent, the result is [B, C].
        /// </summary>
        public static List<string> GetDeviceInheritance(string deviceId)
        {
            List<string> baseDevIds = new List<string> { };
            string xPath = "/BaseCfg/Devices/Device[ID='{0}']/InheritsFromID";
            XmlNode node = XMLDocs.BaseCfg.SelectSingleNode(String.Format(xPath, deviceId));
            while (!string.IsNullOrEmpty(node?.InnerText))
            {
                baseDevIds.Add(node.InnerText);
                // If a node is an inheritable parent, then it does not references inheritage from another device which will not be in the list.
                if (node.ParentNode["IsAParent"]?.InnerText == "true")
                {
                    return baseDevIds;
                }
                node = XMLDocs.BaseCfg.SelectSingleNode(String.Format(xPath, node.InnerText));
            }
            return baseDevIds;
        }

        /// <summary>
        /// Uses the same walk as GetDeviceInheritance but keeps only the last ID reached. Returns
        /// null when the device has no InheritsFromID.
        /// </summary>
        public static string GetBaseDeviceID(string deviceId)
        {
            string xPath = "/BaseCfg/Devices/Device[ID='{0}']/InheritsFromID";
            String lastId = null;
            XmlNode node = XMLDocs.BaseCfg.SelectSingleNode(String.Format(xPath, deviceId));
            while (!string.IsNullOrEmpty(node?.InnerText))
            {
                lastId = node.InnerText;
                if (node.ParentNode["IsAParent"]?.InnerText == "true")
                {
                    return lastId;
                }
                node = XMLDocs.BaseCfg.SelectSingleNode(String.Format(xPath, lastId));
            }
            return lastId;
        }

        /// <summary>
        /// Looks up only the immediate parent, unlike GetBaseDeviceID; returns an empty string when
        /// there is none.
        /// </summary>
        public static string GetParentDeviceID(string deviceId)
        {
            return XMLDocs.BaseCfg.SelectSingleNode(string.Format("/BaseCfg/Devices/Device[ID='{0}']/InheritsFromID", deviceId))?.InnerText ?? String.Empty;
        }

        public static string GetProductManual(string productId)
        {
            // Product "0" is the generic entry and has no manual.
            if (productId == "0")
            {
                return String.Empty;
            }
            return GetDeviceManual(ConvertPIDToDeviceID(productId));
        }

        public static Bitmap GetProductPicture(string productId)
        {
            if (productId == "0")
            {
                // Product "0" gets the edit-mode picture instead of a catalogue lookup.
                return Resource.SmartUI_Device_EditMode;
            }
            return GetDevicePicture(ConvertPIDToDeviceID(productId));
        }

        public static string GetDeviceButtonID(string deviceId, string v3dkey)
        {
            // Null when the device has no button with this V3DKID.
            return XMLDocs.BaseCfg.SelectSingleNode(string.Format("/BaseCfg/Devices/Device[ID='{0}']/ButtonInfo/Button[V3DKID='{1}']/ButtonID", deviceId, v3dkey))?.InnerText;
        }

        public static string GetDeviceManual(string deviceId)
        {
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Manual/File", deviceId))?.InnerText ?? String.Empty;
        }

        /// <summary>
        /// Loads the catalogue picture at 200×120 and copies it into a new Bitmap before the
        /// ImageUri is disposed. Null-reference and missing-file errors are logged, and other
        /// exceptions propagate. Whenever no image was produced, the SmartUI_Device_SN resource is
        /// returned, so the result is never null.
        /// </summary>
        public static Bitmap GetDevicePicture(string deviceId)
        {
            Bitmap image = null;

            XmlNode source = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Image/Source", deviceId));
            try
            {
                if (source != null)
                {
                    using (ImageUri imageUri = new ImageUri(source.ResolveCurie()))
                    {
                        imageUri.DesiredSize = new Size(200, 120);
                        image = new Bitmap(imageUri.Image);
                    }
                }
            }
            catch (NullReferenceException)
            {
                Log.Message("Device Image for 0x" + deviceId + ": Syntax error in " + source.BaseURI + (source.InnerText != null ? ": " + source.InnerText : String.Empty));
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Log.Message("Device Image for 0x" + deviceId + ": " + ex.Message);
            }

            return image ?? Resource.SmartUI_Device_SN;
        }

        /// <summary>
        /// Includes "0", so the generic entry also counts as having an on-screen display.
        /// </summary>
        private static readonly string[] OnScreenDisplayDevicePIDs = new[]
        {
            "c62b",
            "c631",
            "c633",
            "c638",
            "c664",
            "c668",
            "0"
        };

        public static bool HasOnScreenDisplay(string pid)
        {
            return Array.IndexOf(OnScreenDisplayDevicePIDs, pid) > -1;
        }

        /// <summary>
        /// True for keyboard-class or 2D-mouse-class devices, plus one device ID named explicitly.
        /// </summary>
        public static bool HasSupportForAlternateButtonBank(string deviceId)
        {
            return IsKeyboardDevice(deviceId) || Is2DMouseDevice(deviceId) || deviceId.Equals("ID_ProductID_C63C");
        }
        private static readonly string[] KeyPadDeviceIds = new[]
        {
            "ID_ProductID_C665",
        };

        /// <summary>
        /// Both conditions must hold: keyboard class in the catalogue and membership in
        /// KeyPadDeviceIds.
        /// </summary>
        public static  bool IsKeypadDevice(string deviceId)
        {
            return XMLDocs.BaseCfg.SelectSingleNode(string.Format("/BaseCfg/Devices/Device[ID='{0}']/Class", deviceId))?.InnerText == "SI_CLASS_KEYBOARD"
                && Array.Exists(KeyPadDeviceIds, element => element == deviceId);
        }

        public static bool IsKeyboardDevice(string deviceId)
        {
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Class", deviceId))?.InnerText == "SI_CLASS_KEYBOARD";
        }

        /// <summary>
        /// Takes a product ID; Is3DMouseDevice asks the same question by device ID.
        /// </summary>
        public static bool Is3DMouse(string productId)
        {
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/Class", productId))?.InnerText == "SI_CLASS_3DMOUSE";
        }

        public static bool Is3DMouseDevice(string deviceId)
        {
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Class", deviceId))?.InnerText == "SI_CLASS_3DMOUSE";
        }

        /// <summary>
        /// Product-ID form; Is2DMouseDevice takes a device ID.
        /// </summary>
        public static bool Is2DMouse(string productId)
        {
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/Class", productId))?.InnerText == "SI_CLASS_2DMOUSE";
        }

        public static bool Is2DMouseDevice(string deviceId)
        {
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Class", deviceId))?.InnerText == "SI_CLASS_2DMOUSE";         
        }

        public static bool IsLeftHanded(string productId)
        {
            return productId == "c657";
        }

        public static bool IsBluetoothDevice(string productId)
        {
            // Based on the catalogue's listed connections, not on any live state.
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(String.Format("Devices/Device[ProductID='{0}']/Connections/Connection[DevConnection='SI_CONNECTION_BT']", productId)) != null;
        }

        public static bool IsWirelessDevice(string deviceId)
        {
            var connexions = XMLDocs.BaseCfg.DocumentElement.SelectNodes(string.Format("Devices/Device[ID='{0}']/Connections/Connection/DevConnection", deviceId));
            // Any non-empty connection other than USB counts as wireless, so a device listing both
            // USB and BT returns true.
            foreach (XmlNode node in connexions)
            {
                string connection = node.InnerText;
                if (!string.IsNullOrEmpty(connection) && connection != "SI_CONNECTION_USB")
                {
                    return true;
                }
            }
            return false;
        }

        public static bool HasLiftDetection(string productId)
        {
            // The comparison ignores case, and a null productId throws.
            return productId.Equals("c650", StringComparison.CurrentCultureIgnoreCase);
        }

        private static readonly string[] URs = new[]
        {
            "ID_ProductID_C664",
            "ID_ProductID_C668",
        };

        /// <summary>
        /// Either condition is enough: receiver class in the catalogue, or membership in URs.
        /// </summary>
        public static bool IsUniversalReceiver(string deviceId)
        {
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("Devices/Device[ID='{0}']/Class", deviceId))?.InnerText == "SI_CLASS_UNIVERSAL_WIRELESS_RECEIVER"
                || Array.Exists(URs, element => element == deviceId);
        }

        public static bool HasButtons(string productId)
        {
            // True whenever the product has a ButtonInfo element, even one with no buttons inside.
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("Devices/Device[ProductID='{0}']/ButtonInfo", productId)) != null;
        }
    }
}
