/*
 * Edits one device's LCD settings: a brightness slider from 0 to 100, a button style and a text
 * size, kept in the user XML document under that device's Settings node. On load, LoadConfig fills
 * the controls from user values and falls back to the default document where a user value is
 * missing. Each change handler writes to the user document only when the value differs from the
 * default, removes the user node when it matches, and then saves. EnableRaisingChangedEvents
 * attaches or detaches the radio handlers around code that sets the controls. Defaults deletes the
 * three user nodes, saves, and loads again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace BriteZa.SmartUi
{
    public partial class LCDSettings : SingleBorderPanel
    {
        /// <summary>
        /// XPath strings are built once in the public constructor and reused against both the user
        /// document and the default document.
        /// </summary>
        private readonly string devicePath;
        private readonly string settingsPath;
        private readonly string lcdIntensityPath;
        private readonly string buttonStylePath;
        private readonly string textSizePath;

        /// <summary>
        /// Keys are the controls' Name values, which are also the exact text stored in the
        /// ButtonStyle and TextSize nodes, for example "IconsOnly" or "Large".
        /// </summary>
        private readonly Dictionary<string, FlatRadioButton> buttonStyleButtons;
        private readonly Dictionary<string, FlatRadioButton> textSizeButtons;

        /// <summary>
        /// Set by CreateNode and read at the end of LoadConfig, so the document is saved if the
        /// load had to create nodes.
        /// </summary>
        private bool requireSaving;
        private bool enableRaisingChangedEvents;

        #region --- Are raising changed events enabled ---

        /// <summary>
        /// Setting true subscribes the radio buttons' CheckedChanged handlers and setting false
        /// unsubscribes them; the slider handler is not touched.
        /// </summary>
        private bool EnableRaisingChangedEvents
        {
            get { return enableRaisingChangedEvents; }
            set
            {
                // Assigning the value already held does nothing, so repeated assignments never
                // subscribe a handler more than once through this setter.
                if (enableRaisingChangedEvents == value)
                {
                    return;
                }

                enableRaisingChangedEvents = value;

                if (value)
                {
                    foreach (var key in buttonStyleButtons.Keys)
                    {
                        buttonStyleButtons[key].CheckedChanged += ButtonStyle_CheckedChanged;
                    }
                    foreach (var key in textSizeButtons.Keys)
                    {
                        textSizeButtons[key].CheckedChanged += TextSize_CheckedChanged;
                    }
                }
                else
                {
                    foreach (var key in buttonStyleButtons.Keys)
                    {
                        buttonStyleButtons[key].CheckedChanged -= ButtonStyle_CheckedChanged;
                    }
                    foreach (var key in textSizeButtons.Keys)
                    {
                        textSizeButtons[key].CheckedChanged -= TextSize_CheckedChanged;
                    }
                }
            }
        }

        #endregion

        #region --- Private properties ---

        /// <summary>
        /// Supplies the Device id that the public constructor puts into every XPath.
        /// </summary>
        protected ViewModel ViewModel { get; set; }

        /// <summary>
        /// Each access runs the XPath again, so after a node is created or removed the next read
        /// reflects it; the result is null when the node is absent.
        /// </summary>
        private XmlNode SettingsNode { get { return XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(settingsPath); } }
        private XmlNode IntensityNode { get { return XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(lcdIntensityPath); } }
        private XmlNode ButtonStyleNode { get { return XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(buttonStylePath); } }
        private XmlNode TextSizeNode { get { return XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(textSizePath); } }

        #endregion

        #region --- Constructor ---

        public LCDSettings(ViewModel vm)
            : this()
        {
            ViewModel = vm;

            // Device 7, for example, gives "//Devices/Device[ID='7']/Settings/LCDIntensity" for
            // the intensity path.
            devicePath = string.Format("//Devices/Device[ID='{0}']", ViewModel.Device);
            settingsPath = devicePath + "/Settings";
            lcdIntensityPath = settingsPath + "/LCDIntensity";
            buttonStylePath = settingsPath + "/ButtonStyle";
            textSizePath = settingsPath + "/TextSize";
        }

        /// <summary>
        /// Runs first through this(...), so the controls and dictionaries exist before the public
        /// constructor builds the paths.
        /// </summary>
        private LCDSettings()
        {

            InitializeComponent();

            using (var g = CreateGraphics())
            {
                // Each button is its measured text width plus 60 pixels of padding. OK's right
                // edge is kept at x = 470, and Defaults sits 10 pixels to its left; text measuring
                // 30 gives OK a width of 90 at x = 380.
                OK.Width = (int)(g.MeasureString(OK.Text, OK.Font).Width) + 60;
                OK.Location = new System.Drawing.Point(470 - OK.Width, OK.Location.Y);

                Defaults.Width = (int)(g.MeasureString(Defaults.Text, Defaults.Font).Width) + 60;
                Defaults.Location = new System.Drawing.Point(OK.Location.X - Defaults.Width - 10, OK.Location.Y);
            }

            buttonStyleButtons = new Dictionary<string, FlatRadioButton>
            {
                { IconsOnly.Name, IconsOnly },
                { TextOnly.Name, TextOnly },
                { IconsAndText.Name, IconsAndText }
            };

            textSizeButtons = new Dictionary<string, FlatRadioButton>
            {
                { Small.Name, Small },
                { Large.Name, Large }
            };
        }

        #endregion

        #region --- Reload config ---

        /// <summary>
        /// Reads only the user document, with no fallback to defaults, and handles bad stored
        /// values by writing the current control state back.
        /// </summary>
        public void ReloadConfig()
        {
            EnableRaisingChangedEvents = false;

            // lcd intensity
            var tempNode = IntensityNode;
            if (tempNode != null)
            {
                // Convert.ToInt32 throws on non-numeric text, so a malformed node stops the reload
                // here.
                int value = Convert.ToInt32(tempNode.InnerText);
                if (value >= 0 && value <= 100)
                {
                    LCDIntensity.Value = value;
                }
                else
                {
                    // An out-of-range value such as 150 leaves the slider unchanged. The handler
                    // then overwrites the node with the slider's value, or removes it if that
                    // value equals the default.
                    LCDIntensity_SliderValueChanged(LCDIntensity, null);
                }
            }

            // button style
            var buttonStyleNode = ButtonStyleNode;
            if (buttonStyleNode != null)
            {
                // An unknown stored name re-runs the handler for whichever button is checked,
                // replacing the bad text with that button's name.
                if (buttonStyleButtons.ContainsKey(buttonStyleNode.InnerText))
                {
                    buttonStyleButtons[buttonStyleNode.InnerText].Checked = true;
                }
                else 
                {
                    foreach (var item in buttonStyleButtons.Values)
                    {
                        if (item.Checked)
                        {
                            ButtonStyle_CheckedChanged(item, null);
                        }
                    }
                }
            }

            // text size
            var textSizeNode = TextSizeNode;
            if (textSizeNode != null)
            {
                if (textSizeButtons.ContainsKey(textSizeNode.InnerText))
                {
                    textSizeButtons[textSizeNode.InnerText].Checked = true;
                }
                else 
                {
                    foreach (var item in textSizeButtons.Values)
                    {
                        if (item.Checked)
                        {
                            TextSize_CheckedChanged(item, null);
                        }
                    }
                }
            }

            EnableRaisingChangedEvents = true;
        }

        #endregion

        #region --- Load config ---

        /// <summary>
        /// Makes sure the device and Settings nodes exist before any handler tries to append child
        /// nodes under Settings.
        /// </summary>
        private void LoadConfig()
        {
            requireSaving = false;

            XmlNode deviceNode = XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(devicePath);
            if (deviceNode == null)
            {
                deviceNode = XMLDocs.UserGlobal.AppendDeviceNode(ViewModel.Device);                
            }

            XmlNode settingsNode = SettingsNode;
            if (settingsNode == null)
            {
                // Going through CreateNode sets requireSaving, so the new Settings node is saved
                // at the end of this method.
                settingsNode = CreateNode("Settings", deviceNode);
                settingsNode.InnerText = string.Empty;
            }

            EnableRaisingChangedEvents = false;

            // lcd intensity
            var tempNode = IntensityNode;
            if (tempNode == null)
            {
                // With no user override, the value is read from the default document at the same
                // path.
                tempNode = XMLDocs.DefaultGlobal.DocumentElement.SelectSingleNode(lcdIntensityPath);
            }
            if (tempNode != null)
            {
                // Unlike ReloadConfig, this step does no range check before assigning the slider
                // value.
                LCDIntensity.Value = Convert.ToInt32(tempNode.InnerText);
            }

            // button style
            tempNode = ButtonStyleNode;
            if (tempNode == null)
            {
                tempNode = XMLDocs.DefaultGlobal.DocumentElement.SelectSingleNode(buttonStylePath);
            }
            if (tempNode != null)
            {
                // A name matching no button leaves the current selection as it is.
                if (buttonStyleButtons.ContainsKey(tempNode.InnerText))
                {
                    buttonStyleButtons[tempNode.InnerText].Checked = true;
                }
            }
            
            // text size
            tempNode = TextSizeNode;
            if (tempNode == null)
            {
                tempNode = XMLDocs.DefaultGlobal.DocumentElement.SelectSingleNode(textSizePath);
            }
            if (tempNode != null)
            {
                if (textSizeButtons.ContainsKey(tempNode.InnerText))
                {
                    textSizeButtons[tempNode.InnerText].Checked = true;
                }
            }

            EnableRaisingChangedEvents = true;

            // Saves only when CreateNode ran during this call.
            if (requireSaving)
            {
                SaveSettings();
            }
        }

        #endregion
        
        #region --- Создает вложенную ноду ---

        /// <summary>
        /// Creates an element without a namespace in the user document, appends it under the given
        /// parent, and marks the document as needing a save.
        /// </summary>
        private XmlNode CreateNode(string node, XmlNode parent)
        {
            XmlNode tempNode = XMLDocs.UserGlobal.CreateNode(XmlNodeType.Element, node, null);
            parent.AppendChild(tempNode);

            requireSaving = true;

            return tempNode;
        }
        #endregion

        #region --- Сохраняет XML-документ с настройками программы ---

        private void SaveSettings()
        {
            XMLDocs.SaveUserGlobalDocument();
        }

        #endregion

        #region --- Events ---

        #region --- Form ---

        private void LCDSettings_Load(object sender, EventArgs e)
        {
            LoadConfig();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            Minimize();
        }

        /// <summary>
        /// The form and its labels and panels all forward their mouse-down to the base class
        /// through this one handler.
        /// </summary>
        private void LCDSettings_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }
        #endregion

        #region --- Default Click ---

        /// <summary>
        /// Removes the three user overrides, saves, and then LoadConfig shows the default values.
        /// Nothing happens when the Settings node is missing.
        /// </summary>
        private void Defaults_Click(object sender, EventArgs e)
        {
            if (SettingsNode != null)
            {
                XmlNode tempNode = IntensityNode;
                if (tempNode != null)
                {
                    tempNode.ParentNode.RemoveChild(tempNode);
                }

                tempNode = ButtonStyleNode;
                if (tempNode != null)
                {
                    tempNode.ParentNode.RemoveChild(tempNode);
                }

                tempNode = TextSizeNode;
                if (tempNode != null)
                {
                    tempNode.ParentNode.RemoveChild(tempNode);
                }
                SaveSettings();
                LoadConfig();
            }
        }
        #endregion

        #region --- Label Click ---

        private void Label_Click(object sender, EventArgs e)
        {
            // Removes every "Label" from the control name, so "IconsOnlyLabel" becomes "IconsOnly"
            // and "SmallLabel" becomes "Small". The result is then looked up in both dictionaries.
            string name = (sender as Control).Name.Replace("Label", string.Empty);
            if (buttonStyleButtons.ContainsKey(name))
            {
                buttonStyleButtons[name].Checked = true;
            }
            else if (textSizeButtons.ContainsKey(name))
            {
                textSizeButtons[name].Checked = true;
            }
        }
        #endregion

        #region --- ButtonStyle CheckedChanged ---

        private void ButtonStyle_CheckedChanged(object sender, EventArgs e)
        {
            var button = sender as FlatRadioButton;
            // The previously selected button also raises CheckedChanged when it is unchecked; that
            // event is ignored, so only the newly checked button writes.
            if (button != null && button.Checked)
            {
                var tempNode = ButtonStyleNode;
                var defaultNode = XMLDocs.DefaultGlobal.DocumentElement.SelectSingleNode(buttonStylePath);
                // A choice that differs from the default, or any choice when no default exists, is
                // stored as the button's name. A choice equal to the default deletes the user
                // node, so the default applies.
                if (defaultNode == null || defaultNode.InnerText != button.Name)
                {
                    if (tempNode == null)
                    {
                        // Appends under SettingsNode, which LoadConfig creates if it is absent.
                        tempNode = CreateNode("ButtonStyle", SettingsNode);
                    }
                    tempNode.InnerText = button.Name;
                }
                else if (tempNode != null && SettingsNode != null)
                {
                    tempNode.ParentNode.RemoveChild(tempNode);
                }

                // Saves on every selection, even when nothing in the document changed.
                SaveSettings();
            }
        }
        #endregion

        #region --- TextSize CheckedChanged ---

        private void TextSize_CheckedChanged(object sender, EventArgs e)
        {
            var button = sender as FlatRadioButton;
            // Same store-or-remove rule as the button style handler, applied to the TextSize node.
            if (button != null && button.Checked)
            {
                var tempNode = TextSizeNode;
                var defaultNode = XMLDocs.DefaultGlobal.DocumentElement.SelectSingleNode(textSizePath);
                if (defaultNode == null || defaultNode.InnerText != button.Name)
                {
                    if (tempNode == null)
                    {
                        tempNode = CreateNode("TextSize", SettingsNode);
                    }
                    tempNode.InnerText = button.Name;
                }
                else if (tempNode != null && SettingsNode != null)
                {
                    tempNode.ParentNode.RemoveChild(tempNode);
                }

                SaveSettings();
            }
        }
        #endregion

        #region --- LCD Intensity ValueChanged ---

        /// <summary>
        /// Raised as the slider moves and also called directly by ReloadConfig with null event
        /// args.
        /// </summary>
        private void LCDIntensity_SliderValueChanged(object sender, EventArgs e)
        {
            var tempNode = IntensityNode;
            var defaultNode = XMLDocs.DefaultGlobal.DocumentElement.SelectSingleNode(lcdIntensityPath);
            // Compares as strings: with a default of "100", a slider value of 100 removes the user
            // node, while 80 writes "80".
            if (defaultNode == null || defaultNode.InnerText != LCDIntensity.Value.ToString())
            {
                if (tempNode == null)
                {
                    tempNode = CreateNode("LCDIntensity", SettingsNode);
                }
                tempNode.InnerText = LCDIntensity.Value.ToString();
            }
            else if (tempNode != null && SettingsNode != null)
            {
                tempNode.ParentNode.RemoveChild(tempNode);
            }

            // Saves after every change to the slider.
            SaveSettings();
        }
        #endregion

        #endregion
    }
}
