/*
 * A CheckBox whose whole face is one image per check state, stretched over the client rectangle in
 * OnPaint. Because the override never calls the base OnPaint, the standard glyph and text are not
 * drawn by it.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace _telraNo
{
    /// <summary>
    /// Check box drawn with flat images for each check state.
    /// </summary>
    public class FlatCheckBox : CheckBox
    {
        //Declare Variables
        private IContainer components = null;

        // **** Constructor ****//
        public FlatCheckBox() : base()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the checked state has separate images for enabled and disabled; the
            // indeterminate and unchecked images are drawn whatever Enabled is.
            if (this.CheckState==CheckState.Checked)
            {
                if (this.Enabled)
                    e.Graphics.DrawImage(Resource.SmartUI_Box_checked, this.ClientRectangle);
                else
                    e.Graphics.DrawImage(Resource.SmartUI_Box_checked_inactive, this.ClientRectangle);
            }
            else if (this.CheckState == CheckState.Indeterminate)
            {
                e.Graphics.DrawImage(Resource.SmartUI_Box_indeterminate, this.ClientRectangle);
            }
            else
            {
                e.Graphics.DrawImage(Resource.SmartUI_Box_unchecked, this.ClientRectangle);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on explicit disposal, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose later releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
