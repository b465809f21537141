/*
 * Settings page for a keypad device: four function-key rows, a decimal-separator choice, an
 * always-show on-screen-display option and an app-specific button bank switch. The constructor
 * lays out the designer controls, binds the switch and check box to App.ViewModel, fills in
 * localized texts, subscribes to view-model changes, builds the key rows and then starts the
 * profile load. The decimal-separator radio buttons write App.ViewModel.DecimalSeparator when
 * checked. Changes to that property flow back through ViewModel_PropertyChanged to
 * SetDecimalSeparatorControls. The page closes itself when the device changes to one that is not a
 * keypad.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    internal partial class NumpadButtonEditor : AppButtonEditor
    {
        /// <summary>
        /// Fixed set of four keys; each entry becomes one row in ConstructLayout, and its position
        /// in this list is the row's index in ButtonData and its button's Tag.
        /// </summary>
        private readonly IList<Key> buttons = new ReadOnlyCollection<Key>(
            new[]
            {
                // ReSharper disable LocalizableElement
                new Key { V3DKID = "V3DX_NP_F1", Label = Resource.SmartUI_FunctionKey_1 },
                new Key { V3DKID = "V3DX_NP_F2", Label = Resource.SmartUI_FunctionKey_2 },
                new Key { V3DKID = "V3DX_NP_F3", Label = Resource.SmartUI_FunctionKey_3 },
                new Key { V3DKID = "V3DX_NP_F4", Label = Resource.SmartUI_FunctionKey_4 },
                // ReSharper restore LocalizableElement
            });

        public NumpadButtonEditor()
        {
            this.ClientSize = new System.Drawing.Size(552, 431);

            InitializeComponent();
            this.SuspendLayout();
            // Binds the switch's On to AlternateButtonBank and writes back as soon as On changes.
            // The Format and Parse handlers negate the value in both directions, so
            // AlternateButtonBank true shows the switch off, and turning the switch on stores
            // false.
            var binding = new Binding(
                "On",
                App.ViewModel,
                nameof(App.ViewModel.AlternateButtonBank),
                true,
                DataSourceUpdateMode.OnPropertyChanged,
                false);

            binding.Format += (sender, cevent) => cevent.Value = !(bool)cevent.Value; // Invert it for going from the bank to the "specific to app".

            binding.Parse += (sender, cevent) => cevent.Value = !(bool)cevent.Value; // Invert it for going to the bank from the "specific to app".

            ActiveSettings.DataBindings.Add(binding);
            ActiveSettings.Text = EmbeddedResources.GetString("AppSpecificButtonBank"); // "specific to app"
            BackgroundImage = Resource.ButtonConfigBackMiddle;
            ButtonsLabel.Text = EmbeddedResources.GetString("Buttons");
            DecimalSeparatorLabel.Text = EmbeddedResources.GetString("DecimalSeparator");
            DefaultDecimalSeparatorLabel.Text = EmbeddedResources.GetString("UseSystemSettings");
            CommaDecimalSeparatorLabel.Text = EmbeddedResources.GetString("CommaDecimalSeparator");
            DotDecimalSeparatorLabel.Text = EmbeddedResources.GetString("DotDecimalSeparator");
            AlwaysShowOSDLabel.Text = EmbeddedResources.GetString("AlwaysShowOnScreenDisplay");
            // Uses the WinForms default update mode, so AlwaysShow is written when the check box
            // validates rather than on every click.
            AlwaysShowOSDCheckBox.DataBindings.Add(nameof(AlwaysShowOSDCheckBox.Checked), App.ViewModel.OnScreenDisplay, nameof(OnScreenDisplay.AlwaysShow));
            this.ResumeLayout(false);
            // Dispose removes this handler; otherwise the statically reached view model would keep
            // referencing this editor after it closes.
            App.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // ButtonData is built before the profile load starts. The returned task is not
            // awaited, so the constructor finishes before any asynchronous part of the load.
            ConstructLayout();
            UpdateViewFromProfileAsync();
        }

        /// <summary>
        /// Checks whether the numpad button editor supports the connected device.
        /// </summary>
        /// <param name="deviceId">On-screen display device id.</param>
        /// <returns>Returns true if the numpad button editor supports connected device, otherwise false.</returns>
        public static bool SupportsDevice(string deviceId)
        {
            return DeviceHelper.IsKeypadDevice(deviceId);
        }

        protected override void OnDeviceChanged(DeviceChangedEventArgs eventArgs)
        {
            base.OnDeviceChanged(eventArgs);

            // Event product ids are converted to device-id form so the same keypad check as
            // SupportsDevice applies.
            var eventProductID = DeviceHelper.ConvertPIDToDeviceID(eventArgs.ProductId);

            if (!SupportsDevice(eventProductID))
            {
                // If the device becomes unavailable, just close the dialog without changing its Results value
                Close(DialogResult.None);
            }
        }

        /// <summary>
        /// After the base reset, this removes the current device's decimal-separator node from the
        /// user buttons document, then saves. If no node matches, nothing is pruned but the
        /// document is still saved.
        /// </summary>
        protected override void RestoreDefaults()
        {
            base.RestoreDefaults();
            string decimalSeparatorQuery = ViewModel.MakeDecimalSeparatorQuery(App.ViewModel.Device);
            var node = this.UserButtonsDoc.SelectSingleNode(decimalSeparatorQuery);
            node?.Prune();
            this.UserButtonsDoc.Save();
        }

        protected override System.Threading.Tasks.Task UpdateViewFromProfileAsync()
        {
            // The radio buttons are set from the view model synchronously, before the base load
            // begins.
            SetDecimalSeparatorControls();
            return base.UpdateViewFromProfileAsync();
        }

        private void AlwaysShowOSDLabel_Click(object sender, EventArgs e)
        {
            AlwaysShowOSDCheckBox.Checked = !AlwaysShowOSDCheckBox.Checked;
        }

        /// <summary>
        /// Can run again: any earlier row controls are removed first and ButtonData is replaced.
        /// With the designer layout the underline's Bottom is 187, so rows start at y 201 and step
        /// 34 (28 high plus a 6-pixel gap): 201, 235, 269, 303. That leaves y at 337 and puts the
        /// check box at 344.
        /// </summary>
        private void ConstructLayout()
        {
            this.SuspendLayout();

            if (ButtonData != null)
            {
                for (var i = 0; i < ButtonData.Length; ++i)
                {
                    Controls.Remove(ButtonData[i].NameLabel);
                    Controls.Remove(ButtonData[i].CommandButton);
                }
            }

            ButtonData = new UIButtonData[buttons.Count];

            var y = ButtonsUnderlineLabel.Bottom + 14; // 14 pixel gap between label and contents

            var ordinal = 0;

            foreach (var button in buttons)
            {
                var nameLabel = new PictureBox
                {
                    Image = button.Label,
                    Location = new Point(ButtonsUnderlineLabel.Left, y),
                    Size = new Size(40, 28),
                };

                nameLabel.MouseDown += BaseEditor_MouseDown;

                // Enabled is read from ReadOnly when the row is built, so a later change only
                // shows after a rebuild.
                var commandButton = new FlyoutButton
                {
                    Tag = ordinal,
                    BackColor = Color.White,
                    Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0),
                    Size = new Size(180, 28),
                    TabStop = false,
                    TextAlign = ContentAlignment.MiddleLeft,
                    UseVisualStyleBackColor = true,
                    Enabled = !ReadOnly,
                    Location = new Point(nameLabel.Right + 10, nameLabel.Top),
                };

                commandButton.FlatAppearance.MouseOverBackColor = Color.White;
                commandButton.FlatAppearance.MouseDownBackColor = Color.White;
                commandButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217); // D9D9D9
                commandButton.Click += CommandButton_Click;
                Controls.Add(nameLabel);
                Controls.Add(commandButton);

                // ButtonID is looked up from the current device and the key id. Every row starts
                // unmodified.
                ButtonData[ordinal] = new UIButtonData()
                {
                    ButtonID = DeviceHelper.GetDeviceButtonID(App.ViewModel.Device, button.V3DKID),
                    CommandButton = commandButton,
                    DeviceID = App.ViewModel.Device,
                    Modified = false,
                    NameLabel = nameLabel,
                    V3DKID = button.V3DKID,
                };

                y += 34;
                ++ordinal;
            }

            // The OSD label's Top is bound to the check box's Top in the designer, so it moves
            // along with it.
            AlwaysShowOSDCheckBox.Top = y + 7; // 7 pixel gap between label and contents

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The label is a larger click target for its radio button. It only checks an unchecked
        /// button and never unchecks the chosen option.
        /// </summary>
        private void DefaultDecimalSeparatorLabel_Click(object sender, EventArgs e)
        {
            if (!DefaultDecimalSeparator.Checked)
            {
                DefaultDecimalSeparator.Checked = true;
            }
        }

        private void CommaDecimalSeparatorLabel_Click(object sender, EventArgs e)
        {
            if (!CommaDecimalSeparator.Checked)
            {
                CommaDecimalSeparator.Checked = true;
            }
        }

        private void DotDecimalSeparatorLabel_Click(object sender, EventArgs e)
        {
            if (!DotDecimalSeparator.Checked)
            {
                DotDecimalSeparator.Checked = true;
            }
        }

        /// <summary>
        /// Unchecking also raises CheckedChanged; the guard ignores that case, so only the newly
        /// chosen option writes to the view model.
        /// </summary>
        private void DefaultDecimalSeparator_CheckedChanged(object sender, EventArgs e)
        {
            if (DefaultDecimalSeparator.Checked)
            {
                App.ViewModel.DecimalSeparator = NumericDecimalSeparator.SystemDefault;
            }
        }

        private void CommaDecimalSeparator_CheckedChanged(object sender, EventArgs e)
        {
            if (CommaDecimalSeparator.Checked)
            {
                App.ViewModel.DecimalSeparator = NumericDecimalSeparator.Comma;
            }
        }

        private void DotDecimalSeparator_CheckedChanged(object sender, EventArgs e)
        {
            if (DotDecimalSeparator.Checked)
            {
                App.ViewModel.DecimalSeparator = NumericDecimalSeparator.Dot;
            }
        }

        /// <summary>
        /// Each newly checked button raises its CheckedChanged, which writes back the value the
        /// view model already holds. A value matching none of the three leaves all three unchecked.
        /// </summary>
        private void SetDecimalSeparatorControls()
        {
            CommaDecimalSeparator.Checked = App.ViewModel.DecimalSeparator == NumericDecimalSeparator.Comma;
            DotDecimalSeparator.Checked = App.ViewModel.DecimalSeparator == NumericDecimalSeparator.Dot;
            DefaultDecimalSeparator.Checked = App.ViewModel.DecimalSeparator == NumericDecimalSeparator.SystemDefault;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other view-model properties are ignored here.
            if (e.PropertyName == nameof(App.ViewModel.DecimalSeparator))
            {
                SetDecimalSeparatorControls();
            }
        }

        private void ActiveSettings_StateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pairs a device key id with the image shown in the row's PictureBox.
        /// </summary>
        private struct Key
        {
            // ReSharper disable InconsistentNaming
            public string V3DKID;
            public Image Label;
        }
    }
}
