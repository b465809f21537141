/*
 * Answers device questions for the UI by running XPath queries against two XML documents.
 * XMLDocs.BaseCfg is a catalogue keyed by device ID and product ID, holding names, classes,
 * connections, buttons, images, manuals and InheritsFromID links. ServiceState.XmlDoc lists
 * current devices under DeviceTypeList, with their connection states and hash codes, plus the last
 * input device. Product IDs are turned into device IDs through the catalogue, and back, wherever a
 * lookup is keyed on the other form. Missing nodes mostly fall back to null, an empty string,
 * zero, false or a default image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using BriteZa;

namespace BriteZa.SmartUi
{
    internal static class DeviceHelper
    {
        public static string LastUsedDevice
        {
            get
            {
                // Null when the state document has no root or no LastInput/DeviceID element;
                // otherwise the text of the first match.
                return ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//LastInput/DeviceID")?.InnerText;
            }
        }

        public static List<string> GetProductButtonLabels(string productId)
        {
            // Stays null only when the catalogue has no root; an unknown product yields an empty
            // list. Labels keep document order, and blank ones are dropped.
            List<string> result = null;
            var nodeList = XMLDocs.BaseCfg.DocumentElement?.SelectNodes(string.Format("//Devices/Device[ProductID='{0}']/ButtonInfo/Button", productId));

            if (nodeList != null)
            {
                result = new List<string>();
                foreach (XmlNode node in nodeList)
                {
                    var labelNode = node.SelectSingleNode("Label");

                    string label = labelNode != null ? labelNode.InnerText : null;
                    if (!string.IsNullOrEmpty(label))
                    {
                        result.Add(label);
                    }
                }
            }
            return result;
        }

        public static string GetProductName(string productId)
        {
            // Any text that parses as integer zero, such as "0" or "00", maps to a resource
            // string; IDs containing letters, such as "c62e", fail int.TryParse and go on to the
            // catalogue lookup.
            if (int.TryParse(productId, out int pidNumber) && pidNumber == 0)
            {
                return EmbeddedResources.GetString("BriteZa_Devices");
            }
            var nameNode = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/Name", productId));

            string devName = nameNode != null ? nameNode.InnerText : null;
            // Unknown products show their raw ID as the name.
            devName ??= productId;

            // One exact catalogue name is respelled for display; every other name passes through
            // unchanged.
            if (devName == "SpacePilot PRO")
            {
                devName = "SpacePilot Pro";
            }

            return devName;
        }

        public static string ConvertDeviceIDToPID(string deviceId)
        {
            // An empty string, never null, when the device ID is missing from the catalogue; the
            // first matching Device wins.
            var node = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/ProductID", deviceId));
            string pid = node != null ? node.InnerText : null;
            pid ??= string.Empty;
            return pid;
        }

        public static string ConvertPIDToDeviceID(string productId)
        {
            // Reverse of ConvertDeviceIDToPID with the same empty-string fallback; if several
            // devices share a product ID, the first in document order is returned.
            var node = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/ID", productId));
            string did = node != null ? node.InnerText : null;
            did ??= string.Empty;
            return did;
        }

        /// <summary>
        /// Maps two fixed product IDs to fixed partner IDs; every other value, including null, is
        /// returned unchanged.
        /// </summary>
        public static string ConvertReceiverToDevicePID(string productId)
        {
            if (productId == "c62f")
            {
                return "c62e";
            }

            if (productId == "c632")
            {
                return "c631";
            }

            return productId;
        }

        #region DeviceConnexion

        /// <summary>
        /// Pairs a connection type with its state; two values are equal only when both fields
        /// match, and GetHashCode mixes the same two fields so equal values hash alike.
        /// </summary>
        public struct DeviceConnexion
        {
            public static bool operator ==(DeviceConnexion lhs, DeviceConnexion rhs)
            {
                if (lhs.Type != rhs.Type)
                {
                    return false;
                }

                return lhs.State == rhs.State;
            }

            public static bool operator !=(DeviceConnexion lhs, DeviceConnexion rhs)
            {
                if (lhs.Type != rhs.Type)
                {
                    return true;
                }

                return lhs.State != rhs.State;
            }

            public override bool Equals(object obj)
            {
                if (obj is DeviceConnexion)
                {
                    DeviceConnexion other = (DeviceConnexion)obj;
                    return this == other;
                }

                return false;
            }

            public override int GetHashCode()
            {
                int hashCode = -1235258568;
                hashCode = (hashCode * -1521134295) + this.Type.GetHashCode();
                hashCode = (hashCode * -1521134295) + this.State.GetHashCode();
                return hashCode;
            }

            public SiDevConnection Type
            {
                get; set;
            }

            public SiDevActiveState State
            {
                get; set;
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
            SI_CONNECTION_KB
        }

        public enum SiDevActiveState
        {
            SI_ACTIVESTATE_UNKNOWN,
            SI_ACTIVESTATE_PAIREDANDSEENDATA,
            SI_ACTIVESTATE_PAIREDBUTNODATA,
            SI_ACTIVESTATE_USBCONNECTED,
            SI_ACTIVESTATE_USBDISCONNECTED
        }

        /// <summary>
        /// Starts from the catalogue's expected connections, each with state unknown, then overlays
        /// states from the service document. A reported type replaces the first entry of that type,
        /// and an unexpected type is appended. Example: catalogue USB and BT, service reports BT as
        /// PAIREDANDSEENDATA, giving USB UNKNOWN and BT PAIREDANDSEENDATA. Enum.Parse throws when
        /// the text is neither a member name nor a number.
        /// </summary>
        public static List<DeviceConnexion> GetDeviceConnexions(string deviceId)
        {
            var result = new List<DeviceConnexion>();

            // Get the list of expected connexions & add them to the list
            var connexionList = XMLDocs.BaseCfg.DocumentElement.SelectNodes(string.Format("Devices/Device[ID='{0}']/Connections/Connection/DevConnection", deviceId));
            foreach (XmlNode connexion in connexionList)
            {
                var connectionRaw = connexion.InnerText;
                // Empty DevConnection entries are skipped rather than parsed.
                if (!string.IsNullOrEmpty(connectionRaw))
                {
                    var connection = (SiDevConnection)Enum.Parse(typeof(SiDevConnection), connectionRaw);
                    result.Add(new DeviceConnexion { Type = connection, State = SiDevActiveState.SI_ACTIVESTATE_UNKNOWN });
                }
            }

            // Update the list with the real values, if any
            var xmlList = ServiceState.XmlDoc.DocumentElement?.SelectNodes(string.Format("//DeviceTypeList/Device[ID='{0}']/Connections/Connection", deviceId));

            // Null only when the service document has no root; the expected list is then returned
            // as built.
            if (xmlList != null)
            {
                foreach (XmlNode xml in xmlList)
                {
                    var connectionNode = xml.SelectSingleNode("DevConnection");
                    var stateNode = xml.SelectSingleNode("ActiveState");

                    var connectionType = (SiDevConnection)Enum.Parse(typeof(SiDevConnection), connectionNode.InnerText);
                    var connectionState = (SiDevActiveState)Enum.Parse(typeof(SiDevActiveState), stateNode.InnerText);
                    var connection = new DeviceConnexion { Type = connectionType, State = connectionState };

                    int index = result.FindIndex(x => x.Type == connectionType);
                    if (index != -1)
                    {
                        result[index] = connection;
                    }
                    else
                    {
                        result.Add(connection);
                    }
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Collects product IDs of devices listed in the service document in first-seen order
        /// without duplicates. Several device IDs with the same product ID add it once, and IDs
        /// missing from the catalogue add a single empty string.
        /// </summary>
        public static List<string> GetDevicePIDList()
        {
            var result = new List<string>();

            // With no root in the service document, an XmlEmptyNodeList is iterated instead, so
            // the loop does nothing.
            using (var nodeList = ServiceState.XmlDoc.DocumentElement?.SelectNodes("//DeviceTypeList/Device/ID") ?? new XmlEmptyNodeList())
            {
                foreach (XmlNode node in nodeList)
                {
                    string pid = ConvertDeviceIDToPID(node.InnerText);
                    if (!result.Contains(pid))
                    {
                        result.Add(pid);
                    }
                }
            }

            // Dev puropose, it does not show up any device in non connected mode
            if (CmdLineArgs.Edit)
            {
                // Edit mode also appends every catalogue device whose SupportStatus is Supported,
                // after the listed ones.
                using (var nodeList = XMLDocs.BaseCfg.DocumentElement.SelectNodes("//Devices/Device[SupportStatus='Supported']/ID") ?? new XmlEmptyNodeList())
                {
                    foreach (XmlNode node in nodeList)
                    {
                        string pid = ConvertDeviceIDToPID(node.InnerText);
                        if (!result.Contains(pid))
                        {
                            result.Add(pid);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Zero when the device or its HashCode element is absent; text that is not a decimal
        /// integer makes Convert.ToInt32 throw.
        /// </summary>
        public static int GetDeviceHashCode(string deviceId)
        {
            var node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode(string.Format("//DeviceTypeList/Device[ID='{0}']/AppInfo/HashCode", deviceId));
            if (node == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(node.InnerText);
            }
        }

        /// <summary>
        /// The two modes test differently. Edit mode needs the catalogue's Discontinued text to be
        /// exactly "true", while otherwise any Discontinued element in the service document counts,
        /// whatever its text.
        /// </summary>
        public static bool IsDiscontinuedDevice(string deviceId)
        {
            if (CmdLineArgs.Edit)
            {
                var discontinuedNode = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Discontinued", deviceId));
                string str = discontinuedNode != null ? discontinuedNode.InnerText : null;

                return str == "true";
            }
            else
            {
                return ServiceState.XmlDoc.DocumentElement?.SelectSingleNode(string.Format("//DeviceTypeList/Device[ID='{0}']/Discontinued", deviceId)) != null;
            }
        }

        /// <summary>
        /// Walks InheritsFromID links upward and returns ancestor IDs nearest first. The walk stops
        /// when an ID has no InheritsFromID, or right after adding an ancestor when the device that
        /// named it has IsAParent "true". Example: A inherits B, B inherits C, C has none, giving
        /// B, C; with IsAParent true on A the result is B alone.
        /// </summary>
        public static List<string> GetDeviceInheritance(string deviceId)
        {
            var inheritanceList = new List<string>();

            string path = "/BaseCfg/Devices/Device[ID='{0}']/InheritsFromID";
            var node = XMLDocs.BaseCfg.SelectSingleNode(string.Format(path, deviceId));

            var nodeValue = node != null ? node.InnerText : null;

            while (!string.IsNullOrEmpty(nodeValue))
            {
                inheritanceList.Add(node.InnerText);
                // node is the InheritsFromID element, so ParentNode is the inheriting device, not
                // the ancestor just added.
                if (node.ParentNode["IsAParent"]?.InnerText == "true")
                {
                    return inheritanceList;
                }
                node = XMLDocs.BaseCfg.SelectSingleNode(string.Format(path, node.InnerText));

                nodeValue = node != null ? node.InnerText : null;
            }

            return inheritanceList;
        }

        /// <summary>
        /// Same walk as GetDeviceInheritance but keeps only the last ID reached, so the A, B, C
        /// chain yields C; the result is null, not empty, when the device inherits from nothing.
        /// </summary>
        public static string GetBaseDeviceID(string deviceId)
        {
            string path = "/BaseCfg/Devices/Device[ID='{0}']/InheritsFromID";
            string baseDeviceValue = null;

            var node = XMLDocs.BaseCfg.SelectSingleNode(string.Format(path, deviceId));

            var nodeValue = node != null ? node.InnerText : null;

            while (!string.IsNullOrEmpty(nodeValue))
            {
                baseDeviceValue = node.InnerText;
                if (node.ParentNode["IsAParent"]?.InnerText == "true")
                {
                    return baseDeviceValue;
                }
                node = XMLDocs.BaseCfg.SelectSingleNode(string.Format(path, baseDeviceValue));

                nodeValue = node != null ? node.InnerText : null;
            }

            return baseDeviceValue;
        }

        /// <summary>
        /// Only one step of the chain, with an empty string when there is no InheritsFromID.
        /// </summary>
        public static string GetParentDeviceID(string deviceId)
        {
            var node = XMLDocs.BaseCfg.SelectSingleNode(string.Format("/BaseCfg/Devices/Device[ID='{0}']/InheritsFromID", deviceId));
            string pid = node != null ? node.InnerText : null;
            pid ??= string.Empty;
            return pid;
        }

        public static string GetProductManual(string productId)
        {
            // Product "0" has no manual; other product IDs go through their device ID, and an
            // unknown product ends as an empty string.
            if (productId == "0")
            {
                return string.Empty;
            }

            string deviceId = ConvertPIDToDeviceID(productId);
            return DeviceHelper.GetDeviceManual(deviceId);
        }

        public static Bitmap GetProductPicture(string productId)
        {
            // Only the exact string "0" gets the edit-mode picture, unlike GetProductName, which
            // accepts any zero-valued text.
            if (productId == "0")
            {
                return Resource.SmartUI_Device_EditMode;
            }

            string deviceId = ConvertPIDToDeviceID(productId);
            return DeviceHelper.GetDevicePicture(deviceId);
        }

        public static string GetDeviceButtonID(string deviceId, string v3dkey)
        {
            // Null when the device has no button with that V3DKID.
            return XMLDocs.BaseCfg.SelectSingleNode(string.Format("/BaseCfg/Devices/Device[ID='{0}']/ButtonInfo/Button[V3DKID='{1}']/ButtonID", deviceId, v3dkey))?.InnerText;
        }

        public static string GetDeviceManual(string deviceId)
        {
            return XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Manual/File", deviceId))?.InnerText ?? string.Empty;
        }

        /// <summary>
        /// Loads the catalogue image at a requested 200×120, the box DeviceNode draws into, and
        /// copies it into a new Bitmap so it outlives the disposed ImageUri. A missing Image/Source
        /// node, or a load that fails with either caught exception and is logged, yields
        /// Resource.SmartUI_Device_SN.
        /// </summary>
        public static Bitmap GetDevicePicture(string deviceId)
        {
            Bitmap result = null;

            var xmlNode = XMLDocs.BaseCfg.DocumentElement
                .SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Image/Source", deviceId));

            try
            {
                if (xmlNode != null)
                {
                    var imgSrc = xmlNode.ResolveCurie();
                    using (var bitmapImage = new ImageUri(imgSrc))
                    {
                        bitmapImage.DesiredSize = new Size(200, 120);
                        result = new Bitmap(bitmapImage.Image);
                    }
                }
            }
            catch (NullReferenceException)
            {
                Log.Message("Device Image for 0x" + deviceId + ": Syntax error in " + xmlNode.BaseURI + (xmlNode.InnerText != null ? ": " + xmlNode.InnerText : string.Empty));
            }
            catch (System.IO.FileNotFoundException e)
            {
                Log.Message("Device Image for 0x" + deviceId + ": " + e.Message);
            }
            return result ?? Resource.SmartUI_Device_SN;
        }

        private static readonly string[] OnScreenDisplayDevicePIDs = {
            "c62b", "c631",
            "c633", "c638",
            "c664", "c668",
            "0"
        };

        /// <summary>
        /// Check whether device supports OSD panel.
        /// </summary>
        /// <param name="pid">Device ID.</param>
        /// <returns>True if supports OSD panel.</returns>
        public static bool HasOnScreenDisplay(string pid)
        {
            // Exact, case-sensitive match against the fixed list, which includes "0"; a null pid
            // simply returns false.
            int result = Array.IndexOf(OnScreenDisplayDevicePIDs, pid);
            return result > -1;
        }

        /// <summary>
        /// Device IDs that IsKeypadDevice accepts, provided their catalogue class is also keyboard.
        /// </summary>
        private static readonly string[] KeyPadDeviceIds = { "ID_ProductID_C665" };

        public static bool HasSupportForAlternateButtonBank(string deviceId)
        {
            // True for any keyboard-class or 2D-mouse-class device and for one extra fixed device
            // ID.
            return IsKeyboardDevice(deviceId) || Is2DMouseDevice(deviceId) || deviceId.Equals("ID_ProductID_C63C");
        }

        public static bool IsKeypadDevice(string deviceId)
        {
            var node = XMLDocs.BaseCfg.SelectSingleNode(string.Format("/BaseCfg/Devices/Device[ID='{0}']/Class", deviceId));

            string classField = node != null ? node.InnerText : null;

            // Both tests must pass: the keyboard class and membership in KeyPadDeviceIds.
            return classField == "SI_CLASS_KEYBOARD" && Array.Exists(DeviceHelper.KeyPadDeviceIds, element => element == deviceId);
        }

        public static bool IsKeyboardDevice(string deviceId)
        {
            var classNode = XMLDocs.BaseCfg.DocumentElement
                .SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Class", deviceId));

            string classField = classNode != null ? classNode.InnerText : null;
            return classField == "SI_CLASS_KEYBOARD";
        }

        /// <summary>
        /// Is3DMouse and Is2DMouse take a product ID, while the Device variants take a device ID
        /// and compare the same Class text.
        /// </summary>
        public static bool Is3DMouse(string productId)
        {
            var classNode = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/Class", productId));

            string classField = classNode != null ? classNode.InnerText : null;

            return classField == "SI_CLASS_3DMOUSE";
        }

        /// <summary>
        /// Check for 3d mouse by device id.
        /// </summary>
        /// <param name="deviceId">Device ID.</param>
        /// <returns>True if the device is 3d mouse.</returns>
        public static bool Is3DMouseDevice(string deviceId)
        {
            var classNode = XMLDocs.BaseCfg.DocumentElement
                .SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Class", deviceId));
            string classField = classNode != null ? classNode.InnerText : null;
            return classField == "SI_CLASS_3DMOUSE";
        }

        public static bool Is2DMouse(string productId)
        {
            var classNode = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/Class", productId));

            string classField = classNode != null ? classNode.InnerText : null;

            return classField == "SI_CLASS_2DMOUSE";
        }

        /// <summary>
        /// Check for 2d mouse by device id.
        /// </summary>
        /// <param name="deviceId">Device ID.</param>
        /// <returns>True if the device is 2d mouse.</returns>
        public static bool Is2DMouseDevice(string deviceId)
        {
            var classNode = XMLDocs.BaseCfg.DocumentElement
                .SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Class", deviceId));
            string classField = classNode != null ? classNode.InnerText : null;
            return classField == "SI_CLASS_2DMOUSE";
        }

        public static bool IsLeftHanded(string productId)
        {
            // Exact, case-sensitive match against one product ID.
            return productId == "c657";
        }

        public static bool IsBluetoothDevice(string productId)
        {
            // True when any catalogue connection for the product is Bluetooth; the current
            // connection state is not consulted.
            var node = XMLDocs.BaseCfg.DocumentElement
                .SelectSingleNode(string.Format("Devices/Device[ProductID='{0}']/Connections/Connection[DevConnection='SI_CONNECTION_BT']", productId));

            return node != null;
        }

        public static bool IsWirelessDevice(string deviceId)
        {
            // Any non-empty connection other than SI_CONNECTION_USB counts, including
            // SI_CONNECTION_KB; a device with only USB or no connections returns false.
            var nodes = XMLDocs.BaseCfg.DocumentElement.SelectNodes(string.Format("Devices/Device[ID='{0}']/Connections/Connection/DevConnection", deviceId));
            foreach (XmlNode node in nodes)
            {
                string inner = node.InnerText;
                if (!string.IsNullOrEmpty(inner) && (inner != "SI_CONNECTION_USB"))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool HasLiftDetection(string productId)
        {
            // Unlike IsLeftHanded, this comparison ignores case, so "C650" matches too.
            return productId.Equals("c650", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Check receiver is Universal Receiver
        /// </summary>
        /// <param name="deviceId">Device ID to check</param>
        /// <returns>True if the device is Universal Receiver</returns>
        public static bool IsUniversalReceiver(string deviceId)
        {
            // Either the catalogue class or membership in URs identifies a receiver.
            var node = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("Devices/Device[ID='{0}']/Class", deviceId));
            return (node != null ? node.InnerText : null) == "SI_CLASS_UNIVERSAL_WIRELESS_RECEIVER" || // first recognition
                    Array.Exists(URs, element => element == deviceId); // alternate recognition
        }

        private static readonly string[] URs = { "ID_ProductID_C664", "ID_ProductID_C668" };

        /// <summary>
        /// A ButtonInfo element counts even when it lists no buttons.
        /// </summary>
        public static bool HasButtons(string productId)
        {
            var node = XMLDocs.BaseCfg.DocumentElement
                .SelectSingleNode(string.Format("Devices/Device[ProductID='{0}']/ButtonInfo", productId));
            return node != null;
        }
    }
}
