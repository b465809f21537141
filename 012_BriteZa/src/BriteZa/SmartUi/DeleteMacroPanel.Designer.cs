using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    partial class DeleteMacroPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.DeleteBtn = new BriteZa.SmartUi.NoSelectButton();
            this.CancelBtn = new BriteZa.SmartUi.NoSelectButton();
            this.MacroName = new System.Windows.Forms.Label();
            this.CloseButton = new BriteZa.SmartUi.NoSelectButton();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.DeleteBtn.BackColor = System.Drawing.Color.White;
            this.DeleteBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.DeleteBtn.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            this.DeleteBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.DeleteBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.DeleteBtn.HoverImage = null;
            this.DeleteBtn.Location = new System.Drawing.Point(61, 190);
            this.DeleteBtn.Name = "DeleteBtn";
            this.DeleteBtn.RegularImage = null;
            this.DeleteBtn.Size = new System.Drawing.Size(100, 28);
            this.DeleteBtn.TabIndex = 0;
            this.DeleteBtn.Text = EmbeddedResources.GetString("Delete");
            this.DeleteBtn.UseVisualStyleBackColor = false;

            this.CancelBtn.BackColor = System.Drawing.Color.White;
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.CancelBtn.HoverImage = null;
            this.CancelBtn.Location = new System.Drawing.Point(171, 190);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.RegularImage = null;
            this.CancelBtn.Size = new System.Drawing.Size(100, 28);
            this.CancelBtn.TabIndex = 1;
            this.CancelBtn.Text = EmbeddedResources.GetString("Cancel");
            this.CancelBtn.UseVisualStyleBackColor = false;

            this.MacroName.BackColor = System.Drawing.Color.Transparent;
            this.MacroName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.MacroName.Location = new System.Drawing.Point(31, 122);
            this.MacroName.Name = "MacroName";
            this.MacroName.Size = new System.Drawing.Size(190, 20);
            this.MacroName.TabIndex = 2;
            this.MacroName.TextAlign = ContentAlignment.MiddleLeft;
            this.MacroName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DeleteMacroPanel_MouseDown);

            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.HoverImage = Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = (Image)Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new System.Drawing.Point(272, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.RegularImage = Resource.SmartUI_BTN_Close;
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 23;
            this.CloseButton.UseVisualStyleBackColor = false;

            this.label1.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(31, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(190, 40);
            this.label1.TabIndex = 24;
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DeleteMacroPanel_MouseDown);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = Resource.DeleteMacroBack;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CancelButton = CancelBtn;
            this.ClientSize = new System.Drawing.Size(302, 232);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.MacroName);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.DeleteBtn);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DeleteMacroPanel";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DeleteMacroPanel";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DeleteMacroPanel_MouseDown);
            this.ResumeLayout(false);

        }

        private NoSelectButton DeleteBtn;
        private NoSelectButton CancelBtn;
        public System.Windows.Forms.Label MacroName;
        private NoSelectButton CloseButton;
        private System.Windows.Forms.Label label1;
    }
}
