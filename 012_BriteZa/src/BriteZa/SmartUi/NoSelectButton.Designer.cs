using System.ComponentModel;

namespace BriteZa.SmartUi
{
    partial class NoSelectButton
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

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.MouseLeave += new System.EventHandler(this.NoSelectButton_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NoSelectButton_MouseMove);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
