/*
 * The ready panel's view model turns the shared connected-device collection and its force-pair
 * state into the header, alert, image list, firmware versions, serial number and time estimate
 * shown before an update starts. No value is cached. Each property is computed from the model when
 * read, and OnModelChanged raises PropertyChanged for seven of them whenever the collection
 * changes, so bindings re-read them. The zero-device case drives the connection prompts and
 * images. The version, serial and firmware-difference properties report only when exactly one
 * device is connected and return null or false otherwise.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using ZenviZo.Models;

namespace ZenviZo.ViewModels
{
    public class ReadyPanelViewModel : PanelViewModelBase
    {
        public ReadyPanelViewModel(ConnectedDevices model, ProductID pid) : base(model, pid)
        {
            // Every add or remove in the device collection re-raises the property notifications
            // below, keeping the panel in step with connections.
            Model.CollectionChanged += OnModelChanged;
        }

        /// <summary>
        /// Gets the text to display in header section.
        /// </summary>
        public override string HeaderText
        {
            // The header depends only on ForcePair and not on the device count, which is why
            // OnModelChanged does not re-raise it.
            get => StringsExtension.GetString(
                Model.ForcePair ? "Panel_Title_UpdateAvailable" : "ReadyPanel_UpdateAvailable");
        }

        /// <summary>
        /// Gets the text to display in the alert area.
        /// </summary>
        public override string AlertText
        {
            get
            {
                // Stays null when two or more devices are connected, because neither branch below
                // runs in that case.
                string text = null;
                if (Model.Count == 0)
                {
                    text = string.Format(StringsExtension.GetString("Alert_PleaseConnect"), ProductName);
                    // In force-pair mode a second line names the receiver or receivers to connect.
                    // A ForcePairState with no case here, such as None, leaves only the trailing
                    // newline.
                    if (Model.ForcePair)
                    {
                        text += System.Environment.NewLine;

                        switch (Model.ForcePairState)
                        {
                            case ForcePairState.UR:
                                text += string.Format(StringsExtension.GetString("Alert_ForcePair_OneReceiver"), ProductIDHelper.GetProductNameFromPID(ProductID.UR));
                                break;
                            case ForcePairState.KBP:
                                text += string.Format(StringsExtension.GetString("Alert_ForcePair_OneReceiver"), ProductIDHelper.GetProductNameFromPID(ProductID.KBP_C668));
                                break;
                            case ForcePairState.Any:
                                text += string.Format(StringsExtension.GetString("Alert_ForcePair_TwoReceivers"), ProductIDHelper.GetProductNameFromPID(ProductID.UR), ProductIDHelper.GetProductNameFromPID(ProductID.KBP_C668));
                                break;
                        }
                    }
                }
                else if (Model.Count == 1)
                {
                    // With one device attached, the warning names every device that must stay
                    // connected: the product alone, the product plus one receiver, or the product
                    // plus both receivers for Any.
                    switch (Model.ForcePairState)
                    {
                        case ForcePairState.None:
                            text = string.Format(StringsExtension.GetString("Alert_DoNotDisconnect"), ProductName);
                            break;
                        case ForcePairState.UR:
                            text = string.Format(StringsExtension.GetString("Alert_DoNotDisconnect_TwoDevices"), ProductName, ProductIDHelper.GetProductNameFromPID(ProductID.UR));
                            break;
                        case ForcePairState.KBP:
                            text = string.Format(StringsExtension.GetString("Alert_DoNotDisconnect_TwoDevices"), ProductName, ProductIDHelper.GetProductNameFromPID(ProductID.KBP_C668));
                            break;
                        case ForcePairState.Any:
                            text = string.Format(StringsExtension.GetString("Alert_DoNotDisconnect_ThreeDevices"), ProductName, ProductIDHelper.GetProductNameFromPID(ProductID.UR), ProductIDHelper.GetProductNameFromPID(ProductID.KBP_C668));
                            break;
                    }
                }
                return text;
            }
        }

        /// <summary>
        /// Gets a list of device image resources to display and the order they must appear on screen.
        /// </summary>
        public override ObservableCollection<string> DeviceImageResources
        {
            get
            {
                ObservableCollection<string> resources = new();
                if (Model.Count == 0)
                {
                    // Only the listed product IDs map to an image. Any other ID leaves device
                    // null, and that null is still added to the list below.
                    string device = null;
                    switch (ProductID)
                    {
                        case ProductID.CMW:
                        case ProductID.CMPW:
                        case ProductID.CMPWL:
                        case ProductID.CMCW:
                            device = "/Resources/Connect_Device_CMPW.png";
                            break;

                        case ProductID.NPP:
                            device = "/Resources/Connect_Device_NPP.png";
                            break;
                    }

                    // The order of the Add calls is the on-screen order. For Any the list is
                    // receiver, plus, device, plus, keyboard receiver: five entries with the
                    // device in the middle.
                    switch (Model.ForcePairState)
                    {
                        case ForcePairState.UR:
                            resources.Add( device );
                            resources.Add("/Resources/PlusSymbol_150x26.png");
                            resources.Add("/Resources/Connect_Device_UR.png");
                            break;

                        case ForcePairState.KBP:
                            resources.Add(device);
                            resources.Add("/Resources/PlusSymbol_150x26.png");
                            resources.Add("/Resources/Connect_Device_KBP.png");
                            break;

                        case ForcePairState.Any:
                            resources.Add("/Resources/Connect_Device_UR.png");
                            resources.Add("/Resources/PlusSymbol_20x20.png");
                            resources.Add(device);
                            resources.Add("/Resources/PlusSymbol_20x20.png");
                            resources.Add("/Resources/Connect_Device_KBP.png");
                            break;

                        default:
                            resources.Add(device);
                            break;
                    }
                }
                // Once any device is connected nothing is added, so the base class's image list is
                // used. With zero devices at least one entry is always added, so there is no
                // fallback in that case.
                return (resources.Count > 0) ? resources : base.DeviceImageResources;
            }
        }

        /// <summary>
        /// Gets the installed firmware version for the connected device if applicable.
        /// </summary>
        public string DeviceInstalledFirmware
        {
            // Converts the installed Bcd for display; returns null unless exactly one device is
            // connected.
            get => (Model.Count == 1) ? ConvertBcdToVersionString(Model[0].Bcd) : null;
        }

        /// <summary>
        /// Gets the new firmware version for the connected device if applicable.
        /// </summary>
        public string DeviceNewFirmware
        {
            get => (Model.Count == 1) ? ConvertBcdToVersionString(Model[0].FirmwareBcd) : null;
        }

        /// <summary>
        /// Gets the serial number of the connected device if connected or blank otherwise.
        /// </summary>
        public string DeviceSerialNumber
        {
            get => (Model.Count == 1) ? Model[0].SerialNumber : null;
        }

        /// <summary>
        /// Gets the instructional text to display.
        /// </summary>
        public override string Message
        {
            get
            {
                if (Model.Count > 0)
                {
                    // The firmware time is counted only when an update is actually needed. For
                    // example, an UpdateTime of 30 with different firmware and ForcePair gives 35
                    // seconds; matching firmware with ForcePair gives 5. With several devices
                    // IsFirmwareDifferent is false, so only the pairing time, if any, remains.
                    int seconds = (IsFirmwareDifferent ? Model[0].UpdateTime : 0);
                    if (Model.ForcePair)
                    {
                        seconds += 5; // Add more time for pairing
                    }

                    return string.Format(StringsExtension.GetString("ReadyPanel_UpdateTime"), seconds);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets boolean determining if the device exists and has different firmware than the deployed firmware..
        /// </summary>
        public bool IsFirmwareDifferent
        {
            // False unless exactly one device is connected, so an unchanged or ambiguous device
            // never counts as needing an update.
            get => (Model.Count == 1) ? (Model[0].Bcd != Model[0].FirmwareBcd) : false;
        }

        /// <summary>
        /// Raises the seven properties that read the device collection. HeaderText is left out
        /// because it does not depend on the collection.
        /// </summary>
        private void OnModelChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(AlertText));
            OnPropertyChanged(nameof(DeviceImageResources));
            OnPropertyChanged(nameof(DeviceInstalledFirmware));
            OnPropertyChanged(nameof(DeviceNewFirmware));
            OnPropertyChanged(nameof(DeviceSerialNumber));
            OnPropertyChanged(nameof(IsFirmwareDifferent));
            OnPropertyChanged(nameof(Message));
        }
    }
}
