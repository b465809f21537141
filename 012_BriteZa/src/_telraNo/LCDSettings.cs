/*
 * A settings panel for one LCD device that keeps three preferences (intensity 0–100, a button
 * style chosen from three radio buttons, a text size chosen from two) in the shared user XML
 * document, under the Device entry whose ProductID matches productID. When the form loads,
 * LoadConfig builds any missing Devices/Device/Settings nodes and fills the controls. Each value
 * comes from the user document, or else from the default document. The change handlers write a
 * value only when it differs from the default document and remove it when it matches, so the user
 * document holds only overrides. Every change is saved at once through SaveSettings. Listeners are
 * detached while controls are set from code.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

namespace _telraNo
{
    /// <summary>
    /// This form is a user-level extended settings panel for the SP3 LCD
    /// </summary>
    /// <remarks>
    /// The settings made here are configurations for SmartUI; not the LCD itself.
    /// </remarks>
    public class LCDSettings : SingleBorderPanel
    {
        // knowing the product id and awareness of limitations makes for one less (not so) ugly thing
        private const string productID = "c633";

        // configuration nodes
        private const string device = "Devices/Device[ProductID='" + productID + "']";
        /// <summary>
        /// XPath paths relative to the document element; each setting is a child of Settings, and
        /// the predicate picks the Device whose ProductID text equals productID.
        /// </summary>
        private const string settings = "Devices/Device[ProductID='" + productID + "']/Settings";
        private const string intensity = "Devices/Device[ProductID='" + productID + "']/Settings/LCDIntensity";
        private const string buttonStyle = "Devices/Device[ProductID='" + productID + "']/Settings/ButtonStyle";
        private const string textSize = "Devices/Device[ProductID='" + productID + "']/Settings/TextSize";

        // provides a mapping for the button style option control senders
        private readonly Dictionary<string, FlatRadioButton> buttonStyleButtons;

        // provides a mapping for the text size option control senders
        private readonly Dictionary<string, FlatRadioButton> textSizeButtons;

        #region Designer Component Declarations
        /// <summary>
        /// Controls created and placed by InitializeComponent.
        /// </summary>
        private NoSelectButton CloseButton;
        private NoSelectButton MinimizeBtn;
        private Panel LayoutOptionsPanel;
        private FlatRadioButton IconsOnly;
        private FlatRadioButton TextOnly;
        private FlatRadioButton IconsAndText;
        private Label IconsOnlyLabel;
        private Label TextOnlyLabel;
        private Label IconsAndTextLabel;
        private Label LayoutOptionsLabel;
        private Label TextSizeLabel;
        private Panel TextSizePanel;
        private FlatRadioButton Small;
        private FlatRadioButton Large;
        private Label SmallLabel;
        private Label LargeLabel;
        private Label FormNameLabel;
        private SpeedSliderControl LCDIntensity;
        private Label BrightnessLabel;
        private NoSelectButton OK;
        private NoSelectButton Defaults;
        private Panel SeparatorLine;
        private Panel SeparatorLine1;
        #endregion

        /// <summary>
        /// Node for holding various settings
        /// </summary>
        private XmlNode settingsNode { get { return XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(settings); } }

        /// <summary>
        /// Node for holding the LCD intesity value
        /// </summary>
        private XmlNode intensityNode { get { return XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(intensity); } }

        /// <summary>
        /// Node for holding the soft button layout style
        /// </summary>
        private XmlNode buttonStyleNode { get { return XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(buttonStyle); } }

        /// <summary>
        /// Node for holding the soft button fonf size
        /// </summary>
        private XmlNode textSizeNode { get { return XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(textSize); } }
        
        /// <summary>
        /// Set by CreateNode whenever a node is appended; only LoadConfig reads it, to save once if
        /// it had to build missing structure.
        /// </summary>
        private bool requireSaving = false;

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips disposing it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// LCD Settings Constructor
        /// </summary>
        public LCDSettings()
        {
            // Must run first: the sizing below reads OK and Defaults, and the dictionaries read
            // control Names.
            InitializeComponent();
            using (Graphics g = this.CreateGraphics())
            {
                // Width is the measured text plus 60 px padding; text measuring 30 px gives a 90
                // px button.
                OK.Width = (int)g.MeasureString(OK.Text, OK.Font).Width + 60;
                // Right-aligns OK at x = 470; a 90 px button lands at x = 380.
                OK.Location = new Point(470 - OK.Width, OK.Location.Y);

                Defaults.Width = (int)g.MeasureString(Defaults.Text, Defaults.Font).Width + 60;
                // Places Defaults 10 px left of OK; with OK at 380 and Defaults 155 wide, it lands
                // at x = 215.
                Defaults.Location = new Point(OK.Location.X - Defaults.Width - 10, OK.Location.Y);
            }
            // Keys are control Names, which are also the exact strings stored in the XML, so
            // stored text maps straight to a button; Label_Click relies on labels being named
            // button name + "Label".
            buttonStyleButtons = new Dictionary<string, FlatRadioButton>() { { IconsOnly.Name, IconsOnly }, { TextOnly.Name, TextOnly }, { IconsAndText.Name, IconsAndText } };
            textSizeButtons = new Dictionary<string, FlatRadioButton>() { { Small.Name, Small }, { Large.Name, Large } };
        }

        /// <summary>
        /// re-loads the panel settings design controls
        /// </summary>
        public void ReloadConfig()
        {
            // Stops the radio handlers from writing and saving while buttons are checked from
            // config.
            RemoveChangedChecking();
            
            // load the LCD intensity setting
            XmlNode configNode = intensityNode;
            if (configNode != null)
            {
                // Convert.ToInt32 throws on non-numeric text, and nothing here catches it.
                int intensity = Convert.ToInt32(configNode.InnerText);
                // An out-of-range value such as 150 leaves the slider unchanged; calling the
                // handler then rewrites the node with the slider's current value, or removes it if
                // that equals the default.
                if (intensity >= 0 && intensity <= 100)
                    LCDIntensity.Value = intensity;
                else
                    LCDIntensity_SliderValueChanged(LCDIntensity, null);
            }

            // load the soft button layout option
            configNode = buttonStyleNode;
            if (configNode != null)
            {
                // Unknown text such as "Huge" is replaced: the handler runs for the currently
                // checked button, which rewrites or removes the node; if no button is checked,
                // nothing changes.
                if (buttonStyleButtons.ContainsKey(configNode.InnerText))
                    buttonStyleButtons[configNode.InnerText].Checked = true;
                else
                {
                    foreach (FlatRadioButton button in buttonStyleButtons.Values)
                        if (button.Checked)
                            ButtonStyle_CheckedChanged(button, null);
                }
            }

            // load the soft button text size options
            configNode = textSizeNode;
            if (configNode != null)
            {
                // Same repair pattern as the button style above.
                if (textSizeButtons.ContainsKey(configNode.InnerText))
                    textSizeButtons[configNode.InnerText].Checked = true;
                else
                {
                    foreach (FlatRadioButton button in textSizeButtons.Values)
                        if (button.Checked)
                            TextSize_CheckedChanged(button, null);
                }
            }
            // Reattaches exactly as many handlers as were removed, so each button keeps the
            // subscription count it had.
            AddChangedChecking();
        }

        /// <summary>
        /// Loads the panel settings and design controls
        /// </summary>
        private void LoadConfig()
        {
            // Cleared so that only nodes created during this call trigger the save at the end.
            requireSaving = false;
            // Builds the path one level at a time so the settings handlers always find a parent.
            XmlNode devicesNode = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode("Devices");
            if (devicesNode == null)
                devicesNode = CreateNode("Devices", XMLDocs.globalUserDoc.DocumentElement);
            XmlNode deviceNode = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(device);
            if (deviceNode == null)
            {
                // A new Device gets Name, ProductID, VendorID and InheritsFrom, each copied from
                // the default document when present and otherwise from a literal fallback.
                deviceNode = CreateNode("Device", devicesNode);
                XmlNode defaultNameNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(device + "/Name");
                XmlNode nameNode = CreateNode("Name", deviceNode);
                nameNode.InnerText = (defaultNameNode != null) ? defaultNameNode.InnerText : "SP3";
                XmlNode idNode = CreateNode("ProductID", deviceNode);
                idNode.InnerText = productID;
                defaultNameNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(device + "/VendorID");
                XmlNode vendorNode = CreateNode("VendorID", deviceNode);
                vendorNode.InnerText = (defaultNameNode != null) ? defaultNameNode.InnerText : "256f";
                defaultNameNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(device + "/InheritsFrom");
                XmlNode inheritsNode = CreateNode("InheritsFrom", deviceNode);
                inheritsNode.InnerText = (defaultNameNode != null) ? defaultNameNode.InnerText : "Standard 3D Mouse";
            }
            XmlNode configNode = settingsNode;
            if (configNode == null)
            {
                // Created empty so later CreateNode calls in the handlers have a parent.
                configNode = CreateNode("Settings", deviceNode);
                configNode.InnerText = string.Empty;
            }

            RemoveChangedChecking();

            // load the LCD intensity setting
            configNode = intensityNode;
            // Falls back to the default document; if neither has the value, the slider keeps its
            // designer value of 100.
            if (configNode == null)
                configNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(intensity);
            // Unlike ReloadConfig, the value is assigned here without the 0–100 check.
            if (configNode != null)
                LCDIntensity.Value = Convert.ToInt32(configNode.InnerText);

            // load the soft button layout option
            configNode = buttonStyleNode;
            if (configNode == null)
                configNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(buttonStyle);
            // Only a Name found in the dictionary checks a button; otherwise the designer
            // selection stays.
            if (configNode != null && buttonStyleButtons.ContainsKey(configNode.InnerText))
                buttonStyleButtons[configNode.InnerText].Checked = true;

            // load the soft button text size options
            configNode = textSizeNode;
            if (configNode == null)
                configNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(textSize);
            if (configNode != null && textSizeButtons.ContainsKey(configNode.InnerText))
                textSizeButtons[configNode.InnerText].Checked = true;
            AddChangedChecking();

            // On a first run against an empty user document, Devices, Device and Settings are
            // created, so the file is written once here.
            if (requireSaving)
                SaveSettings();
        }

        /// <summary>
        /// Creates the corresponding configuration node
        /// </summary>
        private XmlNode CreateNode(string nodeName, XmlNode parent)
        {
            // The node comes from the user document so it can be appended to a parent from that
            // same document; AppendChild rejects nodes from another document.
            XmlNode newNode = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, nodeName, null);
            parent.AppendChild(newNode);
            requireSaving = true;
            return newNode;
        }
        
        /// <summary>
        /// Adds the change listeners to the design controls
        /// </summary>
        private void AddChangedChecking()
        {
            // Paired with RemoveChangedChecking, so subscribing here restores rather than doubles
            // the designer-wired handlers.
            foreach (string control in buttonStyleButtons.Keys)
                buttonStyleButtons[control].CheckedChanged += new EventHandler(ButtonStyle_CheckedChanged);
            foreach (string control in textSizeButtons.Keys)
                textSizeButtons[control].CheckedChanged += new EventHandler(TextSize_CheckedChanged);
        }
        
        /// <summary>
        /// Removes the change listeners from the design controls
        /// </summary>
        private void RemoveChangedChecking()
        {
            foreach (string control in buttonStyleButtons.Keys)
                buttonStyleButtons[control].CheckedChanged -= new EventHandler(ButtonStyle_CheckedChanged);
            foreach (string control in textSizeButtons.Keys)
                textSizeButtons[control].CheckedChanged -= new EventHandler(TextSize_CheckedChanged);
        }
        
        /// <summary>
        /// Saves all changes to the user configuration file, and tells SmartUI to refresh
        /// </summary>
        private void SaveSettings()
        {
            // Every change is persisted immediately, so the form has nothing pending when it
            // closes.
            App.MainPanel.SaveGlobalUserXML();
        }
        
        #region Form and Control Event Handlers
        private void LCDSettings_Load(object sender, EventArgs e)
        {
            // Fills the controls before the panel is shown.
            LoadConfig();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Also wired to OK; since every change is already saved, OK only closes.
            Close();
        }

        private void LCDSettings_MouseDown(object sender, MouseEventArgs e)
        {
            // Passes the mouse-down to the base class; it is wired to the form, the panels and the
            // header labels.
            BaseMouseDown(sender, e);
        }
        
        private void Defaults_Click(object sender, EventArgs e)
        {
            // Skipped when no Settings node exists, because then there are no overrides to remove.
            if (settingsNode != null)
            {
                XmlNode configNode = null;
                configNode = intensityNode;
                if (configNode != null)
                    configNode.ParentNode.RemoveChild(configNode);
                configNode = buttonStyleNode;
                if (configNode != null)
                    configNode.ParentNode.RemoveChild(configNode);
                configNode = textSizeNode;
                if (configNode != null)
                    configNode.ParentNode.RemoveChild(configNode);
                // After the overrides are removed and saved, LoadConfig finds no user values and
                // shows the default document's values; its detached listeners keep the radio
                // buttons from writing them back.
                SaveSettings();
                LoadConfig();
            }
        }
        
        private void Label_Click(object sender, EventArgs e)
        {
            // "IconsOnlyLabel" becomes the key "IconsOnly"; checking that button then runs the
            // normal CheckedChanged path.
            string name = (sender as Control).Name.Replace("Label", "");
            if (buttonStyleButtons.ContainsKey(name))
                buttonStyleButtons[name].Checked = true;
            else if (textSizeButtons.ContainsKey(name))
                textSizeButtons[name].Checked = true;
        }
        
        /// <summary>
        /// Both the button being unchecked and the one being checked raise this event; only the
        /// checked one acts.
        /// </summary>
        private void ButtonStyle_CheckedChanged(object sender, EventArgs e)
        {
            FlatRadioButton button = (sender as FlatRadioButton);
            if (button != null && button.Checked)
            {
                XmlNode configNode = buttonStyleNode;
                XmlNode defaultValueNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(buttonStyle);
                // With a default of "IconsOnly", choosing TextOnly writes "TextOnly"; choosing
                // IconsOnly again removes the override.
                if (defaultValueNode == null || defaultValueNode.InnerText != button.Name)
                {
                    // Relies on the Settings node that LoadConfig guarantees.
                    if (configNode == null)
                        configNode = CreateNode("ButtonStyle", settingsNode);
                    configNode.InnerText = button.Name;
                }
                else if (configNode != null && settingsNode != null)
                    configNode.ParentNode.RemoveChild(configNode);
                // Saves on every checked change, even when the document ended up unchanged.
                SaveSettings();
            }
        }
        
        /// <summary>
        /// Same override-or-remove logic as ButtonStyle_CheckedChanged, for the TextSize node.
        /// </summary>
        private void TextSize_CheckedChanged(object sender, EventArgs e)
        {
            FlatRadioButton button = (sender as FlatRadioButton);
            if (button != null && button.Checked)
            {
                XmlNode configNode = textSizeNode;
                XmlNode defaultValueNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(textSize);
                if (defaultValueNode == null || defaultValueNode.InnerText != button.Name)
                {
                    if (configNode == null)
                        configNode = CreateNode("TextSize", settingsNode);
                    configNode.InnerText = button.Name;
                }
                else if (configNode != null && settingsNode != null)
                    configNode.ParentNode.RemoveChild(configNode);
                SaveSettings();
            }
        }
        
        /// <summary>
        /// No Checked guard here: every slider change writes or removes the override and saves.
        /// </summary>
        private void LCDIntensity_SliderValueChanged(object sender, EventArgs e)
        {
            XmlNode configNode = intensityNode;
            XmlNode defaultValueNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(intensity);
            // The comparison is on strings: a default of "80" with the slider at 80 matches, so
            // the override is removed.
            if (defaultValueNode == null || defaultValueNode.InnerText != LCDIntensity.Value.ToString())
            {
                if (configNode == null)
                    configNode = CreateNode("LCDIntensity", settingsNode);
                configNode.InnerText = LCDIntensity.Value.ToString();
            }
            else if (configNode != null && settingsNode != null)
                configNode.ParentNode.RemoveChild(configNode);
            SaveSettings();
        }
        #endregion

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            // Called by the form's disposal; the components container is released only on explicit
            // dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CloseButton = new _telraNo.NoSelectButton();
            this.MinimizeBtn = new _telraNo.NoSelectButton();
            this.LayoutOptionsPanel = new System.Windows.Forms.Panel();
            this.IconsOnly = new _telraNo.FlatRadioButton();
            this.TextOnly = new _telraNo.FlatRadioButton();
            this.IconsAndText = new _telraNo.FlatRadioButton();
            this.IconsOnlyLabel = new System.Windows.Forms.Label();
            this.TextOnlyLabel = new System.Windows.Forms.Label();
            this.IconsAndTextLabel = new System.Windows.Forms.Label();
            this.LayoutOptionsLabel = new System.Windows.Forms.Label();
            this.TextSizeLabel = new System.Windows.Forms.Label();
            this.TextSizePanel = new System.Windows.Forms.Panel();
            this.Small = new _telraNo.FlatRadioButton();
            this.Large = new _telraNo.FlatRadioButton();
            this.SmallLabel = new System.Windows.Forms.Label();
            this.LargeLabel = new System.Windows.Forms.Label();
            this.FormNameLabel = new System.Windows.Forms.Label();
            this.LCDIntensity = new _telraNo.SpeedSliderControl();
            this.BrightnessLabel = new System.Windows.Forms.Label();
            this.OK = new _telraNo.NoSelectButton();
            this.Defaults = new _telraNo.NoSelectButton();
            this.SeparatorLine = new System.Windows.Forms.Panel();
            this.SeparatorLine1 = new System.Windows.Forms.Panel();
            this.LayoutOptionsPanel.SuspendLayout();
            this.TextSizePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.HoverImage = global::_telraNo.Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = global::_telraNo.Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new System.Drawing.Point(472, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.OwnerDrawText = null;
            this.CloseButton.RegularImage = global::_telraNo.Resource.SmartUI_BTN_Close;
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 50;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MinimizeBtn.HoverImage = global::_telraNo.Resource.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = global::_telraNo.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.Location = new System.Drawing.Point(443, 5);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.OwnerDrawText = null;
            this.MinimizeBtn.RegularImage = global::_telraNo.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            this.MinimizeBtn.TabIndex = 49;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new System.EventHandler(this.MinimizeBtn_Click);
            // 
            // LayoutOptionsPanel
            // 
            this.LayoutOptionsPanel.BackColor = System.Drawing.Color.Transparent;
            this.LayoutOptionsPanel.Controls.Add(this.IconsOnly);
            this.LayoutOptionsPanel.Controls.Add(this.TextOnly);
            this.LayoutOptionsPanel.Controls.Add(this.IconsAndText);
            this.LayoutOptionsPanel.Controls.Add(this.IconsOnlyLabel);
            this.LayoutOptionsPanel.Controls.Add(this.TextOnlyLabel);
            this.LayoutOptionsPanel.Controls.Add(this.IconsAndTextLabel);
            this.LayoutOptionsPanel.Location = new System.Drawing.Point(31, 226);
            this.LayoutOptionsPanel.Name = "LayoutOptionsPanel";
            this.LayoutOptionsPanel.Size = new System.Drawing.Size(205, 75);
            this.LayoutOptionsPanel.TabIndex = 65;
            this.LayoutOptionsPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // IconsOnly
            // 
            this.IconsOnly.Location = new System.Drawing.Point(0, 0);
            this.IconsOnly.Name = "IconsOnly";
            this.IconsOnly.Size = new System.Drawing.Size(14, 14);
            this.IconsOnly.TabIndex = 0;
            this.IconsOnly.Tag = "0";
            this.IconsOnly.CheckedChanged += new System.EventHandler(this.ButtonStyle_CheckedChanged);
            // 
            // TextOnly
            // 
            this.TextOnly.Location = new System.Drawing.Point(0, 24);
            this.TextOnly.Name = "TextOnly";
            this.TextOnly.Size = new System.Drawing.Size(14, 14);
            this.TextOnly.TabIndex = 1;
            this.TextOnly.Tag = "1";
            this.TextOnly.CheckedChanged += new System.EventHandler(this.ButtonStyle_CheckedChanged);
            // 
            // IconsAndText
            // 
            this.IconsAndText.Location = new System.Drawing.Point(0, 48);
            this.IconsAndText.Name = "IconsAndText";
            this.IconsAndText.Size = new System.Drawing.Size(14, 14);
            this.IconsAndText.TabIndex = 2;
            this.IconsAndText.Tag = "2";
            this.IconsAndText.CheckedChanged += new System.EventHandler(this.ButtonStyle_CheckedChanged);
            // 
            // IconsOnlyLabel
            // 
            this.IconsOnlyLabel.BackColor = System.Drawing.Color.Transparent;
            this.IconsOnlyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.IconsOnlyLabel.ForeColor = System.Drawing.Color.Black;
            this.IconsOnlyLabel.Location = new System.Drawing.Point(24, 0);
            this.IconsOnlyLabel.Name = "IconsOnlyLabel";
            this.IconsOnlyLabel.Size = new System.Drawing.Size(181, 14);
            this.IconsOnlyLabel.TabIndex = 4;
            this.IconsOnlyLabel.Tag = "0";
            this.IconsOnlyLabel.Text = EmbeddedResources.GetString("ButtonStyle_IconsOnly");
            this.IconsOnlyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.IconsOnlyLabel.Click += new System.EventHandler(this.Label_Click);
            this.IconsOnlyLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // TextOnlyLabel
            // 
            this.TextOnlyLabel.BackColor = System.Drawing.Color.Transparent;
            this.TextOnlyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.TextOnlyLabel.ForeColor = System.Drawing.Color.Black;
            this.TextOnlyLabel.Location = new System.Drawing.Point(24, 24);
            this.TextOnlyLabel.Name = "TextOnlyLabel";
            this.TextOnlyLabel.Size = new System.Drawing.Size(181, 14);
            this.TextOnlyLabel.TabIndex = 5;
            this.TextOnlyLabel.Tag = "1";
            this.TextOnlyLabel.Text = EmbeddedResources.GetString("ButtonStyle_TextOnly");
            this.TextOnlyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.TextOnlyLabel.Click += new System.EventHandler(this.Label_Click);
            this.TextOnlyLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // IconsAndTextLabel
            // 
            this.IconsAndTextLabel.BackColor = System.Drawing.Color.Transparent;
            this.IconsAndTextLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.IconsAndTextLabel.ForeColor = System.Drawing.Color.Black;
            this.IconsAndTextLabel.Location = new System.Drawing.Point(24, 48);
            this.IconsAndTextLabel.Name = "IconsAndTextLabel";
            this.IconsAndTextLabel.Size = new System.Drawing.Size(181, 14);
            this.IconsAndTextLabel.TabIndex = 6;
            this.IconsAndTextLabel.Tag = "2";
            this.IconsAndTextLabel.Text = EmbeddedResources.GetString("ButtonStyle_IconsAndText");
            this.IconsAndTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.IconsAndTextLabel.Click += new System.EventHandler(this.Label_Click);
            this.IconsAndTextLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // LayoutOptionsLabel
            // 
            this.LayoutOptionsLabel.BackColor = System.Drawing.Color.Transparent;
            this.LayoutOptionsLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LayoutOptionsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.LayoutOptionsLabel.Location = new System.Drawing.Point(31, 191);
            this.LayoutOptionsLabel.Name = "LayoutOptionsLabel";
            this.LayoutOptionsLabel.Size = new System.Drawing.Size(205, 25);
            this.LayoutOptionsLabel.TabIndex = 66;
            this.LayoutOptionsLabel.Text = EmbeddedResources.GetString("ButtonStyle");
            this.LayoutOptionsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.LayoutOptionsLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // TextSizeLabel
            // 
            this.TextSizeLabel.BackColor = System.Drawing.Color.Transparent;
            this.TextSizeLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.TextSizeLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.TextSizeLabel.Location = new System.Drawing.Point(266, 191);
            this.TextSizeLabel.Name = "TextSizeLabel";
            this.TextSizeLabel.Size = new System.Drawing.Size(205, 25);
            this.TextSizeLabel.TabIndex = 68;
            this.TextSizeLabel.Text = EmbeddedResources.GetString("TextSize");
            this.TextSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.TextSizeLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // TextSizePanel
            // 
            this.TextSizePanel.BackColor = System.Drawing.Color.Transparent;
            this.TextSizePanel.Controls.Add(this.Small);
            this.TextSizePanel.Controls.Add(this.Large);
            this.TextSizePanel.Controls.Add(this.SmallLabel);
            this.TextSizePanel.Controls.Add(this.LargeLabel);
            this.TextSizePanel.Location = new System.Drawing.Point(266, 226);
            this.TextSizePanel.Name = "TextSizePanel";
            this.TextSizePanel.Size = new System.Drawing.Size(197, 75);
            this.TextSizePanel.TabIndex = 67;
            this.TextSizePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // Small
            // 
            this.Small.Location = new System.Drawing.Point(0, 0);
            this.Small.Name = "Small";
            this.Small.Size = new System.Drawing.Size(14, 14);
            this.Small.TabIndex = 0;
            this.Small.Tag = "0";
            this.Small.CheckedChanged += new System.EventHandler(this.TextSize_CheckedChanged);
            // 
            // Large
            // 
            this.Large.Location = new System.Drawing.Point(0, 24);
            this.Large.Name = "Large";
            this.Large.Size = new System.Drawing.Size(14, 14);
            this.Large.TabIndex = 1;
            this.Large.Tag = "1";
            this.Large.CheckedChanged += new System.EventHandler(this.TextSize_CheckedChanged);
            // 
            // SmallLabel
            // 
            this.SmallLabel.BackColor = System.Drawing.Color.Transparent;
            this.SmallLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.SmallLabel.ForeColor = System.Drawing.Color.Black;
            this.SmallLabel.Location = new System.Drawing.Point(24, 0);
            this.SmallLabel.Name = "SmallLabel";
            this.SmallLabel.Size = new System.Drawing.Size(181, 14);
            this.SmallLabel.TabIndex = 4;
            this.SmallLabel.Tag = "0";
            this.SmallLabel.Text = EmbeddedResources.GetString("TextSize_Small");
            this.SmallLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SmallLabel.Click += new System.EventHandler(this.Label_Click);
            this.SmallLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // LargeLabel
            // 
            this.LargeLabel.BackColor = System.Drawing.Color.Transparent;
            this.LargeLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LargeLabel.ForeColor = System.Drawing.Color.Black;
            this.LargeLabel.Location = new System.Drawing.Point(24, 24);
            this.LargeLabel.Name = "LargeLabel";
            this.LargeLabel.Size = new System.Drawing.Size(181, 14);
            this.LargeLabel.TabIndex = 5;
            this.LargeLabel.Tag = "1";
            this.LargeLabel.Text = EmbeddedResources.GetString("TextSize_Large");
            this.LargeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.LargeLabel.Click += new System.EventHandler(this.Label_Click);
            this.LargeLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // FormNameLabel
            // 
            this.FormNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.FormNameLabel.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormNameLabel.ForeColor = System.Drawing.Color.Black;
            this.FormNameLabel.Location = new System.Drawing.Point(31, 53);
            this.FormNameLabel.Name = "FormNameLabel";
            this.FormNameLabel.Size = new System.Drawing.Size(440, 25);
            this.FormNameLabel.TabIndex = 69;
            this.FormNameLabel.Text = EmbeddedResources.GetString("LCDSettings");
            this.FormNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FormNameLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // LCDIntensity
            // 
            this.LCDIntensity.BackColor = System.Drawing.Color.Transparent;
            this.LCDIntensity.LargeView = false;
            this.LCDIntensity.Location = new System.Drawing.Point(31, 128);
            this.LCDIntensity.Maximum = 100;
            this.LCDIntensity.Minimum = 0;
            this.LCDIntensity.Name = "LCDIntensity";
            this.LCDIntensity.ShowTooltip = false;
            this.LCDIntensity.Size = new System.Drawing.Size(440, 45);
            this.LCDIntensity.TabIndex = 70;
            this.LCDIntensity.Text = "LCDIntensity";
            this.LCDIntensity.Value = 100;
            this.LCDIntensity.SliderValueChanged += new System.EventHandler(this.LCDIntensity_SliderValueChanged);
            // 
            // BrightnessLabel
            // 
            this.BrightnessLabel.BackColor = System.Drawing.Color.Transparent;
            this.BrightnessLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.BrightnessLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.BrightnessLabel.Location = new System.Drawing.Point(31, 111);
            this.BrightnessLabel.Name = "BrightnessLabel";
            this.BrightnessLabel.Size = new System.Drawing.Size(440, 25);
            this.BrightnessLabel.TabIndex = 71;
            this.BrightnessLabel.Text = EmbeddedResources.GetString("Brightness");
            this.BrightnessLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BrightnessLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // OK
            // 
            this.OK.BackColor = System.Drawing.Color.White;
            this.OK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OK.HoverImage = null;
            this.OK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OK.Location = new System.Drawing.Point(381, 356);
            this.OK.Name = "OK";
            this.OK.OwnerDrawText = null;
            this.OK.RegularImage = null;
            this.OK.Size = new System.Drawing.Size(90, 28);
            this.OK.TabIndex = 72;
            this.OK.Text = EmbeddedResources.GetString("OK");
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // Defaults
            // 
            this.Defaults.BackColor = System.Drawing.Color.White;
            this.Defaults.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.Defaults.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Defaults.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Defaults.HoverImage = null;
            this.Defaults.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Defaults.Location = new System.Drawing.Point(220, 356);
            this.Defaults.Name = "Defaults";
            this.Defaults.OwnerDrawText = null;
            this.Defaults.RegularImage = null;
            this.Defaults.Size = new System.Drawing.Size(155, 28);
            this.Defaults.TabIndex = 73;
            this.Defaults.Text = EmbeddedResources.GetString("RestoreDefaults");
            this.Defaults.UseVisualStyleBackColor = false;
            this.Defaults.Click += new System.EventHandler(this.Defaults_Click);
            // 
            // SeparatorLine
            // 
            this.SeparatorLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.SeparatorLine.Location = new System.Drawing.Point(31, 216);
            this.SeparatorLine.Name = "SeparatorLine";
            this.SeparatorLine.Size = new System.Drawing.Size(205, 1);
            this.SeparatorLine.TabIndex = 74;
            // 
            // SeparatorLine1
            // 
            this.SeparatorLine1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.SeparatorLine1.Location = new System.Drawing.Point(266, 216);
            this.SeparatorLine1.Name = "SeparatorLine1";
            this.SeparatorLine1.Size = new System.Drawing.Size(205, 1);
            this.SeparatorLine1.TabIndex = 75;
            // 
            // LCDSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::_telraNo.Resource.SmartUI_BG_LCDSetting;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(502, 402);
            this.Controls.Add(this.SeparatorLine1);
            this.Controls.Add(this.SeparatorLine);
            this.Controls.Add(this.Defaults);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.BrightnessLabel);
            this.Controls.Add(this.LCDIntensity);
            this.Controls.Add(this.FormNameLabel);
            this.Controls.Add(this.TextSizeLabel);
            this.Controls.Add(this.TextSizePanel);
            this.Controls.Add(this.LayoutOptionsLabel);
            this.Controls.Add(this.LayoutOptionsPanel);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.MinimizeBtn);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LCDSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "LCD Settings";
            this.Load += new System.EventHandler(this.LCDSettings_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            this.LayoutOptionsPanel.ResumeLayout(false);
            this.TextSizePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
