/*
 * A button-editor dialog for one device, built on BaseEditor. At run time it binds to
 * App.ViewModel and shows the current product's picture. It reloads button text, action and 16×16
 * image from the active profile. When a button is assigned, it adds the Devices, Device,
 * ButtonBank and Button path to the user buttons XML where missing, saves the document, and then
 * updates the in-memory button. A device change refreshes the picture, or closes the dialog with
 * OK when the product id is empty. Dispose removes the view-model subscription that the
 * constructor added.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;

namespace BriteZa.SmartUi
{
    internal class DeviceButtonEditor : BaseEditor
    {
        private System.ComponentModel.IContainer components;

        public DeviceButtonEditor()
        {
            InitializeComponent();
            // In design mode only InitializeComponent runs, so no bindings or subscriptions are
            // made there.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                this.SuspendLayout();
                // The binding never writes back, and Format inverts the value, so the Defaults
                // button is visible only while IsDefaultButtonCfg is false.
                var bind = new Binding(nameof(Visible), App.ViewModel, nameof(ViewModel.IsDefaultButtonCfg), true, DataSourceUpdateMode.Never);
                bind.Format += (sender, e) => e.Value = !(bool)e.Value;
                DefaultsButton.DataBindings.Add(bind);
                this.ResumeLayout(false);
                DataBindings.Add(nameof(ReadOnly), App.ViewModel, nameof(ViewModel.ReadOnly));
                // Removed again in Dispose; without that, the view model would keep a reference to
                // this closed form.
                App.ViewModel.DeviceChanged += ViewModel_DeviceChanged;
                SetDeviceData();
            }
        }

        protected System.Windows.Forms.PictureBox CurrentDevicePicture;

        public PictureBox DevicePicture { get => CurrentDevicePicture; }

        protected static async Task AssignImageAsync(UIButtonData buttonData, Stream stream, System.Drawing.SizeF size)
        {
            buttonData.Image = await BriteZa.SVG.Image.FromStreamAsync(stream, size);
        }

        protected override Task UpdateViewFromProfileAsync()
        {
            // The base task is included in the result, so callers await the base work together
            // with the image loads.
            var t = base.UpdateViewFromProfileAsync();
            ProfileData profile = App.Profile.Data;
            if (profile == null || ButtonData == null)
            {
                return t;
            }
            // Loads run concurrently, and Task.WhenAll faults if any single load faults.
            var tasks = new List<Task>() { t };
            var sz = new System.Drawing.SizeF(16.0f, 16.0f);
            for (int i = 0; i < ButtonData.Length; i++)
            {
                // Each UI button is looked up in the profile by V3DKID; when the lookup gives
                // null, ActionID, Text and the image stream are all passed on as null.
                string btn = ButtonData[i].V3DKID;
                ButtonData btnData = profile.GetButton(btn);
                ButtonData[i].ActionID = btnData?.ActionID;
                ButtonData[i].Text = btnData?.Text;
                tasks.Add(AssignImageAsync(ButtonData[i], btnData?.ImageStream, sz));
            }
            return Task.WhenAll(tasks);
        }

        protected override void AssignButtonAction(AssignButtonActionArgs data)
        {
            // CurrentButton indexes ButtonData, so it must be a valid index into that array when
            // this runs.
            UIButtonData buttonData = ButtonData[CurrentButton];

            //
            // Add a Devices node, if it doesn't already exist
            //
            XmlNode deviceRootNode = UserButtonsDoc.DocumentElement.SelectSingleNode($"//Devices");
            // The search matches a Devices element anywhere in the document, but a new one is
            // always appended directly under the root.
            if (deviceRootNode == null)
            {
                deviceRootNode = UserButtonsDoc.CreateNode(XmlNodeType.Element, "Devices", null);
                UserButtonsDoc.DocumentElement.AppendChild(deviceRootNode);
            }

            //
            // Add a device node, if it doesn't already exist
            //
            string rootDeviceKey = buttonData.DeviceID;
            XmlNode deviceNode = UserButtonsDoc.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{rootDeviceKey}']");
            // A device is matched by an ID child equal to the button's DeviceID and created under
            // Devices when missing.
            if (deviceNode == null)
            {
                deviceNode = UserButtonsDoc.CreateDeviceNode(rootDeviceKey);
                deviceRootNode.AppendChild(deviceNode);
            }

            //
            // Add a bank node, if it doesn't already exist
            //
            XmlNode buttonBankNode = deviceNode.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "ButtonBank[ID={0:V}]", ButtonBank));
            if (buttonBankNode == null)
            {
                string insertXML;
                // The Default bank is marked Default="true" and named by a string key. Other banks
                // have their ID escaped as XML text, and a name is added only in edit mode when
                // the view model holds a non-blank one for that bank.
                if (ButtonBank == "Default")
                {
                    insertXML =
                        $@"<ButtonBank Default=""true""><Name>STR_DEFAULT_BUTTONBANK</Name><ID>Default</ID></ButtonBank>";
                }
                else
                {
                    if (CmdLineArgs.Edit && App.ViewModel.ButtonBanks.TryGetValue(ButtonBank, out string name) && !string.IsNullOrWhiteSpace(name))
                    {
                        insertXML =
                            $@"<ButtonBank><ID>{SecurityElement.Escape(ButtonBank)}</ID><Name>{SecurityElement.Escape(name)}</Name></ButtonBank>";
                    }
                    else
                    {
                        insertXML =
                            $@"<ButtonBank><ID>{SecurityElement.Escape(ButtonBank)}</ID></ButtonBank>";
                    }
                }
                // ReadNode parses the fragment into a node owned by UserButtonsDoc, which is
                // needed before it can be appended to that document.
                buttonBankNode = UserButtonsDoc.ReadNode(XmlReader.Create(new StringReader(insertXML)));
                deviceNode.AppendChild(buttonBankNode);
            }

            //
            // Add an input/output node if none already exists
            //
            XmlNode buttonNode = buttonBankNode.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "Button[Input/ActionID={0:V} or Input/ActionID={1:V}]", buttonData.ButtonID, buttonData.V3DKID));
            // An existing Button keyed by either ButtonID or V3DKID is reused rather than
            // duplicated.
            if (buttonNode == null)
            {
                string insertXml = $@"<Button><Input><ActionID>{buttonData.V3DKID}</ActionID></Input><Output><ActionID></ActionID></Output></Button>";
                buttonNode = UserButtonsDoc.ReadNode(XmlReader.Create(new StringReader(insertXml)));
                buttonBankNode.AppendChild(buttonNode);
            }

            // Rewrites the input key to V3DKID, so an entry matched by ButtonID is converted to
            // the V3DKID key.
            buttonNode["Input"]["ActionID"].InnerText = buttonData.V3DKID;
            buttonNode["Output"]["ActionID"].InnerText = data.ActionID;
            // The ReadOnly attribute is only ever added here, never removed.
            if (buttonData.ReadOnly)
            {
                ((XmlElement)buttonNode).SetAttribute("ReadOnly", "true");
            }
            // The old action is read before buttonData.ActionID is overwritten below, so this step
            // must come before those assignments.
            string oldAction = buttonData.ActionID;
            RemoveButtonAction(oldAction);

            // Saved before the in-memory update, so if Save throws the displayed button keeps its
            // old data.
            UserButtonsDoc.Save();

            buttonData.Image = data.Image;
            buttonData.ActionID = data.ActionID;
            buttonData.DescriptionText = data.DescriptionText;
            buttonData.Text = data.Text;
        }

        /// <summary>
        /// An overridable hook for device changes; this version only refreshes the product picture.
        /// </summary>
        protected virtual void OnDeviceChanged(DeviceChangedEventArgs eventArgs)
        {
            this.SetDeviceData();
        }

        private void SetDeviceData()
        {
            CurrentDevicePicture.BackgroundImage = DeviceHelper.GetProductPicture(App.ViewModel.Product);
        }

        private void DeviceSelectionFlyout_DeviceSelected(object sender, DeviceSelectEventArgs e)
        {
            // Sets the view model's product to the PID of the selected node.
            App.ViewModel.Product = e.Node.PID;
        }

        private void ViewModel_DeviceChanged(object sender, DeviceChangedEventArgs eventArgs)
        {
            // An empty product id closes the dialog with OK instead of refreshing the picture.
            if (string.IsNullOrEmpty(eventArgs.ProductId))
            {
                Close(DialogResult.OK);
                return;
            }
            OnDeviceChanged(eventArgs);
        }

        protected override void Dispose(bool disposing)
        {
            // The unsubscribe runs only on explicit disposal, not from a finalizer.
            if (disposing) 
            {
                App.ViewModel.DeviceChanged -= ViewModel_DeviceChanged;
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceButtonEditor));
            this.CurrentDevicePicture = new System.Windows.Forms.PictureBox();
            BottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurrentDevicePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // CurrentDevicePicture
            // 
            this.CurrentDevicePicture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CurrentDevicePicture.BackColor = System.Drawing.Color.Transparent;
            this.CurrentDevicePicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CurrentDevicePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CurrentDevicePicture.Location = new System.Drawing.Point(596, 41);
            this.CurrentDevicePicture.Name = "CurrentDevicePicture";
            this.CurrentDevicePicture.Size = new System.Drawing.Size(200, 120);
            this.CurrentDevicePicture.TabIndex = 30;
            this.CurrentDevicePicture.TabStop = false;
            // 
            // DeviceButtonEditor
            // 
            this.ClientSize = new System.Drawing.Size(812, 635);
            this.Controls.Add(this.CurrentDevicePicture);
            this.Name = "DeviceButtonEditor";
            BottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.CurrentDevicePicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
