/*
 * Renders one device as a clickable card showing its image, name and, for long serial numbers, a
 * PID line, and raises DeviceClicked or DeleteClicked for the owning form. Every child control
 * forwards Click, MouseEnter and MouseLeave to the panel's own handlers, so the whole card acts as
 * one hover and click target. Selectable picks the mode: when true, a click marks the panel
 * selected until DeselectDevice is called; when false, hovering reveals the delete button instead.
 * OnPaint draws the border while hovered or selected and hides the delete button otherwise.
 */
namespace _dorbeTo
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class DevicePanel : UserControl
    {
        /// <summary>
        /// Set when the mouse or keyboard focus enters the card, and cleared on leave or by
        /// DeselectDevice; together with IsSelected it decides whether OnPaint draws the border.
        /// </summary>
        private bool _isHovered;
        private readonly Pen _borderColor = new Pen(Color.FromArgb(217, 217, 217));
        private readonly Color _backColor = Color.FromArgb(250, 250, 250);
        private readonly Color _hoverBackColor = Color.White;

        public event EventHandler DeleteClicked;
        public event EventHandler DeviceClicked;
        public DeviceType DeviceType { get; private set; }
        public bool IsSelected { get; private set; }
        /// <summary>
        /// When true, clicks select the card and the delete button never appears; when false,
        /// clicks only raise DeviceClicked and hovering shows the delete button.
        /// </summary>
        public bool Selectable { get; set; }

        public DevicePanel(DeviceType devType)
        {
            this.DeviceType = devType;

            this.InitializeComponent();

            // Clears the designer placeholder text, so the PID line stays blank unless the
            // DeviceInfo constructor fills it.
            this.PID_Lbl.Text = string.Empty;
            this.DeleteBtn.Visible = false;

            this.DeviceImg.Image = GetDeviceImage(this.DeviceType);
            this.DeviceNameLbl.Text = DeviceInfo.GetDeviceName(this.DeviceType);
        }

        public DevicePanel(DeviceInfo device) : this(device.Type)
        {
            // Serial numbers of 10 characters or fewer leave the label empty; a 12-character
            // serial shows as "PID: " followed by the serial.
            if (device.SerialNumber.Length > 10)
            {
                this.PID_Lbl.Text = $"PID: {device.SerialNumber}";
            }

            // DeleteBtn_Click passes the button itself as sender, so DeleteClicked handlers can
            // read this slot index from the sender's Tag.
            this.DeleteBtn.Tag = device.SlotIndex;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (this._isHovered || this.IsSelected)
            {
                // DrawRectangle paints the right and bottom edges at X+Width and Y+Height, so a
                // 220x200 client area becomes 219x199 to keep those edges inside the control.
                var rect = this.ClientRectangle;
                rect.Height -= 1;
                rect.Width -= 1;
                e.Graphics.DrawRectangle(this._borderColor, rect);
            }
            else
            {
                // MouseLeave does not hide the button itself; it disappears on the next repaint,
                // such as the one caused when MouseLeave restores BackColor.
                this.DeleteBtn.Visible = false;
            }
        }

        #region Events

        /// <summary>
        /// Also wired to the panel's focus Enter event, so tabbing onto the card highlights it as
        /// hovering does.
        /// </summary>
        private void DevicePanel_MouseEnter(object sender, EventArgs e)
        {
            this._isHovered = true;
            this.BackColor = this._hoverBackColor;
            if (!this.Selectable)
            {
                this.DeleteBtn.Visible = true;
            }
        }

        private void DevicePanel_MouseLeave(object sender, EventArgs e)
        {
            this._isHovered = false;
            // A selected card keeps the hover colour after the mouse leaves.
            if (!this.IsSelected)
            {
                this.BackColor = this._backColor;
            }
        }

        private void DevicePanel_Click(object sender, EventArgs e)
        {
            this.SelectDevice();
        }

        private void DevicePanel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.SelectDevice();
            }
        }

        private void DeleteBtn_Click(object sender, EventArgs e)
        {
            this.DeleteClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Resets both flags so OnPaint stops drawing the border, and restores the normal
        /// background colour.
        /// </summary>
        public void DeselectDevice()
        {
            this.IsSelected = false;
            this._isHovered = false;
            this.BackColor = this._backColor;
        }

        /// <summary>
        /// DeviceClicked is raised whether or not the card is Selectable; only IsSelected depends
        /// on that property.
        /// </summary>
        public void SelectDevice()
        {
            this._isHovered = true;
            this.BackColor = this._hoverBackColor;
            if (this.Selectable)
            {
                this.IsSelected = true;
            }

            this.DeviceClicked?.Invoke(this, new EventArgs());
        }

        #endregion

        #region Static Methods

        public static PictureBox GetDevicePictureBox(DeviceType deviceType)
        {
            var pb = new PictureBox
            {
                Image = GetDeviceImage(deviceType),
                BackColor = Color.Transparent
            };

            pb.Size = pb.Image.Size;
            return pb;
        }

        /// <summary>
        /// Returns null for any DeviceType not listed below.
        /// </summary>
        public static Image GetDeviceImage(DeviceType deviceType)
        {
            Image img = null;
            switch (deviceType)
            {
                case DeviceType.CM:
                    img = Properties.Resources.SmartUI_Device_Euclid;
                    break;

                case DeviceType.CMCW:
                    img = Properties.Resources.SmartUI_Device_Euclid7;
                    break;

                case DeviceType.CMPWL:
                    img = Properties.Resources.SmartUI_Device_Euclid6;
                    break;

                case DeviceType.CMPW:
                    img = Properties.Resources.SmartUI_Device_Euclid3;
                    break;

                case DeviceType.CMW:
                    img = Properties.Resources.SmartUI_Device_Euclid2;
                    break;

                // NP and NPP share one image, as SMPW and SMPWBE do further down.
                case DeviceType.NP:
                case DeviceType.NPP:
                    img = Properties.Resources.SmartUI_Device_ScoutNP;
                    break;

                case DeviceType.SMW:
                    img = Properties.Resources.SmartUI_Device_SMwireless;
                    break;

                case DeviceType.SMPW:
                case DeviceType.SMPWBE:
                    img = Properties.Resources.SmartUI_Device_SMpro;
                    break;

                case DeviceType.SMWBE:
                    img = Properties.Resources.SmartUI_Device_SMWBE;
                    break;
            }

            return img;
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private PictureBox DeviceImg;
        private Label DeviceNameLbl;
        private Label PID_Lbl;
        internal NoSelectButton DeleteBtn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.DeviceNameLbl = new Label();
            this.PID_Lbl = new Label();
            this.DeleteBtn = new NoSelectButton();
            this.DeviceImg = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)this.DeviceImg).BeginInit();
            this.SuspendLayout();
            // 
            // DeviceNameLbl
            // 
            this.DeviceNameLbl.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.DeviceNameLbl.Location = new Point(11, 154);
            this.DeviceNameLbl.Name = "DeviceNameLbl";
            this.DeviceNameLbl.Size = new Size(200, 20);
            this.DeviceNameLbl.TabIndex = 21;
            this.DeviceNameLbl.Text = "Device name";
            this.DeviceNameLbl.TextAlign = ContentAlignment.MiddleCenter;
            this.DeviceNameLbl.Click += new EventHandler(this.DevicePanel_Click);
            this.DeviceNameLbl.MouseEnter += new EventHandler(this.DevicePanel_MouseEnter);
            this.DeviceNameLbl.MouseLeave += new EventHandler(this.DevicePanel_MouseLeave);
            // 
            // PID_Lbl
            // 
            this.PID_Lbl.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.PID_Lbl.ForeColor = Color.Gray;
            this.PID_Lbl.Location = new Point(11, 174);
            this.PID_Lbl.Name = "PID_Lbl";
            this.PID_Lbl.Size = new Size(200, 15);
            this.PID_Lbl.TabIndex = 20;
            this.PID_Lbl.Text = "PID: X1234567890";
            this.PID_Lbl.TextAlign = ContentAlignment.MiddleCenter;
            this.PID_Lbl.Click += new EventHandler(this.DevicePanel_Click);
            this.PID_Lbl.MouseEnter += new EventHandler(this.DevicePanel_MouseEnter);
            this.PID_Lbl.MouseLeave += new EventHandler(this.DevicePanel_MouseLeave);
            // 
            // DeleteBtn
            // 
            this.DeleteBtn.BackgroundImageLayout = ImageLayout.Center;
            this.DeleteBtn.FlatAppearance.BorderSize = 0;
            this.DeleteBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.DeleteBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.DeleteBtn.FlatStyle = FlatStyle.Flat;
            this.DeleteBtn.HoverImage = Properties.Resources.SmartUI_remove_device_hover;
            this.DeleteBtn.Image = Properties.Resources.SmartUI_remove_device_initial;
            this.DeleteBtn.Location = new Point(187, 9);
            this.DeleteBtn.Name = "DeleteBtn";
            this.DeleteBtn.Size = new Size(24, 24);
            this.DeleteBtn.TabIndex = 3;
            this.DeleteBtn.TabStop = false;
            this.DeleteBtn.UseVisualStyleBackColor = false;
            this.DeleteBtn.Click += new EventHandler(this.DeleteBtn_Click);
            this.DeleteBtn.MouseEnter += new EventHandler(this.DevicePanel_MouseEnter);
            this.DeleteBtn.MouseLeave += new EventHandler(this.DevicePanel_MouseLeave);
            // 
            // DeviceImg
            // 
            this.DeviceImg.Location = new Point(11, 29);
            this.DeviceImg.Name = "DeviceImg";
            this.DeviceImg.Size = new Size(200, 120);
            this.DeviceImg.SizeMode = PictureBoxSizeMode.CenterImage;
            this.DeviceImg.TabIndex = 0;
            this.DeviceImg.TabStop = false;
            this.DeviceImg.Click += new EventHandler(this.DevicePanel_Click);
            this.DeviceImg.MouseEnter += new EventHandler(this.DevicePanel_MouseEnter);
            this.DeviceImg.MouseLeave += new EventHandler(this.DevicePanel_MouseLeave);
            // 
            // DevicePanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(250, 250, 250);
            this.Controls.Add(this.PID_Lbl);
            this.Controls.Add(this.DeviceNameLbl);
            this.Controls.Add(this.DeleteBtn);
            this.Controls.Add(this.DeviceImg);
            this.DoubleBuffered = true;
            this.Name = "DevicePanel";
            this.Size = new Size(220, 200);
            this.Click += new EventHandler(this.DevicePanel_Click);
            this.Enter += new EventHandler(this.DevicePanel_MouseEnter);
            this.KeyDown += new KeyEventHandler(this.DevicePanel_KeyDown);
            this.Leave += new EventHandler(this.DevicePanel_MouseLeave);
            this.MouseEnter += new EventHandler(this.DevicePanel_MouseEnter);
            this.MouseLeave += new EventHandler(this.DevicePanel_MouseLeave);
            ((System.ComponentModel.ISupportInitialize)this.DeviceImg).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
