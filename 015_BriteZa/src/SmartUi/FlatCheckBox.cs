/*
 * A check box drawn entirely from resource images: OnPaint skips the base painting and stretches a
 * single bitmap over the whole client area according to CheckState. Only the checked state has a
 * separate image for a disabled box. The constructor makes data bindings update their source on
 * every property change rather than on validation.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi {
    public class FlatCheckBox : CheckBox {
        private IContainer components = null;

        public FlatCheckBox() {
            this.InitializeComponent();
            this.DataBindings.DefaultDataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
        }

        protected override void OnPaint(PaintEventArgs pevent) {
            if (CheckState == CheckState.Checked) {
                if (Enabled) {
                    pevent.Graphics.DrawImage(Resource.SmartUI_Box_checked, ClientRectangle);
                } else {
                    pevent.Graphics.DrawImage(Resource.SmartUI_Box_checked_inactive, ClientRectangle);
                }
            } else if (CheckState == CheckState.Indeterminate) {
                pevent.Graphics.DrawImage(Resource.SmartUI_Box_indeterminate, ClientRectangle);
            } else {
                pevent.Graphics.DrawImage(Resource.SmartUI_Box_unchecked, ClientRectangle);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The container is created but nothing is added to it here.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    }
}
