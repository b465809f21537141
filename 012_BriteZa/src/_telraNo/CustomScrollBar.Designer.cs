using System.Windows.Forms;
namespace _telraNo {
	partial class CustomScrollBar {

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.SuspendLayout();
			this.Name = "CustomScrollBar";
			this.MouseDown += new MouseEventHandler(this.CustomScrollBar_MouseDown);
			this.MouseLeave += new System.EventHandler(this.CustomScrollBar_MouseLeave);
			this.MouseMove += new MouseEventHandler(this.CustomScrollBar_MouseMove);
			this.MouseUp += new MouseEventHandler(this.CustomScrollBar_MouseUp);
			this.ResumeLayout(false);
		}
	}
}
