/*
 * Backs a WPF settings UI with observable state for the selected device and its application
 * profile. That state covers button and axis banks, battery and connections, and per-device
 * settings kept in XML documents. CmdLineArgs.Edit picks the mode. In edit mode an AppProfile
 * drives the profile and bank lists; otherwise a FocusAppProfile follows the focused application
 * and the service-state XML selects the profile. ServiceState, XMLDocs and profile events are
 * marshalled to the dispatcher and fan out into Read* methods. User-editable setters call Write*
 * methods that prune or append user XML nodes and save them, and setters cascade through On*
 * methods, so assignment order matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Xml;

using Microsoft.Win32;

using BriteZa.SmartUi.Properties;


namespace BriteZa.SmartUi
{
    // Observable ViewModel used to populate the obviRoWareUI user interface.
    public class ViewModel : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Snapshot of a wireless device's battery. Life and Charging only count when Status is
        /// Known, so equality and hashing ignore them otherwise.
        /// </summary>
        public struct BatteryStatus
        {
            /// <summary>
            /// None is used for devices that are not wireless. Unknown is used for a wireless
            /// device whose service state has no Battery node. Known is used when Life and Charging
            /// were read.
            /// </summary>
            public enum State
            {
                None,
                Known,
                Unknown
            };

            public State Status;
            public int Life;
            public bool Charging;

            /// <summary>
            /// Builds a Known status from the parsed Life value and the Charging flag.
            /// </summary>
            public BatteryStatus(int life, bool charging)
            {
                Life = life;
                Charging = charging;
                Status = State.Known;
            }

            /// <summary>
            /// Builds a status without a reading. Life and Charging are zeroed, so two such values
            /// compare equal by Status alone.
            /// </summary>
            public BatteryStatus(State status)
            {
                Life = 0;
                Charging = false;
                Status = status;
            }

            /// <summary>
            /// When lhs is not Known, only Status is compared. When lhs is Known, rhs must also be
            /// Known with the same Charging and Life. Example: Known(50,false) == Known(50,true) is
            /// false, while Unknown == Unknown is true.
            /// </summary>
            public static bool operator == (BatteryStatus lhs, BatteryStatus rhs) {
                if (lhs.Status != State.Known) {
                    return lhs.Status == rhs.Status;
                } else {
                    return lhs.Status == rhs.Status && lhs.Charging == rhs.Charging && lhs.Life == rhs.Life;
                }
            }
            /// <summary>
            /// Mirrors operator == term by term, so != is the exact negation of ==.
            /// </summary>
            public static bool operator != (BatteryStatus lhs, BatteryStatus rhs)
            {
                if (lhs.Status != State.Known)
                {
                    return lhs.Status != rhs.Status;
                }
                else
                {
                    return lhs.Status != rhs.Status || lhs.Charging != rhs.Charging || lhs.Life != rhs.Life;
                }
            }

            /// <summary>
            /// Null and boxed values of any other type return false. A BatteryStatus is unboxed and
            /// compared with operator ==.
            /// </summary>
            public readonly override bool Equals(object obj)
            {
                if (!(obj is BatteryStatus))
                    return false;
                BatteryStatus rhs = (BatteryStatus)obj;
                return this == rhs;
            }

            /// <summary>
            /// Hashes only the fields that equality looks at: Status alone when not Known, and
            /// Status, Life and Charging when Known. Values that compare equal therefore hash the
            /// same.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = -1235258568;
                if (Status != State.Known)
                {
                    hashCode = hashCode * -1521134295 + Status.GetHashCode();
                }
                else
                {
                    hashCode = hashCode * -1521134295 + Status.GetHashCode();
                    hashCode = hashCode * -1521134295 + Life.GetHashCode();
                    hashCode = hashCode * -1521134295 + Charging.GetHashCode();
                }
                return hashCode;
            }
        }

        /// <summary>
        /// Full path of the control-panel file located through the registry in the constructor. It
        /// stays null when the registry value is absent or the file does not exist.
        /// </summary>
        private readonly string lcdManagerPath;

        private string _applicationName;
        private Image _applicationIcon;
        private string _buttonBank;
        private string _deviceID;
        private string _syncID;
        private bool _analytics;
        private bool _analyticsInstalled;
        private string _profileID;
        private bool _profileExists;
        private bool _useAppButtonMappingDialog;
        private bool _useAppAdvancedSettingsDialog;
        private NumericDecimalSeparator _numericDecimalSeparator;
        private List<DeviceHelper.DeviceConnexion> _connexions;
        /// <summary>
        /// Starts at "Default", the same value the AxisBank setter substitutes for null or empty
        /// input.
        /// </summary>
        private string _axisBank = "Default";
        private string _buttonBankName = string.Empty;
        /// <summary>
        /// Initialised from the persisted setting, so the constructor can derive Device before any
        /// device list has been read.
        /// </summary>
        private string _product = Settings.Default.CurrentProductId;
        /// <summary>
        /// Starts true and stays true until an application config is loaded and its Access settings
        /// allow editing.
        /// </summary>
        private bool _readOnly = true;
        private bool _alternateButtonBank = true;
        private List<Association> _associations = [];
        private bool _deviceConnected = true;
        private ConfigurationType _buttonConfigType = ConfigurationType.Application;
        private ConfigurationType _settingsConfigType = ConfigurationType.Application;
        private bool _isDefaultButtonCfg = true;
        private bool _isDefaultSettingsCfg = true;
        private double _overallScale = 1.0;
        /// <summary>
        /// Maps bank ID to display name. The ButtonBanks and AxisBanks setters replace these
        /// dictionaries rather than editing them; AddButtonBank is the one place that mutates one
        /// in place.
        /// </summary>
        private Dictionary<string, string> buttonBankList = [];
        private Dictionary<string, string> axisBankList = [];
        private List<string> deviceList = [];
        private List<string> appcfgList = [];
        /// <summary>
        /// Per-user local application data folder for extension config files, computed once per
        /// instance.
        /// </summary>
        public string AppSettingsExtDir { get; } = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"dravaNo\obviRoWare\Cfg\Ext\");

        public Mouse Mouse { get; private set; } = new Mouse();

        public OnScreenDisplay OnScreenDisplay { get; private set; } = new OnScreenDisplay();

        /// <summary>
        /// Blank 16 by 16 bitmap that ApplicationIcon returns while no application image is set. It
        /// is disposed in Dispose.
        /// </summary>
        private readonly Image defaultIcon = new Bitmap(16, 16);
        /// <summary>
        /// Edit-mode cache from config ID to the SyncID last seen in the service state. CacheSyncID
        /// fills it and ReadSyncID reads it.
        /// </summary>
        private readonly Dictionary<string, string> syncIdList = [];
        /// <summary>
        /// Guards adding and removing handlers in the custom event accessors below.
        /// </summary>
        private readonly object objectLock = new();
        /// <summary>
        /// Backing delegate for the ProfileIDChanged accessor, raised at the end of
        /// OnProfileIDChanged.
        /// </summary>
        private event EventHandler<ProfileIDChangedEventArgs> ProfileIDChangedEvent;
        private bool pairingUpdate;
        private bool firmwareUpdate;
        private bool disposedValue;

        /// <summary>
        /// Order matters here. Device is derived from the saved Product before any XML is read.
        /// Document and child-object handlers are attached before the profiles are created.
        /// ServiceState_Changed is called once at the end so the first service-state read does not
        /// wait for a file change. LoadAssociations is started without awaiting, so Associations
        /// fills in later when that task completes.
        /// </summary>
        public ViewModel()
        {
            LoadAssociations();
            Device = DeviceHelper.ConvertPIDToDeviceID(Product);

            // Locate the Calbelia LCD Manager control panel, if installed.
            string keyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\Calbelia\LCD Software\LCD Manager\CurrentVersion";
            // Registry.GetValue returns null when the key or value is missing, in which case
            // lcdManagerPath stays null.
            object value = Registry.GetValue(keyName, "InstallPath", null);
            if (value != null)
            {
                lcdManagerPath = Path.Combine(value.ToString(), "LgLcdCpl.cpl");
                // A registry entry that points at a missing file is treated as not installed.
                if (!File.Exists(lcdManagerPath))
                {
                    lcdManagerPath = null;
                }
            }

            XMLDocs.UserGlobalChanged += XMLDocs_UserGlobalChanged;
            XMLDocs.UserAppcfgChanged += XMLDocs_UserAppCfgChanged;
            XMLDocs.UserCommonCfgChanged += XMLDocs_UserCommonCfgChanged;
            OnScreenDisplay.PropertyChanged += OnScreenDisplay_PropertyChanged;
            Mouse.PropertyChanged += Mouse_PropertyChanged;

            System.Windows.Size desiredSize = new(16.0, 16.0);
            // Edit mode builds an AppProfile seeded with the current bank, profile and product,
            // takes its appcfg list and listens to its property changes. The device list is read
            // once here because ServiceState_Changed does not refresh it in edit mode.
            if (CmdLineArgs.Edit)
            {
                var profile = new AppProfile()
                {
                    DesiredIconSize = desiredSize,
                    DesiredImageSize = desiredSize,
                    ButtonBankID = ButtonBank,
                    ProfileID = ProfileID,
                    ProductID = Product
                };
                App.Profile = profile;
                Appcfgs = profile.ProfileManager.Appcfgs;
                profile.PropertyChanged += AppProfile_PropertyChanged;

                Devices = DeviceHelper.GetDevicePIDList();
            }
            else
            {
                // Outside edit mode the profile follows the focused application. Its icon is
                // fetched at 16 by 16 now, and ProfileChanged updates it later once
                // EnableRaisingEvents is set.
                App.Profile = new FocusAppProfile { DesiredIconSize = desiredSize, DesiredImageSize = desiredSize, ProductID = Product };
                ApplicationIcon = App.Profile.Data?.GetAppImage(new SizeF((float)desiredSize.Width, (float)desiredSize.Width));
                App.Profile.ProfileChanged += AppProfile_ProfileChanged;
                App.Profile.EnableRaisingEvents = true;
            }
            ServiceState.File.Changed += ServiceState_Changed;
            // Called directly to load the initial device list, profile and device state from the
            // current service-state file.
            ServiceState_Changed(ServiceState.File, EventArgs.Empty);
        }

        private void AppProfile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The work runs on the dispatcher thread. The lambda is async so the ProfileID branch
            // can await the icon load.
            Dispatcher.InvokeIfRequired(async () =>
            {
                if (sender is AppProfile profile)
                {
                    switch (e.PropertyName)
                    {
                        case "ButtonBanks":
                            var newButtonBanks = profile.ButtonBanks;
                            if (CmdLineArgs.Edit)
                            {
                                // New banks are added first, and existing banks are added only
                                // when their key is new, so a key present in both keeps the
                                // profile's name. Example: existing {A:x, B:y} and new {B:z, C:w}
                                // give {B:z, C:w, A:x}. The capacity is the sum of both counts,
                                // which covers the case with no shared keys.
                                var mergedButtonBanks = new Dictionary<string, string>(ButtonBanks.Count + newButtonBanks.Count);
                                foreach (var item in newButtonBanks)
                                {
                                    mergedButtonBanks.Add(item.Key, item.Value);
                                }
                                foreach (var item in ButtonBanks)
                                {
                                    if (!mergedButtonBanks.ContainsKey(item.Key))
                                    {
                                        mergedButtonBanks.Add(item.Key, item.Value);
                                    }
                                }
                                // Assigning through the setter raises the list events only if the
                                // set of keys actually differs.
                                ButtonBanks = mergedButtonBanks;
                            }
                            else
                            {
                                ButtonBanks = newButtonBanks;
                            }
                            break;
                        case "ButtonBankID":
                            // In edit mode the bank ID flows from this view model to the profile
                            // through OnButtonBankChanged, so it is not read back here.
                            if (!CmdLineArgs.Edit)
                            {
                                ButtonBank = profile.ButtonBankID;
                            }
                            break;
                        case "ProfileID":
                            if (CmdLineArgs.Edit)
                            {
                                ApplicationName = profile.ProfileID;
                                ProfileData data = profile.Data;
                                Task<Image> appImageTask = (data != null) ? data.GetAppImageAsync(new SizeF(16.0f, 16.0f)) : null;
                                // Without profile data the await falls back to a completed task
                                // holding null, which makes ApplicationIcon return the blank
                                // default icon.
                                ApplicationIcon = await (appImageTask ?? Task.FromResult<Image>(null));
                            }
                            break;
                    }
                }
            });
        }

        private void ServiceState_Changed(object sender, EventArgs e)
        {
            Dispatcher.InvokeIfRequired(() =>
            {
                // SuspendRaisingPropertyChangedEvents stays set for the whole refresh. It is
                // cleared in finally so an exception cannot leave it set.
                SuspendRaisingPropertyChangedEvents = true;
                try
                {
                    // Outside edit mode the device list and the focused profile come from the
                    // service state. In edit mode only the SyncID cache is refreshed, because the
                    // user chooses the profile.
                    if (!CmdLineArgs.Edit)
                    {
                        Devices = DeviceHelper.GetDevicePIDList();
                        SynchronizeProfileFocusToServiceState();
                    }
                    else
                    {
                        CacheSyncID();
                    }
                    // Runs after the device list update, so ReadDeviceState sees any Product and
                    // Device switch that update caused.
                    ReadDeviceState();
                }
                finally
                {
                    SuspendRaisingPropertyChangedEvents = false;
                }
            });
        }

        private void AppProfile_ProfileChanged(object sender, ProfileChangedEventArgs e)
        {
            // Off the UI thread, Dispatcher.Invoke at Send priority blocks the caller until the
            // icon is set on the UI thread. On the UI thread the icon is set directly.
            if (Dispatcher.Thread != Thread.CurrentThread)
            {
                Dispatcher.Invoke(DispatcherPriority.Send, new Action(() => { ApplicationIcon = e.Data?.GetAppImage(new SizeF(16.0f, 16.0f)); }));
            }
            else
            {
                ApplicationIcon = e.Data?.GetAppImage(new SizeF(16.0f, 16.0f));
            }
        }

        /// <summary>
        /// Picks ProfileID and ApplicationName from the service-state XML. When no device has a
        /// config ID, it shows the no-device text and clears the icon and the profile; the
        /// ProfileID setter stores null as an empty string.
        /// </summary>
        private void SynchronizeProfileFocusToServiceState()
        {
            // IMPORTANT: We should NOT clear the ProfileID property when a device
            // goes to sleep. This would result in the Profile data being set to null
            // hence the various settings no longer displaying the correct data.
            // Clearing the ProfileID should ONLY occur when the application loses the focus.

            XmlNode deviceNode = ServiceState.XmlDoc.SelectSingleNode("/DriverState/DeviceTypeList/Device[CfgProperties/ID]");
            if (deviceNode == null)
            {
                ApplicationName = EmbeddedResources.GetString("No3DMouse");
                ApplicationIcon = null;
                ProfileID = null;
                return;
            }

            // Try to get the node for the active device
            deviceNode = ServiceState.XmlDoc.SelectSingleNode($"/DriverState/DeviceTypeList/Device[ID='{Device}'][CfgProperties/ID]") ?? deviceNode;

            // Both queries that can produce deviceNode require a CfgProperties/ID child, so this
            // lookup finds a node. ApplicationName is set before ProfileID, so the name is already
            // in place when profile-change handlers run.
            string profileID = deviceNode.SelectSingleNode("CfgProperties/ID").InnerText;
            ApplicationName = deviceNode.SelectSingleNode("AppInfo/ApplicationName")?.InnerText ?? string.Empty;
            ProfileID = profileID;
        }

        /// <summary>
        /// Loads the appcfg for the given ID through XMLDocs, recomputes the config types, derives
        /// ReadOnly and refreshes both bank lists. OnProfileIDChanged and AddApplication call it.
        /// </summary>
        private void LoadApplicationConfig(string appCfgID)
        {
            XMLDocs.LoadAppcfg(appCfgID, Device);
            ApplyConfigType();

            bool readonlyState = false; // assume not read-only until we can tell otherwise
            XmlNode readonlyNode = XMLDocs.DefaultAppcfg.DocumentElement.SelectSingleNode("/*/CfgProperties/Access/ReadOnly");
            // The profile is read-only only when Access/ReadOnly is "true" and AllowInheritance is
            // absent or not "true". Both checks are case-insensitive through ToLower. Example:
            // ReadOnly=True with AllowInheritance=true gives ReadOnly false.
            if (readonlyNode?.InnerText.ToLower() == "true")
            {
                XmlNode allowNode = XMLDocs.DefaultAppcfg.DocumentElement.SelectSingleNode("/*/CfgProperties/Access/AllowInheritance");
                if (allowNode == null || allowNode.InnerText.ToLower() != "true")
                {
                    readonlyState = true;
                }
            }
            ReadOnly = readonlyState;

            // Banks are refreshed after the config load so both lists match the newly loaded
            // profile.
            AxisBanks = GetAxisBanks();
            ButtonBanks = GetButtonBanks();
        }

        private Dictionary<string, string> GetAxisBanks()
        {
            // In edit mode the profile's button-bank dictionary is returned as the axis list. The
            // result is null when App.Profile is not an AppProfile.
            if (CmdLineArgs.Edit)
            {
                return (App.Profile as AppProfile)?.ButtonBanks;
            }
            else
            {
                Dictionary<string, string> axisBanks = [];
                // Outside edit mode, collects each listed device's CurrentAxisBank from the
                // service state as a key with an empty value. A bank shared by several devices
                // appears once.
                foreach (string pid in deviceList)
                {
                    string deviceId = DeviceHelper.ConvertPIDToDeviceID(pid);
                    XmlNode axisBankNode = ServiceState.XmlDoc.DocumentElement
                        ?.SelectSingleNode($"//DeviceTypeList/Device[ID='{deviceId}']/AppInfo/CurrentAxisBank");
                    if ((axisBankNode != null) && !axisBanks.ContainsKey(axisBankNode.InnerText))
                    {
                        axisBanks.Add(axisBankNode.InnerText, string.Empty);
                    }
                }

                return axisBanks;
            }
        }

        /// <summary>
        /// Outside edit mode, builds the set of current button banks with one lookup per device
        /// PID, plus fallbacks for PIDs without their own entry.
        /// </summary>
        private Dictionary<string, string> GetButtonBanks()
        {
            if (CmdLineArgs.Edit)
            {
                return (App.Profile as AppProfile)?.ButtonBanks;
            }
            else
            {
                Dictionary<string, string> buttonBanks = [];
                foreach (string pid in deviceList)
                {
                    string deviceId = DeviceHelper.ConvertPIDToDeviceID(pid);
                    XmlNode bankNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode($"//DeviceTypeList/Device[ID='{deviceId}']/AppInfo/CurrentButtonBank");
                    // When a PID has no direct entry, the device PID mapped from the receiver PID
                    // is tried next. For PID "0" with still no match, the first CurrentButtonBank
                    // of any device is used.
                    if (bankNode == null)
                    {
                        string deviceId1 = DeviceHelper.ConvertPIDToDeviceID(DeviceHelper.ConvertReceiverToDevicePID(pid));
                        // The second query is skipped when the receiver mapping yields the same
                        // device ID, since that lookup already failed.
                        if (deviceId1 != deviceId)
                        {
                            bankNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode($"//DeviceTypeList/Device[ID='{deviceId1}']/AppInfo/CurrentButtonBank");
                        }
                        if ((bankNode == null) && (pid == "0"))
                        {
                            bankNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//DeviceTypeList/Device/AppInfo/CurrentButtonBank");
                        }
                    }
                    if ((bankNode != null) && !buttonBanks.ContainsKey(bankNode.InnerText))
                    {
                        buttonBanks.Add(bankNode.InnerText, string.Empty);
                    }
                }
                return buttonBanks;
            }
        }

        /// <summary>
        /// Sets SyncID from the edit-mode cache keyed by ProfileID, or, outside edit mode, from the
        /// active device's service-state entry.
        /// </summary>
        private void ReadSyncID()
        {
            if (CmdLineArgs.Edit)
            {
                string syncId = null;
                if (ProfileID != null)
                {
                    // TryGetValue leaves syncId null for a profile that has not been cached, which
                    // clears SyncID.
                    syncIdList.TryGetValue(ProfileID, out syncId);
                }
                SyncID = syncId;
            }
            else
            {
                XmlNode node = ServiceState.XmlDoc.SelectSingleNode($"/DriverState/DeviceTypeList/Device[ID='{Device}']/AppInfo/SyncID");
                // When the active device has no SyncID node, falls back to the device ID derived
                // from the receiver's device PID.
                if (node == null)
                {
                    string devicePID = DeviceHelper.ConvertReceiverToDevicePID(Product);
                    string deviceId = DeviceHelper.ConvertPIDToDeviceID(devicePID);
                    node = ServiceState.XmlDoc.SelectSingleNode($"/DriverState/DeviceTypeList/Device[ID='{deviceId}']/AppInfo/SyncID");
                }
                SyncID = node?.InnerText;
            }
        }

        /// <summary>
        /// Reads the active device's current button and axis banks from the service state. Edit
        /// mode skips this because there the banks follow the profile.
        /// </summary>
        private void ReadCurrentDeviceBank()
        {
            if (CmdLineArgs.Edit)
            {
                return;
            }

            // Fall back to the first device when the active one is not listed.
            XmlNode deviceNode = ServiceState.XmlDoc.SelectSingleNode($"/DriverState/DeviceTypeList/Device[ID='{Device}']")
                ?? ServiceState.XmlDoc.SelectSingleNode("/DriverState/DeviceTypeList/Device");
            // A missing node gives null. The setters turn that into an empty ButtonBank and a
            // "Default" AxisBank.
            ButtonBank = deviceNode?.SelectSingleNode("AppInfo/CurrentButtonBank")?.InnerText;
            AxisBank = deviceNode?.SelectSingleNode("AppInfo/CurrentAxisBank")?.InnerText;
        }

        /// <summary>
        /// Refreshes every property backed by the service state for the current Device. It runs
        /// after each service-state change and each device change.
        /// </summary>
        private void ReadDeviceState()
        {
            ReadSyncID();
            ReadCurrentDeviceBank();
            ReadBatteryStatus();
            ReadConnectionStates();
            ReadFirmwareUpdate();
            ReadPairingUpdate();
        }

        private void ReadFirmwareUpdate()
        {
            // FirmwareUpdate is true whenever the active device's entry has a
            // FirmwareUpgradeAvailable element, whatever that element's text.
            XmlNode node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode($"//DeviceTypeList/Device[ID='{Device}']/FirmwareUpgradeAvailable");
            if (node != null)
                FirmwareUpdate = true;
            else
                FirmwareUpdate = false;
        }

        private void ReadPairingUpdate()
        {
            // PairingUpdate is true whenever a NeedsForcePair element exists for the active
            // device, regardless of its text.
            XmlNode node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode($"//DeviceTypeList/Device[ID='{Device}']/NeedsForcePair");
            if (node != null)
                PairingUpdate = true;
            else
                PairingUpdate = false;
        }

        /// <summary>
        /// Edit mode only. Records the SyncID of the first device that carries a config ID, keyed
        /// by that ID, so a later profile switch can restore it without rereading the service
        /// state.
        /// </summary>
        private void CacheSyncID()
        {
            XmlNode cfgIdNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//DeviceTypeList/Device/CfgProperties/ID");
            // No config ID means no focused profile, so the cache is left unchanged.
            if (cfgIdNode == null)
            {
                return;
            }

            XmlNode syncIdNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//DeviceTypeList/Device/AppInfo/SyncID");
            string cfgId = cfgIdNode.InnerText;
            string syncId = syncIdNode?.InnerText;
            // The indexer overwrites an older entry for the same config ID. A missing SyncID node
            // stores null.
            syncIdList[cfgId] = syncId;

            // If the given config ID is for the current profile, update the UI as well.
            if (ProfileID == cfgId)
            {
                SyncID = syncId;
            }
        }

        /// <summary>
        /// Null or empty values become "Default", so the property is never empty. PropertyChanged
        /// fires only on a real change.
        /// </summary>
        [Bindable(true)]
        public string AxisBank
        {
            get
            {
                return _axisBank;
            }
            private set
            {
                string newAxisBank = value;
                if (string.IsNullOrEmpty(newAxisBank))
                    newAxisBank = "Default";

                if (_axisBank != newAxisBank)
                {
                    _axisBank = newAxisBank;
                    OnPropertyChanged("AxisBank");
                }
            }
        }
        private event EventHandler AxisBankListChangedEvent;
        /// <summary>
        /// Adding a handler also invokes it at once, outside the lock, with the current axis bank
        /// list as sender, so a late subscriber starts in sync. Removal takes the same lock.
        /// </summary>
        public event EventHandler AxisBankListChanged
        {
            add
            {
                lock (objectLock)
                {
                    AxisBankListChangedEvent += value;
                }
                value?.Invoke(axisBankList, EventArgs.Empty);
            }
            remove
            {
                lock (objectLock)
                {
                    AxisBankListChangedEvent -= value;
                }
            }
        }

        /// <summary>
        /// Only the key set counts as a change: the lists differ when their counts differ or when a
        /// current key is missing from the new list. Example: replacing {A:"", B:""} with {A:"x",
        /// B:"y"} is not a change, so the old dictionary is kept and no event fires.
        /// </summary>
        [Bindable(true)]
        public Dictionary<string, string> AxisBanks
        {
            get
            {
                return axisBankList;
            }
            private set
            {
                // A null current list and a null new value both count as zero entries, so going
                // from null to empty is not a change.
                int count = axisBankList != null ? axisBankList.Count : 0;
                bool changed = count != (value?.Count ?? 0);
                
                if (!changed && count > 0)
                {
                    // The counts are the same so check the key lists.
                    foreach (string key in axisBankList.Keys)
                    {
                        if (!value.ContainsKey(key))
                        {
                            changed = true;
                            break;
                        }
                    }
                }

                if (changed)
                {
                    axisBankList = value;
                    OnAxisBankListChanged();
                    OnPropertyChanged("AxisBanks");
                }
            }
        }

        public event EventHandler<ButtonBankChangedEventArgs> ButtonBankChanged;

        /// <summary>
        /// A change is written to the user appcfg through WriteAlternateButtonBank before
        /// notifying. ReadAlternateButtonBank also goes through this setter, so a read value that
        /// differs from the current one triggers a write too.
        /// </summary>
        public bool AlternateButtonBank
        {
            get { return _alternateButtonBank; }
            set
            {
                if (_alternateButtonBank != value)
                {
                    _alternateButtonBank = value;
                    WriteAlternateButtonBank();
                    OnPropertyChanged("AlternateButtonBank");
                }
            }
        }

        public event EventHandler SyncIDChanged;

        /// <summary>
        /// Every real change is persisted through WriteAnalytics before PropertyChanged, including
        /// a change made by ReadAnalytics.
        /// </summary>
        public bool Analytics
        {
            get
            {
                return _analytics;
            }
            set
            {
                if (_analytics != value)
                {
                    _analytics = value;
                    WriteAnalytics();
                    OnPropertyChanged("Analytics");
                }
            }
        }
        /// <summary>
        /// Set by ReadAnalytics according to whether the analytics registry value exists.
        /// </summary>
        public bool AnalyticsInstalled
        {
            get
            {
                return _analyticsInstalled;
            }
            set
            {
                if (_analyticsInstalled != value)
                {
                    _analyticsInstalled = value;
                    OnPropertyChanged("AnalyticsInstalled");
                }
            }
        }

        private event EventHandler AppcfgListChangedEvent;
        /// <summary>
        /// Same pattern as AxisBankListChanged: each new subscriber is called immediately with the
        /// current appcfg list as sender.
        /// </summary>
        public event EventHandler AppcfgListChanged
        {
            add
            {
                lock (objectLock)
                {
                    AppcfgListChangedEvent += value;
                }
                value?.Invoke(appcfgList, EventArgs.Empty);
            }
            remove
            {
                lock (objectLock)
                {
                    AppcfgListChangedEvent -= value;
                }
            }
        }

        /// <summary>
        /// Unlike the bank setters, this comparison is order-sensitive. The new list is stored even
        /// when it is equal, so the field always refers to the latest list. Example: [a,b] to [b,a]
        /// is a change, while a new [a,b] replacing [a,b] is stored silently.
        /// </summary>
        public List<string> Appcfgs
        {
            get
            {
                return appcfgList;
            }
            private set
            {
                int count = appcfgList?.Count ?? 0;
                bool changed = count != (value?.Count ?? 0);
                if (!changed && count > 0)
                {
                    // The list counts are the same so check the individual elements.
                    for (int i = 0; i < value.Count; ++i)
                    {
                        if (appcfgList[i] != value[i])
                        {
                            changed = true;
                            break;
                        }
                    }
                }
                appcfgList = value;
                if (changed)
                {
                    OnAppcfgListChanged();
                    OnPropertyChanged("Appcfgs");
                }
            }
        }

        /// <summary>
        /// The getter falls back to a localised not-supported string when no name is set, so
        /// bindings never see null.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return _applicationName ?? EmbeddedResources.GetString("AppNotSupported");
            }
            private set
            {
                if (_applicationName != value)
                {
                    _applicationName = value;
                    OnPropertyChanged("ApplicationName");
                }
            }
        }
        /// <summary>
        /// Returns the blank defaultIcon when no icon is set. The setter compares references, so a
        /// newly created image always counts as a change.
        /// </summary>
        public Image ApplicationIcon
        {
            get
            {
                return _applicationIcon ?? defaultIcon;
            }
            private set
            {
                if (_applicationIcon != value)
                {
                    _applicationIcon = value;
                    OnPropertyChanged("ApplicationIcon");
                }
            }
        }

        /// <summary>
        /// Uses BatteryStatus's operator !=, so Unknown replacing Unknown raises nothing while a
        /// Life change on a Known status does.
        /// </summary>
        public BatteryStatus Battery
        {
            get
            {
                return _batteryStatus;
            }
            private set
            {
                if (_batteryStatus != value)
                {
                    _batteryStatus = value;
                    OnPropertyChanged("Battery");
                }
            }
        }

        /// <summary>
        /// Starts as None, the same state used for a device without a battery.
        /// </summary>
        private BatteryStatus _batteryStatus = new(BatteryStatus.State.None);

        /// <summary>
        /// Non-wireless devices get None. Wireless devices get Known when a Battery node exists and
        /// Unknown when it is missing.
        /// </summary>
        private void ReadBatteryStatus()
        {
            if (!DeviceHelper.IsWirelessDevice(Device))
            {
                Battery = new BatteryStatus { Status = BatteryStatus.State.None };
                return;
            }

            XmlNode node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode($"//DeviceTypeList/Device[ID='{Device}']/Battery");
            if (node != null)
            {
                XmlNode valueNode = node.SelectSingleNode("Life");
                XmlNode chargingNode = node.SelectSingleNode("Charging");

                // Charging is true only for the text "true" in any letter case. A missing node
                // means false.
                bool charging = (chargingNode?.InnerText.ToLower() ?? "false") == "true";
                // A missing Life node gives 0, and non-numeric text makes Convert.ToInt32 throw.
                // Example: "75" yields Known with Life 75.
                int life = Convert.ToInt32(valueNode?.InnerText ?? "0");
                Battery = new BatteryStatus(life, charging);
            }
            else
            {
                Battery = new BatteryStatus { Status = BatteryStatus.State.Unknown };
            }
        }

        /// <summary>
        /// Adding a handler calls it at once with the current ProfileID, so a subscriber receives
        /// the profile in effect when it attaches.
        /// </summary>
        public event EventHandler<ProfileIDChangedEventArgs> ProfileIDChanged
        {
            add
            {
                lock (objectLock)
                {
                    ProfileIDChangedEvent += value;
                }
                value?.Invoke(this, new ProfileIDChangedEventArgs(ProfileID));
            }
            remove
            {
                lock (objectLock)
                {
                    ProfileIDChangedEvent -= value;
                }
            }
        }

        /// <summary>
        /// Null or empty input shows the bank ID instead of a name. The equality check uses the raw
        /// input, so setting empty again reassigns from ButtonBank and raises PropertyChanged
        /// again.
        /// </summary>
        public string ButtonBankName
        {
            get
            {
                return _buttonBankName;
            }
            private set
            {
                if (_buttonBankName != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        _buttonBankName = ButtonBank;
                    }
                    else
                    {
                        _buttonBankName = value;
                    }
                    OnPropertyChanged("ButtonBankName");
                }
            }
        }

        private event EventHandler ButtonBankListChangedEvent;
        /// <summary>
        /// Each new subscriber is called immediately with the current button bank dictionary as
        /// sender.
        /// </summary>
        public event EventHandler ButtonBankListChanged
        {
            add
            {
                lock (objectLock)
                {
                    ButtonBankListChangedEvent += value;
                }
                value?.Invoke(buttonBankList, EventArgs.Empty);
            }
            remove
            {
                lock (objectLock)
                {
                    ButtonBankListChangedEvent -= value;
                }
            }
        }

        /// <summary>
        /// Uses the same key-set comparison as AxisBanks. A change raises ButtonBankListChanged
        /// before PropertyChanged, and in edit mode OnButtonBankListChanged may then reassign
        /// ButtonBank.
        /// </summary>
        [Bindable(true)]
        public Dictionary<string, string> ButtonBanks
        {
            get
            {
                return buttonBankList;
            }
            private set
            {
                int count = buttonBankList != null ? buttonBankList.Count : 0;
                bool changed = count != (value?.Count ?? 0);

                if (!changed && count > 0)
                {
                    // The counts are the same so check the key lists.
                    foreach (string key in buttonBankList.Keys)
                    {
                        if (!value.ContainsKey(key))
                        {
                            changed = true;
                            break;
                        }
                    }
                }

                if (changed)
                {
                    buttonBankList = value;
                    OnButtonBankListChanged(EventArgs.Empty);
                    OnPropertyChanged("ButtonBanks");
                }
            }
        }

        /// <summary>
        /// Null or empty becomes an empty string. The display name comes from ButtonBanks and is
        /// empty when the ID is not listed.
        /// </summary>
        public string ButtonBank
        {
            get
            {
                return _buttonBank;
            }
            set
            {
                if (_buttonBank != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        _buttonBank = string.Empty;
                    }
                    else
                    {
                        _buttonBank = value;
                    }

                    // Runs after _buttonBank is stored, so the lookup uses the normalised ID.
                    // ButtonBanks must be non-null at this point.
                    if (!ButtonBanks.TryGetValue(_buttonBank, out string bankName))
                    {
                        bankName = string.Empty;
                    }

                    // Both notifications run with SuspendRaisingPropertyChangedEvents set.
                    // OnButtonBankChanged recomputes config type, name and settings before its
                    // event fires, and the flag is cleared in finally.
                    try
                    {
                        SuspendRaisingPropertyChangedEvents = true;
                        OnPropertyChanged("ButtonBank");
                        OnButtonBankChanged(new ButtonBankChangedEventArgs(_buttonBank, bankName));
                    }
                    finally
                    {
                        SuspendRaisingPropertyChangedEvents = false;
                    }
                }
            }
        }

        /// <summary>
        /// Every change goes through WriteDecimalSeparatorProperty, including one made by
        /// ReadSettings. That method writes nothing when the value already matches the effective
        /// configured one.
        /// </summary>
        public NumericDecimalSeparator DecimalSeparator
        {
            get { return _numericDecimalSeparator; }
            set
            {
                if (_numericDecimalSeparator != value)
                {
                    _numericDecimalSeparator = value;
                    WriteDecimalSeparatorProperty();
                    OnPropertyChanged("DecimalSeparator");
                }
            }
        }

        /// <summary>
        /// Device ID derived from Product by the Product setter and by the constructor. It raises
        /// no PropertyChanged of its own.
        /// </summary>
        public string Device
        {
            get
            {
                return _deviceID;
            }
            private set
            {
                if (_deviceID != value)
                {
                    _deviceID = value;
                }
            }
        }

        private event EventHandler DeviceListChangedEvent;
        /// <summary>
        /// Raised from OnDeviceChanged after the profile's product and the config types are
        /// updated, and before device state is reread.
        /// </summary>
        public event EventHandler<DeviceChangedEventArgs> DeviceChanged;
        /// <summary>
        /// Each new subscriber receives the current PID list immediately as sender.
        /// </summary>
        public event EventHandler DeviceListChanged
        {
            add
            {
                lock (objectLock)
                {
                    DeviceListChangedEvent += value;
                }
                value?.Invoke(deviceList, EventArgs.Empty);
            }
            remove
            {
                lock (objectLock)
                {
                    DeviceListChangedEvent -= value;
                }
            }
        }

        /// <summary>
        /// Rejects a PID that is not in a non-empty device list and leaves the selection unchanged;
        /// with an empty list any value is accepted. Null or empty is stored as an empty string.
        /// Device is then rederived, and OnDeviceChanged refreshes device state before the setting
        /// is persisted.
        /// </summary>
        public string Product
        {
            get
            {
                return _product;
            }
            set
            {
                if (_product != value)
                {
                    if (deviceList.Any() && !deviceList.Contains(value))
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(value))
                    {
                        _product = string.Empty;
                    }
                    else
                    {
                        _product = value;
                    }
                    Device = DeviceHelper.ConvertPIDToDeviceID(_product);
                    try
                    {
                        SuspendRaisingPropertyChangedEvents = true;
                        // Notifications run with SuspendRaisingPropertyChangedEvents set. The flag
                        // is cleared in finally even if a DeviceChanged handler throws.
                        OnPropertyChanged("Product");
                        OnDeviceChanged(new DeviceChangedEventArgs(_product));
                    }
                    finally
                    {
                        SuspendRaisingPropertyChangedEvents = false;
                    }
                    
                    // Remember the last viewed product ID.
                    Settings.Default.CurrentProductId = value;
                }
            }
        }

        /// <summary>
        /// Set from the service state by ReadFirmwareUpdate. The setter has no write-back.
        /// </summary>
        public bool FirmwareUpdate
        {
            get { return firmwareUpdate; }
            set
            {
                if (firmwareUpdate != value)
                {
                    firmwareUpdate = value;
                    OnPropertyChanged("FirmwareUpdate");
                }
            }
        }

        public bool PairingUpdate
        {
            get { return pairingUpdate; }
            set
            {
                if (pairingUpdate != value)
                {
                    pairingUpdate = value;
                    OnPropertyChanged("PairingUpdate");
                }
            }
        }

        /// <summary>
        /// Null or empty is stored as an empty string. OnProfileIDChanged runs before
        /// PropertyChanged, so the appcfg is loaded and settings are reread by the time bindings
        /// refresh.
        /// </summary>
        public string ProfileID
        {
            get
            {
                return _profileID;
            }
            set
            {
                if (_profileID != value)
                {
                    // IMPORTANT: Changing the ProfileID can cause a change to the SyncID. So set it to an unspecified value
                    // so that the OnPropertyChanged("SyncID") event will ensure it gets the correct value.
                    SyncID = null;

                    // Kept so that an edit-mode failure while loading the new profile can restore
                    // the previous ID.
                    string oldProfileId = _profileID;
                    if (string.IsNullOrEmpty(value))
                    {
                        _profileID = string.Empty;
                    }
                    else
                    {
                        _profileID = value;
                    }
                    try
                    {
                        SuspendRaisingPropertyChangedEvents = true;
                        try
                        {
                            OnProfileIDChanged(new ProfileIDChangedEventArgs(_profileID));
                            OnPropertyChanged("ProfileID");

                            // In edit mode, SyncID was cleared above and is now restored from the
                            // cache for the new profile.
                            if (CmdLineArgs.Edit)
                            {
                                ReadSyncID();
                            }

                        }
                        catch
                        {
                            // If the app-config does not reference the currently connected device (or assigned device in preflight mode), then
                            // restore its previous value.
                            if (!CmdLineArgs.Edit)
                                throw;
                            // Only edit mode swallows the exception. It reinstates the old ID and
                            // reruns OnProfileIDChanged to reload that config, without raising a
                            // ProfileID PropertyChanged.
                            _profileID = oldProfileId;
                            OnProfileIDChanged(new ProfileIDChangedEventArgs(_profileID));
                        }
                    }
                    finally
                    {
                        SuspendRaisingPropertyChangedEvents = false;
                    }
                }
            }
        }

        /// <summary>
        /// Any value that parses to zero is treated as no SyncID. Example: "0" and "000" become
        /// null and "42" stays. Text that long.Parse cannot read throws.
        /// </summary>
        public string SyncID {
            get {
                return _syncID;
            }
            private set {
                string newSyncId = value;
                if (newSyncId != null && long.Parse(newSyncId) == 0)
                    newSyncId = null;

                // SyncIDChanged is raised before PropertyChanged.
                if (_syncID != newSyncId)
                {
                    _syncID = newSyncId;
                    OnSyncIDChanged(EventArgs.Empty);
                    OnPropertyChanged("SyncID");
                }
            }
        }

        /// <summary>
        /// Driven by OnDeviceListChanged. Losing the device also replaces ApplicationName with the
        /// localised no-device text.
        /// </summary>
        public bool DeviceConnected
        {
            get { return _deviceConnected; }
            private set
            {
                if (value == _deviceConnected)
                    return;

                _deviceConnected = value;
                OnPropertyChanged("DeviceConnected");

                if (!value)
                {
                    ApplicationName = EmbeddedResources.GetString("No3DMouse");
                }
            }
        }

        /// <summary>
        /// A null value throws at value.Count. When the counts match and the new list is empty,
        /// only Product is cleared. Otherwise an order-sensitive element comparison decides whether
        /// the lists are swapped.
        /// </summary>
        public List<string> Devices
        {
            get
            {
                return deviceList;
            }
            private set
            {
                int count = deviceList != null ? deviceList.Count : 0;
                bool changed = count != value.Count;
                if (!changed)
                {
                    if (value.Count == 0)
                    {
                        // There's nothing in the list so just set the device to unspecified.
                        Product = string.Empty;
                        return;
                    }

                    // The list counts are the same so check the individual elements.
                    for (int i = 0; i < value.Count; ++i)
                    {
                        if (deviceList[i] != value[i])
                        {
                            changed = true;
                            break;
                        }
                    }
                }
                if (changed)
                {
                    string oldProduct;
                    // The product to keep is the current one or, when none is set, the PID of the
                    // last used device.
                    if (!string.IsNullOrEmpty(Product))
                    {
                        oldProduct = Product;
                    }
                    else
                    {
                        oldProduct = DeviceHelper.ConvertDeviceIDToPID(DeviceHelper.LastUsedDevice);
                    }

                    var newProduct = string.Empty;
                    int productIndex = -1;
                    // Selection precedence: the command-line ProductID when it is in the new list,
                    // then the kept product, then the first entry. Example: kept "B" with new list
                    // [A, B, C] and no command-line ID gives "B"; a command-line ID of "C" gives
                    // "C".
                    if (value.Count != 0)
                    {
                        // Always preserve the currently selected device if it is still connected.
                        productIndex = value.FindIndex(x => { return x == oldProduct; });

                        // If the application has specified a given device explicitly, then use that.
                        if (!string.IsNullOrEmpty(CmdLineArgs.ProductID))
                        {
                            int index = value.FindIndex(x => { return x == CmdLineArgs.ProductID; });
                            if (index != -1)
                            {
                                productIndex = index;
                            }
                        }
                        if (productIndex == -1)
                        {
                            productIndex = 0;
                        }
                        newProduct = value[productIndex];
                    }
                    // The list is swapped before Product is set, so the Product setter's
                    // membership check uses the new list.
                    deviceList = value;

                    // Temporarily set the PID to the old value so that we can generate correct events.
                    oldProduct = _product;
                    // During the list events _product already holds the new PID, so handlers see
                    // the coming selection. It is then restored to the old value, so the Product
                    // setter sees a change and runs OnDeviceChanged.
                    _product = newProduct;
                    OnDeviceListChanged();
                    OnPropertyChanged("Devices");

                    // Restore the new one once more
                    newProduct = _product;
                    _product = oldProduct;
                    Product = newProduct;
                }
            }
        }

        /// <summary>
        /// Set by OnProfileIDChanged: true after an appcfg has been loaded and false for an empty
        /// ID. WriteOverallScale checks it before writing to the user appcfg.
        /// </summary>
        public bool ProfileExists
        {
            get
            {
                return _profileExists;
            }
            set
            {
                if (_profileExists != value)
                {
                    _profileExists = value;
                    OnPropertyChanged("ProfileExists");
                }
            }
        }

        /// <summary>
        /// Set from the loaded appcfg's Access settings, and forced true when the profile ID is
        /// empty.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            private set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    OnPropertyChanged("ReadOnly");
                }
            }
        }

        /// <summary>
        /// The public setter persists the value through WriteOverallScale first, then stores it and
        /// notifies. ReadOverallScale updates the field directly, so a value that was just read is
        /// not written back.
        /// </summary>
        public double OverallScale
        {
            get
            {
                return _overallScale;
            }
            set
            {
                if (_overallScale != value)
                {
                    WriteOverallScale(value);
                    _overallScale = value;
                    OnPropertyChanged("OverallScale");
                }
            }
        }

        /// <summary>
        /// Derived by ReadUseAppDialog from the UI/AdvancedSettings nodes.
        /// </summary>
        public bool UseAppAdvancedSettingsDialog
        {
            get
            {
                return _useAppAdvancedSettingsDialog;
            }
            private set
            {
                if (_useAppAdvancedSettingsDialog != value)
                {
                    _useAppAdvancedSettingsDialog = value;
                    OnPropertyChanged("UseAppAdvancedSettingsDialog");
                }
            }
        }

        /// <summary>
        /// Function ID parsed from SyncFunctionID. It keeps its previous value when the nodes are
        /// missing.
        /// </summary>
        public int AdvancedSettingsDialogFunctionID { get; private set; }

        public bool UseAppButtonMappingDialog
        {
            get
            {
                return _useAppButtonMappingDialog;
            }
            private set
            {
                if (_useAppButtonMappingDialog != value)
                {
                    _useAppButtonMappingDialog = value;
                    OnPropertyChanged("UseAppButtonMappingDialog");
                }
            }
        }

        /// <summary>
        /// Same as AdvancedSettingsDialogFunctionID, but for the ButtonMappingEditor nodes.
        /// </summary>
        public int ButtonMappingDialogFunctionID { get; private set; }

        /// <summary>
        /// True when the user document for ButtonConfigType has no node matching
        /// MakeAppButtonConfigQuery, so the button setup is still the default one.
        /// </summary>
        public bool IsDefaultButtonCfg
        {
            get
            {
                return _isDefaultButtonCfg;
            }
            set
            {
                if (_isDefaultButtonCfg != value)
                {
                    _isDefaultButtonCfg = value;
                    OnPropertyChanged("IsDefaultButtonCfg");
                }
            }
        }

        public ConfigurationType ButtonConfigType
        {
            get
            {
                return _buttonConfigType;
            }
            private set
            {
                if (_buttonConfigType != value)
                {
                    _buttonConfigType = value;
                    OnPropertyChanged("ButtonConfigType");
                }
            }
        }

        /// <summary>
        /// True when the user document selected by SettingsConfigType has no node matching
        /// MakeSettingsConfigQuery.
        /// </summary>
        public bool IsDefaultSettingsCfg
        {
            get
            {
                return _isDefaultSettingsCfg;
            }
            private set
            {
                if (_isDefaultSettingsCfg != value)
                {
                    _isDefaultSettingsCfg = value;
                    OnPropertyChanged("IsDefaultSettingsCfg");
                }
            }
        }

        public ConfigurationType SettingsConfigType
        {
            get
            {
                return _settingsConfigType;
            }
            private set
            {
                if (_settingsConfigType != value)
                {
                    _settingsConfigType = value;
                    OnPropertyChanged("SettingsConfigType");
                }
            }
        }

        /// <summary>
        /// Resolves through GetUserDocument on every read, so it follows ButtonConfigType and the
        /// current XMLDocs documents.
        /// </summary>
        internal XmlUserProfile UserButtonsDoc
        {
            get
            {
                return GetUserDocument(ButtonConfigType);
            }
        }

        internal XmlUserProfile UserSettingsDoc
        {
            get
            {
                return GetUserDocument(SettingsConfigType);
            }
        }

        /// <summary>
        /// Raises PropertyChanged when exactly one list is null, when the counts differ, or when a
        /// new entry is not in the old list. Example: [a,b] to [b,a] raises nothing, and [a,b] to
        /// [a,c] raises once. Two nulls do nothing.
        /// </summary>
        internal List<DeviceHelper.DeviceConnexion> Connexions
        {
            get
            {
                return _connexions;
            }
            private set
            {
                if ((_connexions != null) || (value != null))
                {
                    List<DeviceHelper.DeviceConnexion> oldConnexions = _connexions;
                    _connexions = value;

                    if ((oldConnexions != null) && (value != null) && (oldConnexions.Count == value.Count))
                    {
                        foreach (DeviceHelper.DeviceConnexion connexion in value)
                        {
                            if (!oldConnexions.Contains(connexion))
                            {
                                OnPropertyChanged("Connexions");
                                break;
                            }
                        }
                    }
                    else
                    {
                        OnPropertyChanged("Connexions");
                    }
                }
            }
        }

        /// <summary>
        /// Loads all associations asynchronously and stores their values as a new list. The
        /// constructor does not await this task.
        /// </summary>
        private async Task LoadAssociations()
        {
            var associations = await Association.GetAllAssociationsAsync();
            Associations = [.. associations.Values];
        }

        internal List<Association> Associations
        {
            get
            {
                return _associations;
            }
            // The setter always notifies, with no equality check.
            private set
            {
                _associations = value;
                OnPropertyChanged("Associations");
            }
        }

        internal List<Process> Processes
        {
            get
            {
                // Builds a new list on every read. Processes without a main window handle are
                // excluded.
                return Process.GetProcesses().Where(x => x.MainWindowHandle != IntPtr.Zero).ToList();
            }
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in 'Dispose(bool disposing)' method.
            Dispose(true);
            // Tells the runtime that no finalizer call is needed after explicit disposal.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Maps a configuration type to the matching user document in XMLDocs. Any other enum value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        internal static XmlUserProfile GetUserDocument(ConfigurationType type)
        {
			XmlUserProfile doc = (type) switch
            {
			    ConfigurationType.Global => XMLDocs.UserGlobal,
			    ConfigurationType.Application => XMLDocs.UserAppcfg,
			    ConfigurationType.Common => XMLDocs.UserCommonCfg,
			    _ => throw new ArgumentOutOfRangeException("type"),
			};
            return doc;
        }

        internal static string MakeDecimalSeparatorQuery(string deviceId)
        {
            // This will give us the string to search to get the decimal separator preference.
            // More specifically, it will be /*/Devices/Device[ID='SpecificDeviceId']/Settings/NumPadDotButton if not derived from another device or
            // /*/Devices/Device[ID='SpecificDeviceId']/Settings/NumPadDotButton | /*/Devices/Device[ID='BaseDeviceId']/Settings/NumPadDotButton[not(/*/Devices/Device[ID='SpecificDeviceId']/Settings/NumPadDotButton)]
            // Where SpecificDeviceId is the given device ID with BaseDeviceId being the device from which the specific device ID is derived if it is derived.

            string query;
            // The base device is looked up in XMLDocs.BaseCfg, and an empty InheritsFromID counts
            // as no base. Example: ID K1 inheriting from K0 yields the union query, so K0's value
            // is used only when K1 has none.
            string baseDeviceId = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode($"/*/Devices/Device[ID='{deviceId}']/InheritsFromID")?.InnerText;
            if (string.IsNullOrEmpty(baseDeviceId))
            {
                query = $"/*/Devices/Device[ID='{deviceId}']/Settings/NumPadDotButton";
            }
            else
            {
                query = $"/*/Devices/Device[ID='{deviceId}']/Settings/NumPadDotButton | /*/Devices/Device[ID='{baseDeviceId}']/Settings/NumPadDotButton[not(/*/Devices/Device[ID='{deviceId}']/Settings/NumPadDotButton)]";
            }
            return query;
        }

        /// <summary>
        /// Does nothing when any argument is blank. Otherwise the template appcfg is loaded into
        /// XMLDocs.DefaultAppcfg, its AppInfo, CfgProperties, Settings and UI sections are cloned
        /// and renamed, and the result is saved as a new user file.
        /// </summary>
        internal void AddApplication(string template, string executableName, string name)
        {
            if (string.IsNullOrWhiteSpace(template) || string.IsNullOrWhiteSpace(executableName) || string.IsNullOrWhiteSpace(name))
                return;

            // We take the template that the user chose, which is just a basic appcfg without any of its own
            // settings and we essentially recreate it with its name and sha hash being that of the current
            // executableName.
            LoadApplicationConfig(template);
            // The appcfg ID is "ID_" plus the name. While that ID is already listed, a hex CRC64
            // of the current UTC time string is appended and the result checked again.
            string appcfgId = $"ID_{name}";
            while (Appcfgs.Contains(appcfgId))
            {
                appcfgId = $"ID_{name}_{Crc64.Compute(DateTime.UtcNow.ToString(), 0):x}";
            }

            XmlProfile profile = XMLDocs.DefaultAppcfg;
            XmlElement csn = profile.DocumentElement;
            XmlDocumentFragment newDoc = profile.CreateDocumentFragment();
            XmlNode tempNode = csn.SelectSingleNode("//AppInfo");
            if (tempNode != null)
            {
                newDoc.AppendChild(tempNode.CloneNode(deep: true));
                // Names are escaped with SecurityElement.Escape before being stored as inner text.
                // A template without Signature/Name or Signature/ExecutableName makes these
                // assignments throw.
                newDoc.SelectSingleNode("//AppInfo/Signature/Name").InnerText = SecurityElement.Escape(name);
                newDoc.SelectSingleNode("//AppInfo/Signature/ExecutableName").InnerText = SecurityElement.Escape(executableName);
            }
            tempNode = csn.SelectSingleNode("//CfgProperties");
            if (tempNode != null)
            {
                newDoc.AppendChild(tempNode.CloneNode(deep: true));
                newDoc.SelectSingleNode("//CfgProperties/Name").InnerText = SecurityElement.Escape(name);
                // CfgProperties receives the display name and the new unique ID, which the refresh
                // loop below waits for.
                newDoc.SelectSingleNode("//CfgProperties/ID").InnerText = SecurityElement.Escape(appcfgId);
            }
            tempNode = csn.SelectSingleNode("//Settings");
            if (tempNode != null)
            {
                newDoc.AppendChild(tempNode.CloneNode(deep: true));
            }

            tempNode = csn.SelectSingleNode("//UI");
            if (tempNode != null)
            {
                newDoc.AppendChild(tempNode.CloneNode(deep: true));
            }

            // The file goes to the roaming application data config folder.
            var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoWare\Cfg\");
            string baseName = name;
            string fileName = baseName + ".xml";
            int suffix = 0;
            // The first free file name is used: name.xml, then name0.xml, name1.xml and so on.
            while (File.Exists(System.IO.Path.Combine(path, fileName)))
            {
                fileName = baseName + suffix.ToString() + ".xml";
                ++suffix;
            }
            XmlUserProfile userDoc = new(profile.FirstChild, csn, newDoc)
            {
                Path = System.IO.Path.Combine(path, fileName)
            };
            userDoc.Save();

            // Allow for the appcfgs to be refreshed after the XmlDocumentWatcher has a chance to actually respond
            // to the WatcherChangedType.Changed event. We'll try up to 10ms. Note, for some reason if we don't
            // do this the new list only includes what's in the directory, not the new profile too.
            for (int attempt = 1; attempt < 10; ++attempt)
            {
                // Makes nine tries, each after a one-millisecond sleep. The first list that
                // contains the new ID selects it as ProfileID and replaces Appcfgs. If it never
                // appears, neither property changes.
                Thread.Sleep(1);
                List<string> newAppcfgs = App.Profile.ProfileManager.Appcfgs;
                if (newAppcfgs.Contains(appcfgId))
                {
                    // ProfileID is set before Appcfgs, so OnAppcfgListChanged finds the new ID in
                    // the new list and keeps it.
                    ProfileID = appcfgId;
                    Appcfgs = newAppcfgs;
                    break;
                }
            }
        }

        /// <summary>
        /// Spaces are stripped from the ID, and an ID that is already present is ignored. Example:
        /// "My Bank" becomes "MyBank".
        /// </summary>
        internal void AddButtonBank(string buttonBankID, string buttonBankName)
        {
            if (string.IsNullOrWhiteSpace(buttonBankID))
                return;

            string tempID = buttonBankID.Replace(" ", string.Empty);
            if (!ButtonBanks.ContainsKey(tempID))
            {
                // The existing dictionary is mutated in place, so ButtonBank can already find the
                // new name. The field is then nulled so the ButtonBanks setter sees a count change
                // from zero and raises the list events for the same object.
                var itemsSource = buttonBankList;
                itemsSource.Add(tempID, buttonBankName);
                ButtonBank = tempID;
                buttonBankList = null;
                ButtonBanks = itemsSource;
            }
        }

        internal void SaveUserConfigAsDefault()
        {
            // Writes to the shared default location and discards the written path.
            SaveUserConfigAsDefault(out _);
        }

        /// <summary>
        /// Writes the user appcfg as a machine-wide default in the common application data config
        /// folder, under the user file's name. A user config that does not inherit from itself is
        /// copied whole, and so is any config when no default exists. Otherwise the default appcfg
        /// is cloned and the user's sections are merged into it one by one.
        /// </summary>
        internal void SaveUserConfigAsDefault(out string path)
        {
            // Merge changes into XML document.
            static void MergeNode(XmlNode parent, XmlNode src)
            {
                // If the src node has children, make sure that each of its children is present in the dst node.
                // Otherwise, recursively overwrite the dst node.

                // Do not overwrite scalar nodes if they have children - since this refers to the appcfg structure
                if (src.Value == null)
                {
                    // Element nodes have a null Value. The first child with the same local name is
                    // the merge target.
                    XmlNode dst = parent.SelectSingleNode(src.LocalName);
                    if (dst != null)
                    {
                        // Example: default <Name>Old</Name> and user <Name>New</Name>. The
                        // elements match, recursion reaches the text node, which has a Value, and
                        // InsertOrOverwrite replaces the first text child, leaving
                        // <Name>New</Name>.
                        if (src.HasChildNodes)
                        {
                            foreach (XmlNode node in src.ChildNodes)
                            {
                                MergeNode(dst, node);
                            }
                        }
                        else
                        {
                            // If this is another type of empty node like an empty element without attribute - overwrite it!
                            if (dst.HasChildNodes == false && string.IsNullOrEmpty(src.InnerText) == false)
                                InsertOrOverwrite(dst, src);
                            // The destination node does not contain any structure but value - therefore do not overwrite it
                            // with an empty node
                        }
                    }
                    else
                    {
                        // An element that is absent from the target is imported whole.
                        InsertOrOverwrite(parent, src);
                    }
                }
                else
                {
                    // Text and other valued nodes replace the first sibling with the same node
                    // type and name.
                    InsertOrOverwrite(parent, src);
                }
            }

            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"dravaNo\obviRoWare\Cfg\" + Path.GetFileName(XMLDocs.UserAppcfg.Path));

            XmlProfile mergedConfig;

            // Both SelectSingleNode results are dereferenced, so the user appcfg must contain
            // CfgProperties/ID and CfgProperties/InheritsFromID.
            string id = XMLDocs.UserAppcfg.SelectSingleNode("/*/CfgProperties/ID").InnerText;
            string inheritsFromID = XMLDocs.UserAppcfg.SelectSingleNode("/*/CfgProperties/InheritsFromID").InnerText;
            // Merging happens only when the user config is its own base (ID equals InheritsFromID)
            // and a default document exists. Otherwise the user XML is saved as is, with Default
            // set.
            if (id != inheritsFromID || XMLDocs.DefaultAppcfg?.DocumentElement == null)
            {
                mergedConfig = new XmlProfile();
                mergedConfig.LoadXml(XMLDocs.UserAppcfg.InnerXml);
                mergedConfig.Default = true;
                mergedConfig.Save(path);
                return;
            }


            // The merge target is a fresh copy of the default appcfg, marked as default. The
            // default document held by XMLDocs is not modified.
            mergedConfig = new XmlProfile();
            mergedConfig.LoadXml(XMLDocs.DefaultAppcfg.InnerXml);
            mergedConfig.Default = true;

            // AppInfo
            XmlNode xnUserApp = XMLDocs.UserAppcfg.SelectSingleNode("//AppInfo");
            XmlNode xnBase = mergedConfig.SelectSingleNode("//AppInfo");
            // When the default has no AppInfo, the user's AppInfo is imported whole.
            if (xnBase == null)
            {
                InsertOrOverwrite(mergedConfig.DocumentElement, xnUserApp);
            }
            else
            {
                if (xnUserApp != null)
                {
                    foreach (XmlNode node in xnUserApp.ChildNodes)
                    {
                        // The user profile may or may not contain an executable name so we merge that differently from the main part of the XML document
                        // Also, we want to preserve the new executable names from the user profile, so reorder the XML here as well
                        if (node.LocalName == "Signature")
                        {
                            // Signature is merged child by child. ExecutableName is handled as a
                            // list, because MergeNode would only overwrite the first one.
                            XmlNode xnBaseSignature = xnBase.SelectSingleNode(node.LocalName);
                            if (xnBaseSignature == null)
                            {
                                InsertOrOverwrite(xnBase, node);
                            }
                            else
                            {
                                foreach (XmlNode signatureNode in node.ChildNodes)
                                {
                                    if (signatureNode.LocalName == "ExecutableName")
                                    {
                                        // Merge executable names
                                        XmlNodeList appExecutableNames = node.SelectNodes("ExecutableName");
                                        XmlNodeList baseExecutableNames = xnBaseSignature.SelectNodes("ExecutableName");

                                        // Remove base names with duplicate names in profile
                                        foreach (XmlNode baseNode in baseExecutableNames)
                                        {
                                            // Base names that are empty or contain *, and base
                                            // names the user also lists, are removed. User names
                                            // are then appended in their own order after the
                                            // remaining base names. Example: base [a, *.x, b] and
                                            // user [b, c] end as [a, b, c].
                                            if (string.IsNullOrEmpty(baseNode.InnerText) || baseNode.InnerText.Contains("*"))
                                            {
                                                xnBaseSignature.RemoveChild(baseNode);
                                            }
                                            else
                                            {
                                                foreach (XmlNode appNode in appExecutableNames)
                                                {
                                                    if (appNode.InnerText == baseNode.InnerText)
                                                    {
                                                        xnBaseSignature.RemoveChild(baseNode);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // Append user defined names to the end of the list
                                        foreach (XmlNode appNode in appExecutableNames)
                                        {
                                            xnBaseSignature.AppendChild(mergedConfig.ImportNode(appNode, true));
                                        }
                                    }
                                    else
                                    {
                                        MergeNode(xnBaseSignature, signatureNode);
                                    }
                                }
                            }
                        }
                        else
                        {
                            MergeNode(xnBase, node);
                        }
                    }
                }
            }

            // CfgProperties
            string xpath = "//CfgProperties";
            XmlNode xnCfg = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode(xpath);
            if (xnCfg != null)
            {
                XmlNode xnBaseCfg = mergedConfig.DocumentElement.SelectSingleNode(xpath);
                if (xnBaseCfg == null)
                {
                    InsertOrOverwrite(mergedConfig.DocumentElement, xnCfg);
                }
                else
                {
                    // Every user CfgProperties child except InheritsFromID is merged, so the
                    // default's inheritance link is kept.
                    foreach (XmlNode node in xnCfg.ChildNodes)
                    {
                        if (node.LocalName != "InheritsFromID")
                        {
                            MergeNode(xnBaseCfg, node);
                        }
                    }
                }
            }

            xpath = "//AuthorInfo";
            XmlNode xnUserAuthorInfo = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode(xpath);
            // AuthorInfo is taken from the user config whole, replacing the default's first
            // AuthorInfo.
            if (xnUserAuthorInfo != null)
            {
                InsertOrOverwrite(mergedConfig.DocumentElement, xnUserAuthorInfo);
            }

            // Settings - OverallScale
            xpath = "//Settings";
            XmlNode settingsNode = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode(xpath);
            if (settingsNode != null)
            {
                XmlNode xnBaseSettings = mergedConfig.DocumentElement.SelectSingleNode(xpath);
                if (xnBaseSettings == null)
                {
                    InsertOrOverwrite(mergedConfig.DocumentElement, settingsNode);
                }
                else
                {
                    // When both documents have Settings, only OverallScale is copied and the
                    // user's other settings are not merged.
                    XmlNode overallScale = settingsNode.SelectSingleNode("OverallScale");
                    if (overallScale != null)
                    {
                        InsertOrOverwrite(xnBaseSettings, overallScale);
                    }
                }
            }

            // Menus
            xpath = "//Menus";
            XmlNode xnUserMenus = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode(xpath);
            if (xnUserMenus != null)
            {
                XmlNode xnBaseMenus = mergedConfig.DocumentElement.SelectSingleNode(xpath);
                // Creates an empty Menus element when the default has none.
                if (xnBaseMenus == null)
                {
                    string nodeString = "<Menus></Menus>";
                    xnBaseMenus = mergedConfig.ReadNode(XmlReader.Create(new StringReader(nodeString)));
                    mergedConfig.DocumentElement.AppendChild(xnBaseMenus);
                }

                XmlNodeList menuList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes("//Menus/Menu");
                foreach (XmlNode menuNode in menuList)
                {
                    // Keep in mind the order in which menus are added (it is the order in which we want them to appear in the UI),
                    // so always remove them first before appending them.
                    XmlNode tempNode = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Menus/Menu[ID='{0}']", menuNode["ID"].InnerText));
                    // Each user menu replaces the default menu with the same ID and is appended at
                    // the end, so user menus keep their order after the default menus that remain.
                    if (tempNode != null)
                    {
                        tempNode.ParentNode.RemoveChild(tempNode);
                    }
                    mergedConfig.DocumentElement["Menus"].AppendChild(mergedConfig.ImportNode(menuNode, true));
                }
            }

            // Devices
            xpath = "//Devices";
            XmlNode xnUserDevices = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode(xpath);
            if (xnUserDevices != null)
            {
                // Ensures a Devices element exists before device entries are appended.
                XmlNode xnBaseDevices = mergedConfig.DocumentElement.SelectSingleNode($"//Devices");
                if (xnBaseDevices == null)
                {
                    xnBaseDevices = mergedConfig.CreateNode(XmlNodeType.Element, "Devices", null);
                    mergedConfig.DocumentElement.AppendChild(xnBaseDevices);
                }
            }

            xpath = $"//Devices/Device";
            XmlNodeList deviceList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode device in deviceList)
            {
                string setId = device["ID"].InnerText;
                XmlNode xnBaseDevice = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']", setId));
                // AppendDeviceNode adds a device element for each user device ID missing from the
                // default, so the later steps can find it.
                if (xnBaseDevice == null)
                {
                    mergedConfig.AppendDeviceNode(setId);
                }
            }

            xpath = $"//Devices/Device/InheritsFromID";
            XmlNodeList deviceInheritsList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode deviceInherits in deviceInheritsList)
            {
                // The device's InheritsFromID is created when missing and overwritten with the
                // user value.
                string setId = deviceInherits.ParentNode["ID"].InnerText;
                XmlNode xnBaseDevice = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/InheritsFromID", setId));
                if (xnBaseDevice == null)
                {
                    xnBaseDevice = mergedConfig.CreateNode(XmlNodeType.Element, "InheritsFromID", null);
                    var xnDevices = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']", setId));
                    xnDevices.AppendChild(xnBaseDevice);
                }
                xnBaseDevice.InnerText = deviceInherits.InnerText;
            }

            // CurrentButtonBank
            xpath = $"//Devices/Device/CurrentButtonBank";
            XmlNodeList bankList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode bank in bankList)
            {
                // CurrentButtonBank is copied per device in the same way.
                string device = bank.ParentNode["ID"].InnerText;
                XmlNode xnBaseCurrentBank = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/CurrentButtonBank", device));
                if (xnBaseCurrentBank == null)
                {
                    xnBaseCurrentBank = mergedConfig.CreateNode(XmlNodeType.Element, "CurrentButtonBank", null);
                    XmlNode xnBaseDevice = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']", device));
                    xnBaseDevice.AppendChild(xnBaseCurrentBank);
                }
                xnBaseCurrentBank.InnerText = bank.InnerText;
            }

            // ButtonBanks
            xpath = $"//Devices/Device/ButtonBank";
            XmlNodeList buttonBankList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode buttonBankNode in buttonBankList)
            {
                string briteza = buttonBankNode.ParentNode["ID"].InnerText;
                string bankId = buttonBankNode["ID"].InnerText;

                // Banks are matched by device ID and bank ID through XMLDocs.XPathCustomFormatter.
                // A missing bank is added as an element that holds only its ID.
                XmlNode xnBaseButtonBank = mergedConfig.DocumentElement.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "//Devices/Device[ID='{0}']/ButtonBank[ID={1:V}]", briteza, bankId));
                if (xnBaseButtonBank == null)
                {
                    string buttonBankString = $"<ButtonBank><ID>{bankId}</ID></ButtonBank>";
                    xnBaseButtonBank = mergedConfig.ReadNode(XmlReader.Create(new StringReader(buttonBankString)));

                    XmlNode xnBritezaNode = mergedConfig.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{briteza}']");
                    xnBritezaNode.AppendChild(xnBaseButtonBank);
                }

                // Bank name precedence: the user bank's own Name, then any non-blank Name for that
                // bank ID found through XMLDocs, then, only when a SyncID is set,
                // ButtonActionCollection.GetButtonBankName. A name is written only when one of
                // these is non-empty.
                string key = buttonBankNode["Name"]?.InnerText;
                if (string.IsNullOrEmpty(key))
                {
                    key = XMLDocs.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "//Devices/Device/ButtonBank[ID={0:V}]/Name[normalize-space(text()) != \"\"]", bankId))?.InnerText ?? string.Empty;
                }
                if (string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(SyncID))
                {
                    key = ButtonActionCollection.GetButtonBankName(bankId);
                }
                if (!string.IsNullOrEmpty(key))
                {
                    XmlNode nameNode = xnBaseButtonBank["Name"];
                    if (nameNode == null)
                    {
                        nameNode = xnBaseButtonBank.AppendChild("Name");
                    }
                    nameNode.InnerText = key;
                }
            }

            xpath = $"//Devices/Device/ButtonBank/Button";
            XmlNodeList buttonList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode buttonNode in buttonList)
            {
                string briteza = buttonNode.ParentNode.ParentNode["ID"].InnerText;
                string bankId = buttonNode.ParentNode["ID"].InnerText;

                XmlNode xnBaseButtonBank = mergedConfig.DocumentElement.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "//Devices/Device[ID='{0}']/ButtonBank[ID={1:V}]", briteza, bankId));

                // Each user button replaces the default button with the same Input/ActionID in
                // that bank and is appended at the end. The bank was created above if it was
                // missing.
                XmlNode xnBaseButtonNode = xnBaseButtonBank.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "Button[Input/ActionID={0:V}]", buttonNode["Input"]["ActionID"].InnerText));
                if (xnBaseButtonNode != null)
                {
                    xnBaseButtonNode.ParentNode.RemoveChild(xnBaseButtonNode);
                }
                xnBaseButtonBank.AppendChild(mergedConfig.ImportNode(buttonNode, true));
            }

            // ButtonActions
            xpath = $"/*/ButtonActions";
            XmlNode xnUserButtonActions = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode(xpath);
            if (xnUserButtonActions != null)
            {
                XmlNode xnBaseButtonActions = mergedConfig.DocumentElement.SelectSingleNode(xpath);
                if (xnBaseButtonActions == null)
                {
                    xnBaseButtonActions = mergedConfig.CreateNode(XmlNodeType.Element, "ButtonActions", null);
                    mergedConfig.DocumentElement.AppendChild(xnBaseButtonActions);
                }

                // Button actions replace defaults by ID and are appended in user order.
                XmlNodeList userActionList = xnUserButtonActions.SelectNodes("ButtonAction");
                foreach (XmlNode action in userActionList)
                {
                    XmlNode tempNode = mergedConfig.DocumentElement.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "/*/ButtonActions/ButtonAction[ID={0:V}]", action["ID"].InnerText));
                    if (tempNode != null)
                    {
                        tempNode.ParentNode.RemoveChild(tempNode);
                    }
                    mergedConfig.DocumentElement["ButtonActions"].AppendChild(mergedConfig.ImportNode(action, true));
                }

                // Merge in MacroTable nodes
                XmlNode xnUserMacroTable = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode("/*/MacroTable");
                // MacroTable entries are merged only when the user config has ButtonActions. Each
                // entry replaces the default entry with the same ID.
                if (xnUserMacroTable != null)
                {
                    XmlNode xnBaseMacroTable = mergedConfig.DocumentElement.SelectSingleNode("/*/MacroTable");
                    if (xnBaseMacroTable == null)
                    {
                        string nodeString = "<MacroTable></MacroTable>";
                        xnBaseMacroTable = mergedConfig.ReadNode(XmlReader.Create(new StringReader(nodeString)));
                        // The macro table **MUST** be inserted before the button actions!!
                        mergedConfig.DocumentElement.InsertBefore(xnBaseMacroTable, xnBaseButtonActions);
                    }

                    XmlNodeList userMacroList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes("/*/MacroTable/MacroEntry");
                    foreach (XmlNode macro in userMacroList)
                    {
                        XmlNode tempNode = mergedConfig.DocumentElement.SelectSingleNode(string.Format("/*/MacroTable/MacroEntry[ID='{0}']", macro["ID"].InnerText));
                        if (tempNode != null)
                        {
                            xnBaseMacroTable.RemoveChild(tempNode);
                        }
                        xnBaseMacroTable.AppendChild(mergedConfig.ImportNode(macro, true));
                    }
                }
            }

            // Axes
            xpath = $"//Devices/Device/AxisFilter";
            // AxisFilter text is created or overwritten per device.
            XmlNodeList axisFilterList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode axisFilter in axisFilterList)
            {
                string setId = axisFilter.ParentNode["ID"].InnerText;
                XmlNode xnBaseAxisFilter = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/AxisFilter", setId));
                if (xnBaseAxisFilter == null)
                {
                    xnBaseAxisFilter = mergedConfig.CreateNode(XmlNodeType.Element, "AxisFilter", null);
                    var xnBaseDevice = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']", setId));
                    xnBaseDevice.AppendChild(xnBaseAxisFilter);
                }
                xnBaseAxisFilter.InnerText = axisFilter.InnerText;
            }

            xpath = $"//Devices/Device/Axis";
            XmlNodeList axesList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode axisNode in axesList)
            {
                string deviceId = axisNode.ParentNode["ID"].InnerText;
                // A user axis is imported whole only when the default has no axis with the same
                // device and Input/ActionID. Otherwise its Enabled, Output ActionID, Scale and
                // Reversed values are copied field by field below.
                XmlNode xnBaseCurrentBank = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Axis[Input/ActionID='{1}']", deviceId, axisNode["Input"]["ActionID"].InnerText));
                if (xnBaseCurrentBank == null)
                {
                    XmlNode xnBaseDevice = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']", deviceId));
                    xnBaseDevice.AppendChild(mergedConfig.ImportNode(axisNode, true));
                }
            }

            xpath = $"//Devices/Device/Axis/Enabled";
            XmlNodeList axisEnabledList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode axisEnabled in axisEnabledList)
            {
                string deviceId = axisEnabled.ParentNode.ParentNode["ID"].InnerText;
                // Each field is located through its axis by device ID and Input/ActionID. It is
                // created under the axis, or under its Output, when missing, then overwritten with
                // the user text.
                XmlNode xnBaseEnabled = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Axis[Input/ActionID='{1}']/Enabled", deviceId, axisEnabled.ParentNode["Input"]["ActionID"].InnerText));
                if (xnBaseEnabled == null)
                {
                    xnBaseEnabled = mergedConfig.CreateNode(XmlNodeType.Element, "Enabled", null);
                    var xnBaseAxis = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Axis[Input/ActionID='{1}']", deviceId, axisEnabled.ParentNode["Input"]["ActionID"].InnerText));
                    xnBaseAxis.AppendChild(xnBaseEnabled);
                }
                xnBaseEnabled.InnerText = axisEnabled.InnerText;
            }

            xpath = $"//Devices/Device/Axis/Output/ActionID";
            XmlNodeList axisActionIdList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode axisActionId in axisActionIdList)
            {
                string deviceId = axisActionId.ParentNode.ParentNode.ParentNode["ID"].InnerText;
                XmlNode xnBaseActionId = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Axis[Input/ActionID='{1}']/Output/ActionID", deviceId, axisActionId.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                if (xnBaseActionId == null)
                {
                    xnBaseActionId = mergedConfig.CreateNode(XmlNodeType.Element, "ActionID", null);
                    var xnBaseAxis = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Axis[Input/ActionID='{1}']", deviceId, axisActionId.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                    xnBaseAxis["Output"].AppendChild(xnBaseActionId);
                }
                xnBaseActionId.InnerText = axisActionId.InnerText;
            }

            xpath = $"//Devices/Device/Axis/Output/Scale";
            XmlNodeList axesScaleList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode axisScale in axesScaleList)
            {
                string deviceId = axisScale.ParentNode.ParentNode.ParentNode["ID"].InnerText;
                XmlNode xnBaseScale = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Axis[Input/ActionID='{1}']/Output/Scale", deviceId, axisScale.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                if (xnBaseScale == null)
                {
                    xnBaseScale = mergedConfig.CreateNode(XmlNodeType.Element, "Scale", null);
                    var xnBaseAxis = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Axis[Input/ActionID='{1}']", deviceId, axisScale.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                    xnBaseAxis["Output"].AppendChild(xnBaseScale);
                }
                xnBaseScale.InnerText = axisScale.InnerText;
            }

            xpath = $"//Devices/Device/Axis/Output/Reversed";
            XmlNodeList axesReversedList = XMLDocs.UserAppcfg.DocumentElement.SelectNodes(xpath);
            foreach (XmlNode axisReversed in axesReversedList)
            {
                string deviceId = axisReversed.ParentNode.ParentNode.ParentNode["ID"].InnerText;
                XmlNode xnBaseReversed = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Axis[Input/ActionID='{1}']/Output/Reversed", deviceId, axisReversed.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                if (xnBaseReversed == null)
                {
                    xnBaseReversed = mergedConfig.CreateNode(XmlNodeType.Element, "Reversed", null);
                    var xnBaseAxis = mergedConfig.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Axis[Input/ActionID='{1}']", deviceId, axisReversed.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                    xnBaseAxis["Output"].AppendChild(xnBaseReversed);
                }
                xnBaseReversed.InnerText = axisReversed.InnerText;
            }

            // The merged document is saved to the common path only after every section has been
            // merged.
            mergedConfig.Save(path);
        }

        /// <summary>
        /// Images are disposed only on explicit disposal. The profile is disposed and cleared and
        /// all lists are emptied on either path, and disposedValue turns repeat calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _applicationIcon?.Dispose();
                    defaultIcon?.Dispose();
                }

                App.Profile?.Dispose();
                App.Profile = null;

                syncIdList?.Clear();
                _associations?.Clear();
                buttonBankList?.Clear();
                axisBankList?.Clear();
                deviceList?.Clear();
                appcfgList?.Clear();
                _connexions?.Clear();

                disposedValue = true;
            }
        }

        /// <summary>
        /// Builds a query for the device node that has buttons in the given bank or carries the
        /// device's own setting: NumPadDotButton for keypads, OnScreenDisplay for other devices.
        /// For a non-keypad device with a base in BaseCfg, either device ID matches.
        /// </summary>
        private static string MakeAppButtonConfigQuery(string deviceId, string buttonBandId)
        {
            if (DeviceHelper.IsKeypadDevice(deviceId))
            {
                return string.Format("/*/Devices/Device[ID='{0}'][ButtonBank[ID='{1:V}']/Button or Settings/NumPadDotButton]", deviceId, buttonBandId);
            }
            else
            {
                string query;
                string baseDeviceId = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode($"/*/Devices/Device[ID='{deviceId}']/InheritsFromID")?.InnerText;
                if (string.IsNullOrEmpty(baseDeviceId))
                {
                    query = string.Format("/*/Devices/Device[ID='{0}'][ButtonBank[ID='{1:V}']/Button or Settings/OnScreenDisplay]", deviceId, buttonBandId);
                }
                else
                {
                    query = string.Format("/*/Devices/Device[ID='{0}' or ID='{1}'][ButtonBank[ID='{2:V}']/Button or Settings/OnScreenDisplay]", deviceId, baseDeviceId, buttonBandId);
                }
                return query;
            }
        }

        /// <summary>
        /// Keypads are queried in Global for button content only. Keyboards and 2D mice are queried
        /// in Global for buttons or settings, and any other device under any root for settings. A
        /// base device from BaseCfg widens the ID match, except for keypads.
        /// </summary>
        private static string MakeSettingsConfigQuery(string deviceId)
        {
            string query;
            string baseDevice = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{deviceId}']/InheritsFromID")?.InnerText;
            if (DeviceHelper.IsKeypadDevice(deviceId))
            {
                // Keypads only have configurations in global or Common.
                query = $"/Global/Devices/Device[ID='{deviceId}'][ButtonBank/Button]";
            }
            else if (DeviceHelper.IsKeyboardDevice(deviceId))
            {
                if (string.IsNullOrEmpty(baseDevice))
                {
                    query = $"/Global/Devices/Device[ID='{deviceId}'][ButtonBank/Button or Settings]";
                }
                else
                {
                    query = $"/Global/Devices/Device[ID='{deviceId}' or ID='{baseDevice}'][ButtonBank/Button or Settings]";
                }
            }
            else if (DeviceHelper.Is2DMouseDevice(deviceId))
            {
                if (string.IsNullOrEmpty(baseDevice))
                {
                    query = $"/Global/Devices/Device[ID='{deviceId}'][ButtonBank/Button or Settings]";
                }
                else
                {
                    query = $"/Global/Devices/Device[ID='{deviceId}' or ID='{baseDevice}'][ButtonBank/Button or Settings]";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(baseDevice))
                {
                    query = $"/*/Devices/Device[ID='{deviceId}'][Settings]";
                }
                else
                {
                    query = $"/*/Devices/Device[ID='{deviceId}' or ID='{baseDevice}'][Settings]";
                }
            }
            return query;
        }

        /// <summary>
        /// Queries rooted at /Global/ are Global by construction. Other queries are Global when
        /// XMLDocs.SelectSingleGlobalNode finds a match and Application otherwise, so this never
        /// returns Common.
        /// </summary>
        private ConfigurationType QuerySettingsConfigurationType(string query)
        {
            if (query.StartsWith("/Global/"))
            {
                return ConfigurationType.Global;
            }

            if (XMLDocs.SelectSingleGlobalNode(query) != null)
            {
                return ConfigurationType.Global;
            }
            else // Must be in the appcfg.
            {
                return ConfigurationType.Application;
            }
        }

        /// <summary>
        /// Called from the ProfileID setter with notifications suspended. An empty ID marks the
        /// profile absent and read-only. Otherwise the appcfg is loaded first, because the reads
        /// that follow query it. ProfileIDChanged subscribers run last.
        /// </summary>
        protected void OnProfileIDChanged(ProfileIDChangedEventArgs eventArgs)
        {
            // Edit mode keeps the AppProfile's ProfileID in step with this one.
            if (CmdLineArgs.Edit)
            {
                if (App.Profile is AppProfile profile)
                {
                    profile.ProfileID = eventArgs.ID;
                }
            }

            if (string.IsNullOrEmpty(eventArgs.ID))
            {
                ProfileExists = false;
                ReadOnly = true;
            }
            else
            {
                LoadApplicationConfig(eventArgs.ID);
                ProfileExists = true;
                ReadOverallScale();
                ReadAlternateButtonBank();
                ReadSettings();
                ReadUseAppDialog();
            }

            ProfileIDChangedEvent?.Invoke(this, eventArgs);
        }
        protected void OnSyncIDChanged(EventArgs eventArgs)
        {
            SyncIDChanged?.Invoke(this, eventArgs);
        }
        protected void OnDeviceChanged(DeviceChangedEventArgs eventArgs)
        {
            // Ensure the preferences cache is up to date before continuing!
            Settings.Default.CurrentProductId = eventArgs.ProductId;
            // The profile's ProductID is set before ApplyConfigType and the reads, so each of them
            // queries the new device. DeviceChanged subscribers run before device state is reread.
            App.Profile.ProductID = eventArgs.ProductId;
            ApplyConfigType();

            DeviceChanged?.Invoke(this, eventArgs);
            ReadDeviceState();
            ReadOverallScale();
            ReadAlternateButtonBank();
            ReadOnScreenDisplay();
            ReadSettings();
            Read2DMouse();
        }
        /// <summary>
        /// After subscribers are notified, an empty ID or one that is no longer listed resets
        /// ProfileID to empty, which in turn marks the profile absent.
        /// </summary>
        protected void OnAppcfgListChanged()
        {
            AppcfgListChangedEvent?.Invoke(appcfgList, EventArgs.Empty);

            // If the list is empty, clear the current ID too
            if (appcfgList.Count == 0 || string.IsNullOrEmpty(ProfileID) || !appcfgList.Contains(ProfileID))
            {
                ProfileID = string.Empty;
            }
        }
        protected void OnAxisBankListChanged()
        {
            AxisBankListChangedEvent?.Invoke(axisBankList, EventArgs.Empty);
        }
        /// <summary>
        /// Config type and display name are updated first, then the AppProfile bank in edit mode,
        /// then settings. ButtonBankChanged fires last, so subscribers see the updated state.
        /// </summary>
        protected void OnButtonBankChanged(ButtonBankChangedEventArgs eventArgs)
        {
            SetButtonConfigTypeFromButtonBank(eventArgs.Id);
            ButtonBankName = EmbeddedResources.Translate(eventArgs.Name);
            if (App.Profile is AppProfile profile)
            {
                profile.ButtonBankID = eventArgs.Id;
            }
            ReadSettings();
            ButtonBankChanged?.Invoke(this, eventArgs);
        }
        /// <summary>
        /// In edit mode, makes ButtonBank name a listed bank. It becomes empty when the list is
        /// null or empty; otherwise "Default" if present, else the first key enumerated. Example:
        /// banks {B1, B2} with ButtonBank "X" select B1.
        /// </summary>
        protected void OnButtonBankListChanged(EventArgs eventArgs)
        {
            ButtonBankListChangedEvent?.Invoke(buttonBankList, eventArgs);

            if (CmdLineArgs.Edit)
            {
                if ((buttonBankList?.Count ?? 0) == 0)
                {
                    ButtonBank = string.Empty;
                }
                else if (string.IsNullOrEmpty(ButtonBank) || !buttonBankList.ContainsKey(ButtonBank))
                {
                    if (buttonBankList.ContainsKey("Default"))
                    {
                        ButtonBank = "Default";
                    }
                    else
                    {
                        ButtonBank = buttonBankList.Keys.First();
                    }
                }
            }
        }
        /// <summary>
        /// DeviceConnected tracks whether any device is listed.
        /// </summary>
        protected void OnDeviceListChanged()
        {
            DeviceListChangedEvent?.Invoke(deviceList, EventArgs.Empty);
            if (deviceList.Count == 0)
            {
                DeviceConnected = false;
            }
            else
            {
                DeviceConnected = true;
            }
        }

        public event EventHandler UserGlobalChanged;
        public event EventHandler UserAppCfgChanged;
        public event EventHandler UserCommonCfgChanged;
        /// <summary>
        /// Appcfg changes reapply the config types and reread per-application settings before
        /// UserAppCfgChanged fires. On-screen display and mouse settings are not reread here.
        /// </summary>
        protected void OnUserAppCfgChanged(EventArgs eventArgs)
        {
            ApplyConfigType();
            ReadOverallScale();
            ReadAlternateButtonBank();
            ReadSettings();

            UserAppCfgChanged?.Invoke(this, eventArgs);
        }
        /// <summary>
        /// Common config changes only affect the config types and settings.
        /// </summary>
        protected void OnUserCommonCfgChanged(EventArgs eventArgs)
        {
            ApplyConfigType();
            ReadSettings();

            UserCommonCfgChanged?.Invoke(this, eventArgs);
        }
        /// <summary>
        /// Global changes reread analytics, scale, alternate bank, on-screen display and mouse
        /// settings, since all of these are read through the user global document.
        /// </summary>
        protected void OnUserGlobalChanged(EventArgs eventArgs)
        {
            ReadAnalytics();
            ApplyConfigType();
            ReadOverallScale();
            ReadAlternateButtonBank();
            ReadOnScreenDisplay();
            Read2DMouse();

            UserGlobalChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// The button type is computed from the current bank first, then the settings type from the
        /// device query. IsDefaultSettingsCfg is true when the user document for that type has no
        /// matching node.
        /// </summary>
        private void ApplyConfigType()
        {
            SetButtonConfigTypeFromButtonBank(ButtonBank);

            string query = MakeSettingsConfigQuery(Device);
            SettingsConfigType = QuerySettingsConfigurationType(query);

            IsDefaultSettingsCfg = UserSettingsDoc?.SelectSingleNode(query) == null;
        }

        private void ReadOverallScale()
        {
            // Only 2D and 3D mice, and only with a non-empty device list, have a scale. Lookup
            // order: user global for the device, user global for its base, default global for the
            // device, default global for its base, then the user appcfg for 3D mice. If all of
            // these fail the value is 1.
            if ((deviceList.Count == 0) ||
                (!DeviceHelper.Is2DMouse(Product) && !DeviceHelper.Is3DMouse(Product)))
            {
                // Nothing to do.
                return;
            }

            string query = $"/Global/Devices/Device[ID='{Device}']/Settings/OverallScale";
            XmlNode overallScaleNode = XMLDocs.UserGlobal.SelectSingleNode(query);


            // This is a bit complicated to satisfy multiple requirements:
            // - Look in user global for generic attributes (with new device first, then recurse base device).
            // - Look in user appcfg for application-specific (ignore base).
            // - Assume that the default/expected node value always exists with no base device involved.  Otherwise default to a value of 1.

            if (overallScaleNode == null) // Attempt to look for generic with base.
            {
                string baseDeviceId = DeviceHelper.GetBaseDeviceID(Device);
                string baseQuery = $"/Global/Devices/Device[ID='{baseDeviceId}']/Settings/OverallScale";
                overallScaleNode = XMLDocs.UserGlobal.SelectSingleNode(baseQuery);
            }
            if (overallScaleNode == null) // Attempt to look for default attribute (key must exist otherwise XML is wrong).
            {
                overallScaleNode = XMLDocs.DefaultGlobal.SelectSingleNode(query);
            }
            if (overallScaleNode == null) // Attempt to look for generic with base.
            {
                string baseDeviceId = DeviceHelper.GetBaseDeviceID(Device);
                string baseQuery = $"/Global/Devices/Device[ID='{baseDeviceId}']/Settings/OverallScale";
                overallScaleNode = XMLDocs.DefaultGlobal.SelectSingleNode(baseQuery);
            }
            if (overallScaleNode == null && DeviceHelper.Is3DMouse(Product)) // Attempt to look for obviRo-specific attribute (do not look for 2Dx-specific one).
            {
                overallScaleNode = XMLDocs.UserAppcfg?.SelectSingleNode("//Settings/OverallScale");
            }


            string text = overallScaleNode?.InnerText ?? "1"; // Attempt to look for specific attribute.
            // Parsed with the invariant culture, so "1.25" reads as 1.25 whatever the system
            // locale. The field is set directly rather than through OverallScale, so nothing is
            // written back.
            double overallScale = Convert.ToDouble(text, CultureInfo.InvariantCulture);
            if (_overallScale != overallScale)
            {
                _overallScale = overallScale;
                OnPropertyChanged("OverallScale");
            }
        }

        private void ReadConnectionStates()
        {
            Connexions = DeviceHelper.GetDeviceConnexions(Device);
        }

        /// <summary>
        /// Reads the analytics registry value. The result is null when the value is missing.
        /// </summary>
        private object GetAnalyticsDefault()
        {
            return Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoAnalytics\Enabled", string.Empty, null);
        }

        /// <summary>
        /// A missing registry value marks analytics as not installed and off. Otherwise the default
        /// is "false" when the registry value is "0" and "true" otherwise, and a user UserEnabled
        /// node overrides it. Unparsable text gives false. Example: registry value 1 with a user
        /// node "false" gives false.
        /// </summary>
        private void ReadAnalytics()
        {
            object isEnabled = GetAnalyticsDefault();
            AnalyticsInstalled = isEnabled != null;
            if (!AnalyticsInstalled)
            {
                Analytics = false;
                return;
            }
            var isEnabledDefaultString = (isEnabled.ToString() != "0").ToString().ToLower();
            XmlNode userEnabledNode = XMLDocs.UserGlobal.DocumentElement?.SelectSingleNode($"/Global/Settings/LogAppUsage/UserEnabled");
            bool isEnabledTag;
            string text = userEnabledNode?.InnerText ?? isEnabledDefaultString;
            bool.TryParse(text, out isEnabledTag);
            Analytics = isEnabledTag;
        }

        /// <summary>
        /// The device query with base fallback is evaluated through XMLDocs. A missing or
        /// unparsable value defaults to true.
        /// </summary>
        private void ReadAlternateButtonBank()
        {
            bool read;
            string query = MakeDeviceQueryString("UseAlternateButtonBank");
            if (!bool.TryParse(XMLDocs.SelectSingleNode(query)?.InnerText, out read))
            {
                read = true;
            }

            AlternateButtonBank = read;
        }

        /// <summary>
        /// Removes any existing user node first, then compares the property with the value still
        /// resolvable through XMLDocs, which is true when none is found. If they are equal no
        /// override is needed, so only the removal is saved, if one happened. Otherwise a new node
        /// holding the flag is appended under the device, creating the device node if needed.
        /// </summary>
        private void WriteAlternateButtonBank()
        {
            XmlUserProfile profile = XMLDocs.UserAppcfg;
            bool read;
            string query = MakeDeviceQueryString("UseAlternateButtonBank");
            XmlNode useAlternateBankNode = profile.SelectSingleNode(query)?.Prune();
            bool found = (useAlternateBankNode != null);

            if (!bool.TryParse(XMLDocs.SelectSingleNode(query)?.InnerText, out read))
            {
                read = true;
            }

            if (read == AlternateButtonBank)
            {
                if (found)
                {
                    XMLDocs.SaveUserDocument(profile);
                }
                return;
            }

            XmlNode deviceNode = profile.SelectSingleNode($"/AppCfg/Devices/Device[ID='{Device}']");
            if (deviceNode == null)
            {
                deviceNode = profile.AppendDeviceNode(Device);
            }
            XmlNode node = deviceNode.AppendChild("UseAlternateButtonBank");
            node.InnerText = AlternateButtonBank.ToXmlString();
            XMLDocs.SaveUserDocument(profile);
        }

        /// <summary>
        /// The default is true unless the registry value is "0". A user node is kept only when the
        /// choice differs from the default. With no node, an equal choice does nothing and a
        /// different one adds a node. An existing node is pruned and re-added only when the choice
        /// still differs. The user global document is saved whenever something changed.
        /// </summary>
        private void WriteAnalytics()
        {
            bool? value = GetAnalyticsDefault()?.ToString() != "0";
            XmlNode isEnabledTag = XMLDocs.UserGlobal.SelectSingleNode($"/Global/Settings/LogAppUsage/UserEnabled");
            if ((value == Analytics) && (isEnabledTag == null))
            {
                return;
            }
            if ((isEnabledTag == null) && (Analytics != value))
            {
                XmlNode userNode = XMLDocs.UserGlobal.AppendChild($"/Global/Settings/LogAppUsage/UserEnabled");
                userNode.InnerText = Analytics.ToXmlString();
                XMLDocs.SaveUserGlobalDocument();
                return;
            }
            isEnabledTag.Prune();
            if (_analytics != value)
            {
                XmlNode userNode = XMLDocs.UserGlobal.AppendChild($"/Global/Settings/LogAppUsage/UserEnabled");
                userNode.InnerText = Analytics.ToXmlString();
            }
            XMLDocs.SaveUserGlobalDocument();
        }

        /// <summary>
        /// The root element of the owning document decides the type. "Cfg" means Common and also
        /// points XMLDocs' user common config at that bank; "Global" means Global; any other root,
        /// or no match, means Application. An empty ID leaves everything unchanged.
        /// </summary>
        private void SetButtonConfigTypeFromButtonBank(string buttonBankId)
        {
            if (string.IsNullOrEmpty(buttonBankId))
            {
                return;
            }

            string query = string.Format(XMLDocs.XPathCustomFormatter, "/*/Devices/Device/ButtonBank[ID={0:V}]", buttonBankId);
            XmlNode xn = XMLDocs.SelectSingleNode(query);
            if (xn == null)
            {
                ButtonConfigType = ConfigurationType.Application;
            }
            else
            {
                XmlDocument ownerDoc = xn.OwnerDocument;
                if (ownerDoc.DocumentElement.LocalName == "Cfg")
                {
                    ButtonConfigType = ConfigurationType.Common;
                    XMLDocs.SetUserCommonCfgFromButtonBank(buttonBankId);
                }
                else if (ownerDoc.DocumentElement.LocalName == "Global")
                {
                    ButtonConfigType = ConfigurationType.Global;
                }
                else
                {
                    ButtonConfigType = ConfigurationType.Application;
                }
            }

            // IsDefaultButtonCfg is recomputed against the user document for the type just chosen,
            // using the current ButtonBank.
            query = MakeAppButtonConfigQuery(Device, ButtonBank);
            IsDefaultButtonCfg = UserButtonsDoc?.SelectSingleNode(query) == null;
        }

        /// <summary>
        /// The handler is detached while Mouse reads its values, so loading does not trigger a save
        /// of the user global document. It is reattached afterwards.
        /// </summary>
        private void Read2DMouse()
        {
            Mouse.PropertyChanged -= Mouse_PropertyChanged;
            Mouse.Read(Device);
            Mouse.PropertyChanged += Mouse_PropertyChanged;
        }

        /// <summary>
        /// Detaches the save handler during the read for the same reason as Read2DMouse.
        /// </summary>
        private void ReadOnScreenDisplay()
        {
            OnScreenDisplay.PropertyChanged -= OnScreenDisplay_PropertyChanged;
            OnScreenDisplay.Read(Device);
            OnScreenDisplay.PropertyChanged += OnScreenDisplay_PropertyChanged;
        }

        /// <summary>
        /// Settings here means the decimal separator. Assigning it may write back through
        /// WriteDecimalSeparatorProperty.
        /// </summary>
        private void ReadSettings()
        {
            DecimalSeparator = ReadDecimalSeparator();
        }

        /// <summary>
        /// Each dialog is used only when its SyncFunctionID is non-empty and nonzero and its UseApp
        /// node is present with text "true" in any letter case. Non-numeric SyncFunctionID text
        /// makes Convert.ToInt32 throw.
        /// </summary>
        private void ReadUseAppDialog()
        {
            XmlNode useAppNode = XMLDocs.SelectSingleNode("//UI/AdvancedSettings/UseApp");
            XmlNode syncfunctionNode = XMLDocs.SelectSingleNode("//UI/AdvancedSettings/SyncFunctionID");

            if (string.IsNullOrEmpty(syncfunctionNode?.InnerText) || (useAppNode == null))
            {
                UseAppAdvancedSettingsDialog = false;
            }
            else
            {
                AdvancedSettingsDialogFunctionID = Convert.ToInt32(syncfunctionNode.InnerText);
                string useAppAdvancedSettingsDialog = useAppNode.InnerText.ToLower();
                UseAppAdvancedSettingsDialog = AdvancedSettingsDialogFunctionID != 0 && useAppAdvancedSettingsDialog == "true";
            }

            useAppNode = XMLDocs.SelectSingleNode("//UI/ButtonMappingEditor/UseApp");
            syncfunctionNode = XMLDocs.SelectSingleNode("//UI/ButtonMappingEditor/SyncFunctionID");
            if (string.IsNullOrEmpty(syncfunctionNode?.InnerText) || (useAppNode == null))
            {
                UseAppButtonMappingDialog = false;
            }
            else
            {
                ButtonMappingDialogFunctionID = Convert.ToInt32(syncfunctionNode.InnerText);
                string useAppButtonMappingDialog = useAppNode.InnerText.ToLower();
                UseAppButtonMappingDialog = ButtonMappingDialogFunctionID != 0 && useAppButtonMappingDialog == "true";
            }
        }

        /// <summary>
        /// Any Mouse property change saves the user global document.
        /// </summary>
        private void Mouse_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            XMLDocs.SaveUserGlobalDocument();
        }

        private void OnScreenDisplay_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            XMLDocs.SaveUserGlobalDocument();
        }

        /// <summary>
        /// A global setting takes precedence over the one in the button user document. No node
        /// gives SystemDefault; otherwise the node text is converted to the enum.
        /// </summary>
        private NumericDecimalSeparator ReadDecimalSeparator()
        {
            XmlUserProfile profile = UserButtonsDoc;
            string query = MakeDecimalSeparatorQuery(Device);
            XmlNode node = (XMLDocs.SelectSingleGlobalNode(query) ?? XMLDocs.SelectSingleNode(profile, query));
            if (node == null)
            {
                return NumericDecimalSeparator.SystemDefault;
            }

            return node.InnerText.ToEnum<NumericDecimalSeparator>();
        }

        /// <summary>
        /// Does nothing without a button user document or a device. An existing node with the same
        /// text is left alone, and a differing one is pruned. If the separator then equals the
        /// effective value, only the prune is saved. Otherwise a NumPadDotButton node is added
        /// under the device's Settings and the document is saved.
        /// </summary>
        private void WriteDecimalSeparatorProperty()
        {
            XmlUserProfile doc = UserButtonsDoc;
            if (doc == null || string.IsNullOrEmpty(Device))
                return;

            string separator = DecimalSeparator.ToString();
            string query = MakeDecimalSeparatorQuery(Device);
            XmlNode xn = doc.SelectSingleNode(query);
            if (xn != null)
            {
                if (separator != xn.InnerText)
                {
                    xn.Prune();
                }
                else
                {
                    return;
                }
            }

            if (DecimalSeparator == ReadDecimalSeparator())
            {
                if (xn != null)
                {
                    doc.Save();
                }
                return;
            }

            XmlNode deviceTag = doc.SelectSingleNode($"/*/Devices/Device[ID='{Device}']");
            if (deviceTag == null)
            {
                deviceTag = doc.AppendDeviceNode(Device);
            }
            xn = deviceTag.AppendChild("Settings/NumPadDotButton");
            xn.InnerText = separator;

            doc.Save();
        }

        /// <summary>
        /// 2D mice store the scale per device in the user global document. 3D mice store it in the
        /// user appcfg when a profile exists, and other products write nothing. Values use two
        /// decimals with the invariant culture: 1.234 is written as "1.23" and 1 as "1.00".
        /// </summary>
        private void WriteOverallScale(double value)
        {
            if (DeviceHelper.Is2DMouse(Product))
            {
                // Write to the user global.
                XmlNode node = XMLDocs.UserGlobal.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{Device}']/Settings/OverallScale");
                if (node == null)
                {
                    XmlNode deviceNode = XMLDocs.UserGlobal.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{Device}']");
                    if (deviceNode == null)
                    {
                        deviceNode = XMLDocs.UserGlobal.AppendDeviceNode(Device);
                    }
                    node = deviceNode.AppendChild("Settings/OverallScale");
                }
                node.InnerText = value.ToString("0.00", CultureInfo.InvariantCulture);

                // Save the modified setting.
                XMLDocs.UserGlobal.Save();
            }
            else if (DeviceHelper.Is3DMouse(Product) && ProfileExists)
            {
                // Write to the user appcfg.
                XmlNode node = XMLDocs.UserAppcfg.SelectSingleNode("/AppCfg/Settings/OverallScale");
                if (node == null)
                {
                    node = XMLDocs.UserAppcfg.AppendChild("/AppCfg/Settings/OverallScale");
                }
                node.InnerText = value.ToString("0.00", CultureInfo.InvariantCulture);

                // Save the modified setting.
                XMLDocs.SaveUserAppcfgDocument();
            }
        }

        /// <summary>
        /// Replaces the first child with the same node type and local name with a deep import of
        /// src, or appends the import when no child matches, and returns the imported node.
        /// Importing lets src come from another document.
        /// </summary>
        internal static XmlNode InsertOrOverwrite(XmlNode parent, XmlNode src)
        {
            XmlNode oldChild = null;
            foreach (XmlNode dst in parent.ChildNodes)
            {
                if (dst.NodeType == src.NodeType && src.LocalName == dst.LocalName)
                {
                    oldChild = dst;
                    break;
                }
            }
            XmlNode newChild = parent.OwnerDocument.ImportNode(src, true);
            if (oldChild != null)
            {
                parent.ReplaceChild(newChild, oldChild);
            }
            else
            {
                parent.AppendChild(newChild);
            }
            return newChild;
        }

        private string MakeDeviceQueryString(string element)
        {
            // Fills the {0} slot of the generic device query with the element path.
            return string.Format(MakeGenericDeviceQueryString(), element);
        }

        private string MakeGenericDeviceQueryString()
        {
            // The {0} token is used to held the query element.
            // The results of this query attribute will be in descending order of precedence, that is higher indices take precedence over lower ones.
            // Therefore, we need to give the composed string we return back to the {0} element value.
            // if the device is derived from base another, then that base devices element value is also returned - therefore the not(...) syntax below
            // ensures we do not return duplicates where the derived device and the base device have matching element values for that setting.


            // Build up the devices configuration query string.
            // It basically looks like this: "/*/Devices/Device[ID='modelId']/centerOn | /*/Devices/Device[ID='baseModelId']/centerOn[not(/*/Devices/Device[ID='modelId']/centerOn)]" where centerOn is the setting of interest.
            // Or if the device doesn't need the inheritance: "/*/Devices/Device[ID='modelId']/centerOn" where no inheritance is needed.
            string token = $"/*/Devices/Device[ID='{Device}']/" + "{0}";
            string baseDevice = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode($"/*/Devices/Device[ID='{Device}']/InheritsFromID")?.InnerText;
            string query;
            if (string.IsNullOrEmpty(baseDevice))
            {
                query = token;
            }
            else
            {
                string baseToken = $"/*/Devices/Device[ID='{baseDevice}']/" + "{0}[not(" + token + ")]";
                query = token + " | " + baseToken;
            }

            return query;
        }

        private void XMLDocs_UserAppCfgChanged(object sender, EventArgs e)
        {
            OnUserAppCfgChanged(e);
            // Also raises PropertyChanged for UserButtonsDoc, so bindings reread that document
            // after the appcfg changes.
            OnPropertyChanged("UserButtonsDoc");
        }

        private void XMLDocs_UserCommonCfgChanged(object sender, EventArgs e)
        {
            OnUserCommonCfgChanged(e);
        }

        private void XMLDocs_UserGlobalChanged(object sender, EventArgs e)
        {
            OnUserGlobalChanged(e);
        }
    }
}
