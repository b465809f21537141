namespace BriteZa.SmartUi
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Displays the panel to ask whether a user really wants to delete a node.
    /// </summary>
    public class DeleteButtonActionPanel : SingleBorderPanel
    {
        /// <summary>
        /// Label that displays the name of the action.
        /// </summary>
        public System.Windows.Forms.Label ActionName;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Button that confirms the deletion.
        /// </summary>
        private FlatButton DeleteBtn;

        /// <summary>
        /// Button that cancels the deletion.
        /// </summary>
        private FlatButton CancelBtn;

        /// <summary>
        /// Button that closes the panel.
        /// </summary>
        private FlatButton CloseButton;

        /// <summary>
        /// Label that displays the confirmation question.
        /// </summary>
        private System.Windows.Forms.Label areYouSure;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteButtonActionPanel"/> class.
        /// </summary>
        public DeleteButtonActionPanel()
        {
            // The panel has no border, no taskbar entry and is centred on its parent. Delete
            // closes with OK, while Cancel, Close and Escape (through CancelButton) close with
            // Cancel.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteButtonActionPanel"/> class with the given question.
        /// </summary>
        /// <param name="areYouSure">Resource key of the question to display.</param>
        public DeleteButtonActionPanel(string areYouSure)
            : this()
        {
            // The argument is a resource key, not display text; the label shows whatever
            // EmbeddedResources returns for it.
            this.areYouSure.Text = EmbeddedResources.GetString(areYouSure);
        }

        /// <summary>
        /// Util method for CancelPanel mouse down event.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event arguments.</param>
        private void DeleteButtonActionPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // The panel and both labels route MouseDown here, so a press on a label is handled
            // like one on the panel itself.
            this.BaseMouseDown(sender, e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary> 
        private void InitializeComponent()
        {
            this.DeleteBtn = new FlatButton();
            this.CancelBtn = new FlatButton();
            this.ActionName = new System.Windows.Forms.Label();
            this.CloseButton = new FlatButton();
            this.areYouSure = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // 
            // DeleteBtn
            // 
            this.DeleteBtn.BackColor = System.Drawing.Color.White;
            this.DeleteBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.DeleteBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.DeleteBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.DeleteBtn.Location = new System.Drawing.Point(61, 190);
            this.DeleteBtn.Name = "DeleteBtn";
            this.DeleteBtn.Size = new System.Drawing.Size(100, 28);
            this.DeleteBtn.TabIndex = 0;
            this.DeleteBtn.Text = EmbeddedResources.GetString("Delete");
            this.DeleteBtn.UseVisualStyleBackColor = false;

            // 
            // CancelBtn
            // 
            this.CancelBtn.BackColor = System.Drawing.Color.White;
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.CancelBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.CancelBtn.Location = new System.Drawing.Point(171, 190);
            this.CancelBtn.Name = "CancelButton";
            this.CancelBtn.Size = new System.Drawing.Size(100, 28);
            this.CancelBtn.TabIndex = 1;
            this.CancelBtn.Text = EmbeddedResources.GetString("Cancel");
            this.CancelBtn.UseVisualStyleBackColor = false;

            // 
            // ActionName
            // 
            this.ActionName.BackColor = System.Drawing.Color.Transparent;
            this.ActionName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ActionName.Location = new System.Drawing.Point(31, 122);
            this.ActionName.Name = "ActionName";
            this.ActionName.Size = new System.Drawing.Size(190, 20);
            this.ActionName.TabIndex = 2;
            this.ActionName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ActionName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DeleteButtonActionPanel_MouseDown);

            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new System.Drawing.Point(272, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 23;
            this.CloseButton.UseVisualStyleBackColor = false;

            // 
            // areYouSure
            // 
            this.areYouSure.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            this.areYouSure.BackColor = System.Drawing.Color.Transparent;
            this.areYouSure.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.areYouSure.Location = new System.Drawing.Point(31, 72);
            this.areYouSure.Name = "areYouSure";
            this.areYouSure.Size = new System.Drawing.Size(190, 40);
            this.areYouSure.TabIndex = 24;
            this.areYouSure.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.areYouSure.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DeleteButtonActionPanel_MouseDown);

            // 
            // DeleteButtonActionPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = Resource.DeleteMacroBack;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(302, 232);
            this.Controls.Add(this.areYouSure);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ActionName);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.DeleteBtn);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DeleteButtonActionPanel";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DeleteButtonActionPanel";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DeleteButtonActionPanel_MouseDown);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
