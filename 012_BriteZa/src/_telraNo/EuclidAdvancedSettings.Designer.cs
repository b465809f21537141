using System.Drawing;
using System.Windows.Forms;

namespace _telraNo
{
    partial class EuclidAdvancedSettings
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.CloseButton = new _telraNo.NoSelectButton();
            this.MinimizeBtn = new _telraNo.NoSelectButton();
            this.OK = new _telraNo.NoSelectButton();
            this.Defaults = new _telraNo.NoSelectButton();
            this.MouseAcceleration = new _telraNo.FlatCheckBox();
            this.EnableInertia = new _telraNo.FlatCheckBox();
            this.LiftDetection = new _telraNo.FlatCheckBox();
            this.MouseAccelerationLabel = new System.Windows.Forms.Label();
            this.EnableInertiaLabel = new System.Windows.Forms.Label();
            this.LiftDetectionLabel = new System.Windows.Forms.Label();
            this.PollingRateLabel = new System.Windows.Forms.Label();
            this.MouseMotionLabel = new System.Windows.Forms.Label();
            this.WheelInertiaLabel = new System.Windows.Forms.Label();
            this.ScrollingSizeLabel = new System.Windows.Forms.Label();
            this.AlertPanel = new _telraNo.BorderPanel();
            this.SpeedNotRecommendedLabel = new System.Windows.Forms.Label();
            this.FixIt = new System.Windows.Forms.Button();
            this.ScrollingSizePanel = new System.Windows.Forms.Panel();
            this.WheelOptions = new _telraNo.NoSelectButton();
            this.Lines = new _telraNo.FlatRadioButton();
            this.Screen = new _telraNo.FlatRadioButton();
            this.LinesLabel = new System.Windows.Forms.Label();
            this.ScreenLabel = new System.Windows.Forms.Label();
            this.PollingRatePanel = new System.Windows.Forms.Panel();
            this._125Hz = new _telraNo.FlatRadioButton();
            this._250Hz = new _telraNo.FlatRadioButton();
            this._500Hz = new _telraNo.FlatRadioButton();
            this._1000Hz = new _telraNo.FlatRadioButton();
            this._125HzLabel = new System.Windows.Forms.Label();
            this._250HzLabel = new System.Windows.Forms.Label();
            this._500HzLabel = new System.Windows.Forms.Label();
            this._1000HzLabel = new System.Windows.Forms.Label();
            this.CurrentDevicePicture = new System.Windows.Forms.PictureBox();
            this.WindowName = new System.Windows.Forms.Label();
            this.CurrentDeviceName = new _telraNo.NoPaddingLabel();
            this.AlertPanel.SuspendLayout();
            this.ScrollingSizePanel.SuspendLayout();
            this.PollingRatePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurrentDevicePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.CommandImage = null;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.HoverImage = global::_telraNo.Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = ((System.Drawing.Image)(global::_telraNo.Resource.SmartUI_BTN_Close));
            this.CloseButton.Location = new System.Drawing.Point(652, 11);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.OwnerDrawText = null;
            this.CloseButton.RegularImage = global::_telraNo.Resource.SmartUI_BTN_Close;
            this.CloseButton.ShowIcon = true;
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 52;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.OK_Click);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.CommandImage = null;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MinimizeBtn.HoverImage = global::_telraNo.Resource.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = ((System.Drawing.Image)(global::_telraNo.Resource.SmartUI_BTN_Min));
            this.MinimizeBtn.Location = new System.Drawing.Point(623, 11);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.OwnerDrawText = null;
            this.MinimizeBtn.RegularImage = global::_telraNo.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.ShowIcon = true;
            this.MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            this.MinimizeBtn.TabIndex = 51;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new System.EventHandler(this.MinimizeBtn_Click);
            // 
            // OK
            // 
            this.OK.BackColor = System.Drawing.Color.White;
            this.OK.CommandImage = null;
            this.OK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OK.HoverImage = null;
            this.OK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OK.Location = new System.Drawing.Point(561, 471);
            this.OK.Name = "OK";
            this.OK.OwnerDrawText = null;
            this.OK.RegularImage = null;
            this.OK.ShowIcon = true;
            this.OK.Size = new System.Drawing.Size(90, 28);
            this.OK.TabIndex = 49;
            this.OK.Text = "Close";
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // Defaults
            // 
            this.Defaults.BackColor = System.Drawing.Color.White;
            this.Defaults.CommandImage = null;
            this.Defaults.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.Defaults.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Defaults.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Defaults.HoverImage = null;
            this.Defaults.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Defaults.Location = new System.Drawing.Point(396, 471);
            this.Defaults.Name = "Defaults";
            this.Defaults.OwnerDrawText = null;
            this.Defaults.RegularImage = null;
            this.Defaults.ShowIcon = true;
            this.Defaults.Size = new System.Drawing.Size(155, 28);
            this.Defaults.TabIndex = 50;
            this.Defaults.Text = "Restore Defaults";
            this.Defaults.UseVisualStyleBackColor = false;
            this.Defaults.Click += new System.EventHandler(this.Defaults_Click);
            // 
            // MouseAcceleration
            // 
            this.MouseAcceleration.Location = new System.Drawing.Point(31, 146);
            this.MouseAcceleration.Name = "MouseAcceleration";
            this.MouseAcceleration.Size = new System.Drawing.Size(14, 14);
            this.MouseAcceleration.TabIndex = 2;
            this.MouseAcceleration.UseVisualStyleBackColor = true;
            this.MouseAcceleration.CheckedChanged += new System.EventHandler(this.MouseAcceleration_CheckedChanged);
            this.MouseAcceleration.Click += new System.EventHandler(this.MouseAcceleration_Click);
            // 
            // EnableInertia
            // 
            this.EnableInertia.Location = new System.Drawing.Point(271, 242);
            this.EnableInertia.Name = "EnableInertia";
            this.EnableInertia.Size = new System.Drawing.Size(14, 14);
            this.EnableInertia.TabIndex = 59;
            this.EnableInertia.UseVisualStyleBackColor = true;
            this.EnableInertia.CheckedChanged += new System.EventHandler(this.EnableInertia_CheckedChanged);
            // 
            // LiftDetection
            // 
            this.LiftDetection.Location = new System.Drawing.Point(31, 170);
            this.LiftDetection.Name = "LiftDetection";
            this.LiftDetection.Size = new System.Drawing.Size(14, 14);
            this.LiftDetection.TabIndex = 60;
            this.LiftDetection.UseVisualStyleBackColor = true;
            this.LiftDetection.CheckedChanged += new System.EventHandler(this.LiftDetection_CheckedChanged);
            // 
            // MouseAccelerationLabel
            // 
            this.MouseAccelerationLabel.BackColor = System.Drawing.Color.Transparent;
            this.MouseAccelerationLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.MouseAccelerationLabel.ForeColor = System.Drawing.Color.Black;
            this.MouseAccelerationLabel.Location = new System.Drawing.Point(55, 146);
            this.MouseAccelerationLabel.Name = "MouseAccelerationLabel";
            this.MouseAccelerationLabel.Size = new System.Drawing.Size(186, 14);
            this.MouseAccelerationLabel.TabIndex = 55;
            this.MouseAccelerationLabel.Text = "Enable acceleration";
            this.MouseAccelerationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.MouseAccelerationLabel.Click += new System.EventHandler(this.MouseAccelerationLabel_Click);
            this.MouseAccelerationLabel.DoubleClick += new System.EventHandler(this.MouseAccelerationLabel_Click);
            // 
            // EnableInertiaLabel
            // 
            this.EnableInertiaLabel.BackColor = System.Drawing.Color.Transparent;
            this.EnableInertiaLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.EnableInertiaLabel.ForeColor = System.Drawing.Color.Black;
            this.EnableInertiaLabel.Location = new System.Drawing.Point(295, 242);
            this.EnableInertiaLabel.Name = "EnableInertiaLabel";
            this.EnableInertiaLabel.Size = new System.Drawing.Size(356, 14);
            this.EnableInertiaLabel.TabIndex = 56;
            this.EnableInertiaLabel.Text = "Enable";
            this.EnableInertiaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.EnableInertiaLabel.Click += new System.EventHandler(this.EnableInertiaLabel_Click);
            this.EnableInertiaLabel.DoubleClick += new System.EventHandler(this.EnableInertiaLabel_Click);
            // 
            // LiftDetectionLabel
            // 
            this.LiftDetectionLabel.BackColor = System.Drawing.Color.Transparent;
            this.LiftDetectionLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LiftDetectionLabel.ForeColor = System.Drawing.Color.Black;
            this.LiftDetectionLabel.Location = new System.Drawing.Point(55, 170);
            this.LiftDetectionLabel.Name = "LiftDetectionLabel";
            this.LiftDetectionLabel.Size = new System.Drawing.Size(186, 14);
            this.LiftDetectionLabel.TabIndex = 56;
            this.LiftDetectionLabel.Text = "Enable lift-off detection";
            this.LiftDetectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.LiftDetectionLabel.Click += new System.EventHandler(this.LiftDetectionLabel_Click);
            this.LiftDetectionLabel.DoubleClick += new System.EventHandler(this.LiftDetectionLabel_Click);
            // 
            // PollingRateLabel
            // 
            this.PollingRateLabel.BackColor = System.Drawing.Color.Transparent;
            this.PollingRateLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.PollingRateLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.PollingRateLabel.Location = new System.Drawing.Point(31, 207);
            this.PollingRateLabel.Name = "PollingRateLabel";
            this.PollingRateLabel.Size = new System.Drawing.Size(210, 25);
            this.PollingRateLabel.TabIndex = 57;
            this.PollingRateLabel.Text = "Sensor Polling Rate";
            this.PollingRateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.PollingRateLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // MouseMotionLabel
            // 
            this.MouseMotionLabel.BackColor = System.Drawing.Color.Transparent;
            this.MouseMotionLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.MouseMotionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.MouseMotionLabel.Location = new System.Drawing.Point(31, 111);
            this.MouseMotionLabel.Name = "MouseMotionLabel";
            this.MouseMotionLabel.Size = new System.Drawing.Size(210, 25);
            this.MouseMotionLabel.TabIndex = 31;
            this.MouseMotionLabel.Text = "Mouse Motion";
            this.MouseMotionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.MouseMotionLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // WheelInertiaLabel
            // 
            this.WheelInertiaLabel.BackColor = System.Drawing.Color.Transparent;
            this.WheelInertiaLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.WheelInertiaLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.WheelInertiaLabel.Location = new System.Drawing.Point(271, 207);
            this.WheelInertiaLabel.Name = "WheelInertiaLabel";
            this.WheelInertiaLabel.Size = new System.Drawing.Size(380, 25);
            this.WheelInertiaLabel.TabIndex = 61;
            this.WheelInertiaLabel.Text = "Smart Scrolling";
            this.WheelInertiaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.WheelInertiaLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // ScrollingSizeLabel
            // 
            this.ScrollingSizeLabel.BackColor = System.Drawing.Color.Transparent;
            this.ScrollingSizeLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ScrollingSizeLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.ScrollingSizeLabel.Location = new System.Drawing.Point(271, 111);
            this.ScrollingSizeLabel.Name = "ScrollingSizeLabel";
            this.ScrollingSizeLabel.Size = new System.Drawing.Size(380, 25);
            this.ScrollingSizeLabel.TabIndex = 32;
            this.ScrollingSizeLabel.Text = "Wheel Scrolling Size";
            this.ScrollingSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ScrollingSizeLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // AlertPanel
            // 
            this.AlertPanel.BackColor = System.Drawing.Color.Transparent;
            this.AlertPanel.Controls.Add(this.SpeedNotRecommendedLabel);
            this.AlertPanel.Controls.Add(this.FixIt);
            this.AlertPanel.Location = new System.Drawing.Point(271, 357);
            this.AlertPanel.Name = "AlertPanel";
            this.AlertPanel.Size = new System.Drawing.Size(380, 70);
            this.AlertPanel.TabIndex = 62;
            this.AlertPanel.Transparency = 1D;
            this.AlertPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // SpeedNotRecommendedLabel
            // 
            this.SpeedNotRecommendedLabel.BackColor = System.Drawing.Color.Transparent;
            this.SpeedNotRecommendedLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.SpeedNotRecommendedLabel.ForeColor = System.Drawing.Color.Black;
            this.SpeedNotRecommendedLabel.Location = new System.Drawing.Point(65, 10);
            this.SpeedNotRecommendedLabel.Name = "SpeedNotRecommendedLabel";
            this.SpeedNotRecommendedLabel.Size = new System.Drawing.Size(200, 50);
            this.SpeedNotRecommendedLabel.TabIndex = 0;
            this.SpeedNotRecommendedLabel.Text = "Windows mouse speed settings are not at a recommended level.";
            this.SpeedNotRecommendedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SpeedNotRecommendedLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // FixIt
            // 
            this.FixIt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.FixIt.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.FixIt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.FixIt.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FixIt.ForeColor = System.Drawing.Color.White;
            this.FixIt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.FixIt.Location = new System.Drawing.Point(289, 21);
            this.FixIt.Name = "FixIt";
            this.FixIt.Size = new System.Drawing.Size(70, 28);
            this.FixIt.TabIndex = 1;
            this.FixIt.Text = "Fix it";
            this.FixIt.UseVisualStyleBackColor = false;
            this.FixIt.Click += new System.EventHandler(this.FixIt_Click);
            // 
            // ScrollingSizePanel
            // 
            this.ScrollingSizePanel.BackColor = System.Drawing.Color.Transparent;
            this.ScrollingSizePanel.Controls.Add(this.WheelOptions);
            this.ScrollingSizePanel.Controls.Add(this.Lines);
            this.ScrollingSizePanel.Controls.Add(this.Screen);
            this.ScrollingSizePanel.Controls.Add(this.LinesLabel);
            this.ScrollingSizePanel.Controls.Add(this.ScreenLabel);
            this.ScrollingSizePanel.Location = new System.Drawing.Point(271, 142);
            this.ScrollingSizePanel.Name = "ScrollingSizePanel";
            this.ScrollingSizePanel.Size = new System.Drawing.Size(380, 60);
            this.ScrollingSizePanel.TabIndex = 63;
            this.ScrollingSizePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // WheelOptions
            // 
            this.WheelOptions.BackColor = System.Drawing.Color.White;
            this.WheelOptions.CommandImage = null;
            this.WheelOptions.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.WheelOptions.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.WheelOptions.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.WheelOptions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.WheelOptions.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.WheelOptions.HoverImage = null;
            this.WheelOptions.Location = new System.Drawing.Point(70, 0);
            this.WheelOptions.Name = "WheelOptions";
            this.WheelOptions.OwnerDrawText = null;
            this.WheelOptions.RegularImage = null;
            this.WheelOptions.ShowIcon = false;
            this.WheelOptions.Size = new System.Drawing.Size(52, 22);
            this.WheelOptions.TabIndex = 0;
            this.WheelOptions.UseVisualStyleBackColor = true;
            this.WheelOptions.Click += new System.EventHandler(this.WheelOptions_Click);
            // 
            // Lines
            // 
            this.Lines.BackColor = System.Drawing.Color.Transparent;
            this.Lines.Location = new System.Drawing.Point(0, 4);
            this.Lines.Name = "Lines";
            this.Lines.Size = new System.Drawing.Size(14, 14);
            this.Lines.TabIndex = 1;
            this.Lines.UseVisualStyleBackColor = false;
            this.Lines.CheckedChanged += new System.EventHandler(this.ScrollingSizeRadioButton_CheckedChanged);
            // 
            // Screen
            // 
            this.Screen.BackColor = System.Drawing.Color.Transparent;
            this.Screen.Location = new System.Drawing.Point(0, 28);
            this.Screen.Name = "Screen";
            this.Screen.Size = new System.Drawing.Size(14, 14);
            this.Screen.TabIndex = 2;
            this.Screen.UseVisualStyleBackColor = false;
            this.Screen.CheckedChanged += new System.EventHandler(this.ScrollingSizeRadioButton_CheckedChanged);
            // 
            // LinesLabel
            // 
            this.LinesLabel.BackColor = System.Drawing.Color.Transparent;
            this.LinesLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LinesLabel.ForeColor = System.Drawing.Color.Black;
            this.LinesLabel.Location = new System.Drawing.Point(24, 4);
            this.LinesLabel.Name = "LinesLabel";
            this.LinesLabel.Size = new System.Drawing.Size(50, 14);
            this.LinesLabel.TabIndex = 3;
            this.LinesLabel.Tag = this.Lines;
            this.LinesLabel.Text = "Lines";
            this.LinesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.LinesLabel.Click += new System.EventHandler(this.RadioButtonLabel_Click);
            // 
            // ScreenLabel
            // 
            this.ScreenLabel.BackColor = System.Drawing.Color.Transparent;
            this.ScreenLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ScreenLabel.ForeColor = System.Drawing.Color.Black;
            this.ScreenLabel.Location = new System.Drawing.Point(24, 28);
            this.ScreenLabel.Name = "ScreenLabel";
            this.ScreenLabel.Size = new System.Drawing.Size(356, 14);
            this.ScreenLabel.TabIndex = 4;
            this.ScreenLabel.Tag = this.Screen;
            this.ScreenLabel.Text = "One page / one screen";
            this.ScreenLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ScreenLabel.Click += new System.EventHandler(this.RadioButtonLabel_Click);
            // 
            // PollingRatePanel
            // 
            this.PollingRatePanel.BackColor = System.Drawing.Color.Transparent;
            this.PollingRatePanel.Controls.Add(this._125Hz);
            this.PollingRatePanel.Controls.Add(this._250Hz);
            this.PollingRatePanel.Controls.Add(this._500Hz);
            this.PollingRatePanel.Controls.Add(this._1000Hz);
            this.PollingRatePanel.Controls.Add(this._125HzLabel);
            this.PollingRatePanel.Controls.Add(this._250HzLabel);
            this.PollingRatePanel.Controls.Add(this._500HzLabel);
            this.PollingRatePanel.Controls.Add(this._1000HzLabel);
            this.PollingRatePanel.Location = new System.Drawing.Point(31, 242);
            this.PollingRatePanel.Name = "PollingRatePanel";
            this.PollingRatePanel.Size = new System.Drawing.Size(210, 120);
            this.PollingRatePanel.TabIndex = 64;
            this.PollingRatePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // _125Hz
            // 
            this._125Hz.BackColor = System.Drawing.Color.Transparent;
            this._125Hz.Location = new System.Drawing.Point(0, 0);
            this._125Hz.Name = "125";
            this._125Hz.Size = new System.Drawing.Size(14, 14);
            this._125Hz.TabIndex = 0;
            this._125Hz.UseVisualStyleBackColor = false;
            this._125Hz.CheckedChanged += new System.EventHandler(this.PollingRateRadioButton_CheckedChanged);
            // 
            // _250Hz
            // 
            this._250Hz.BackColor = System.Drawing.Color.Transparent;
            this._250Hz.Location = new System.Drawing.Point(0, 24);
            this._250Hz.Name = "250";
            this._250Hz.Size = new System.Drawing.Size(14, 14);
            this._250Hz.TabIndex = 1;
            this._250Hz.UseVisualStyleBackColor = false;
            this._250Hz.CheckedChanged += new System.EventHandler(this.PollingRateRadioButton_CheckedChanged);
            // 
            // _500Hz
            // 
            this._500Hz.BackColor = System.Drawing.Color.Transparent;
            this._500Hz.Location = new System.Drawing.Point(0, 48);
            this._500Hz.Name = "500";
            this._500Hz.Size = new System.Drawing.Size(14, 14);
            this._500Hz.TabIndex = 2;
            this._500Hz.UseVisualStyleBackColor = false;
            this._500Hz.CheckedChanged += new System.EventHandler(this.PollingRateRadioButton_CheckedChanged);
            // 
            // _1000Hz
            // 
            this._1000Hz.BackColor = System.Drawing.Color.Transparent;
            this._1000Hz.Location = new System.Drawing.Point(0, 72);
            this._1000Hz.Name = "1000";
            this._1000Hz.Size = new System.Drawing.Size(14, 14);
            this._1000Hz.TabIndex = 3;
            this._1000Hz.UseVisualStyleBackColor = false;
            this._1000Hz.CheckedChanged += new System.EventHandler(this.PollingRateRadioButton_CheckedChanged);
            // 
            // _125HzLabel
            // 
            this._125HzLabel.BackColor = System.Drawing.Color.Transparent;
            this._125HzLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._125HzLabel.ForeColor = System.Drawing.Color.Black;
            this._125HzLabel.Location = new System.Drawing.Point(24, 0);
            this._125HzLabel.Name = "_125HzLabel";
            this._125HzLabel.Size = new System.Drawing.Size(186, 14);
            this._125HzLabel.TabIndex = 4;
            this._125HzLabel.Tag = this._125Hz;
            this._125HzLabel.Text = "125 Hz";
            this._125HzLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._125HzLabel.Click += new System.EventHandler(this.RadioButtonLabel_Click);
            // 
            // _250HzLabel
            // 
            this._250HzLabel.BackColor = System.Drawing.Color.Transparent;
            this._250HzLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._250HzLabel.ForeColor = System.Drawing.Color.Black;
            this._250HzLabel.Location = new System.Drawing.Point(24, 24);
            this._250HzLabel.Name = "_250HzLabel";
            this._250HzLabel.Size = new System.Drawing.Size(186, 14);
            this._250HzLabel.TabIndex = 5;
            this._250HzLabel.Tag = this._250Hz;
            this._250HzLabel.Text = "250 Hz";
            this._250HzLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._250HzLabel.Click += new System.EventHandler(this.RadioButtonLabel_Click);
            // 
            // _500HzLabel
            // 
            this._500HzLabel.BackColor = System.Drawing.Color.Transparent;
            this._500HzLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._500HzLabel.ForeColor = System.Drawing.Color.Black;
            this._500HzLabel.Location = new System.Drawing.Point(24, 48);
            this._500HzLabel.Name = "_500HzLabel";
            this._500HzLabel.Size = new System.Drawing.Size(186, 14);
            this._500HzLabel.TabIndex = 6;
            this._500HzLabel.Tag = this._500Hz;
            this._500HzLabel.Text = "500 Hz";
            this._500HzLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._500HzLabel.Click += new System.EventHandler(this.RadioButtonLabel_Click);
            // 
            // _1000HzLabel
            // 
            this._1000HzLabel.BackColor = System.Drawing.Color.Transparent;
            this._1000HzLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._1000HzLabel.ForeColor = System.Drawing.Color.Black;
            this._1000HzLabel.Location = new System.Drawing.Point(24, 72);
            this._1000HzLabel.Name = "_1000HzLabel";
            this._1000HzLabel.Size = new System.Drawing.Size(186, 14);
            this._1000HzLabel.TabIndex = 7;
            this._1000HzLabel.Tag = this._1000Hz;
            this._1000HzLabel.Text = "1000 Hz";
            this._1000HzLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._1000HzLabel.Click += new System.EventHandler(this.RadioButtonLabel_Click);
            // 
            // CurrentDevicePicture
            // 
            this.CurrentDevicePicture.BackColor = System.Drawing.Color.Transparent;
            this.CurrentDevicePicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.CurrentDevicePicture.Location = new System.Drawing.Point(466, 41);
            this.CurrentDevicePicture.Name = "CurrentDevicePicture";
            this.CurrentDevicePicture.Size = new System.Drawing.Size(200, 120);
            this.CurrentDevicePicture.TabIndex = 65;
            this.CurrentDevicePicture.TabStop = false;
            this.CurrentDevicePicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // WindowName
            // 
            this.WindowName.BackColor = System.Drawing.Color.Transparent;
            this.WindowName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.WindowName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.WindowName.Location = new System.Drawing.Point(31, 36);
            this.WindowName.Name = "WindowName";
            this.WindowName.Size = new System.Drawing.Size(210, 20);
            this.WindowName.TabIndex = 66;
            this.WindowName.Text = "Advanced Settings";
            this.WindowName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.WindowName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // CurrentDeviceName
            // 
            this.CurrentDeviceName.AutoEllipsis = true;
            this.CurrentDeviceName.BackColor = System.Drawing.Color.Transparent;
            this.CurrentDeviceName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.CurrentDeviceName.ForeColor = System.Drawing.Color.Black;
            this.CurrentDeviceName.Location = new System.Drawing.Point(31, 58);
            this.CurrentDeviceName.Name = "CurrentDeviceName";
            this.CurrentDeviceName.RightAlignment = false;
            this.CurrentDeviceName.Size = new System.Drawing.Size(210, 25);
            this.CurrentDeviceName.TabIndex = 67;
            this.CurrentDeviceName.Text = "Current Device Name";
            this.CurrentDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.CurrentDeviceName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            // 
            // EuclidAdvancedSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.BackgroundImage = global::_telraNo.Resource.EuclidAdvancedSettingsBack;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(682, 516);
            this.Controls.Add(this.CurrentDeviceName);
            this.Controls.Add(this.WindowName);
            this.Controls.Add(this.CurrentDevicePicture);
            this.Controls.Add(this.EnableInertiaLabel);
            this.Controls.Add(this.LiftDetectionLabel);
            this.Controls.Add(this.PollingRateLabel);
            this.Controls.Add(this.MouseAccelerationLabel);
            this.Controls.Add(this.EnableInertia);
            this.Controls.Add(this.LiftDetection);
            this.Controls.Add(this.MouseAcceleration);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.MinimizeBtn);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.Defaults);
            this.Controls.Add(this.MouseMotionLabel);
            this.Controls.Add(this.WheelInertiaLabel);
            this.Controls.Add(this.ScrollingSizeLabel);
            this.Controls.Add(this.AlertPanel);
            this.Controls.Add(this.ScrollingSizePanel);
            this.Controls.Add(this.PollingRatePanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.Name = "EuclidAdvancedSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced Settings";
            this.Deactivate += new System.EventHandler(this.EuclidAdvancedSettings_Deactivate);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            this.AlertPanel.ResumeLayout(false);
            this.ScrollingSizePanel.ResumeLayout(false);
            this.PollingRatePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.CurrentDevicePicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private NoSelectButton CloseButton;
        private NoSelectButton MinimizeBtn;
        private NoSelectButton OK;
        private NoSelectButton Defaults;
        private FlatCheckBox MouseAcceleration;
        private FlatCheckBox EnableInertia;
        private FlatCheckBox LiftDetection;
        private System.Windows.Forms.Label MouseAccelerationLabel;
        private System.Windows.Forms.Label EnableInertiaLabel;
        private System.Windows.Forms.Label LiftDetectionLabel;
        private System.Windows.Forms.Label MouseMotionLabel;
        private System.Windows.Forms.Label WheelInertiaLabel;
        private System.Windows.Forms.Label ScrollingSizeLabel;
        private System.Windows.Forms.Label PollingRateLabel;
        private BorderPanel AlertPanel;
        private System.Windows.Forms.Label SpeedNotRecommendedLabel;
        private System.Windows.Forms.Button FixIt;
        private System.Windows.Forms.Panel ScrollingSizePanel;
        private FlatRadioButton Lines;
        private FlatRadioButton Screen;
        private System.Windows.Forms.Label LinesLabel;
        private System.Windows.Forms.Label ScreenLabel;
        private System.Windows.Forms.Panel PollingRatePanel;
        private FlatRadioButton _125Hz;
        private FlatRadioButton _250Hz;
        private FlatRadioButton _500Hz;
        private FlatRadioButton _1000Hz;
        private System.Windows.Forms.Label _125HzLabel;
        private System.Windows.Forms.Label _250HzLabel;
        private System.Windows.Forms.Label _500HzLabel;
        private System.Windows.Forms.Label _1000HzLabel;
        private System.Windows.Forms.PictureBox CurrentDevicePicture;
        private System.Windows.Forms.Label WindowName;
        internal NoPaddingLabel CurrentDeviceName;
        private NoSelectButton WheelOptions;
    }
}
