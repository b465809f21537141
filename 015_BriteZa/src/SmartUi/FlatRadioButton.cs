/*
 * A radio button painted by the control itself. OnPaint fills the client area with a fixed
 * background colour, stretches a selected or unselected resource image over it, and then raises
 * the Paint event. The constructor forces FlatStyle to Flat and exposes it as read-only.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace BriteZa.SmartUi {
    public class FlatRadioButton : RadioButton {
        private IContainer components = null;

        public FlatRadioButton() {
            this.InitializeComponent();
            // User painting and double buffering let OnPaint draw the whole control without
            // flicker.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            base.FlatStyle = FlatStyle.Flat;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FlatStyle FlatStyle {
            get { return base.FlatStyle; }
        }

        protected override void OnPaint(PaintEventArgs e) {
            using (Brush brush = new SolidBrush(Color.Gray_xFA)) {
                e.Graphics.FillRectangle(brush, ClientRectangle);

                if (Checked) {
                    e.Graphics.DrawImage(Resource.SmartUI_Radio_selected, ClientRectangle);
                } else {
                    e.Graphics.DrawImage(Resource.SmartUI_Radio_unselected, ClientRectangle);
                }

                // Raised after the images so subscribers draw on top. base.OnPaint is not called,
                // so the Text appears only if a Paint handler draws it.
                RaisePaintEvent(this, e);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    }
}
