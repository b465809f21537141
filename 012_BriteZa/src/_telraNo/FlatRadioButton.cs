/*
 * A RadioButton that lets the base control paint first and then covers its client rectangle with a
 * selected or unselected image.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace _telraNo
{
    /// <summary>
    /// Radio button drawn with flat images for the selected and unselected state.
    /// </summary>
    public class FlatRadioButton : RadioButton
    {
        //Declare Variables
        private IContainer components = null;

        // **** Constructor ****//
        public FlatRadioButton() : base()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the control starts with a transparent back color.
            this.BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base painting runs first, so the state image drawn next over the full client
            // rectangle covers it.
            base.OnPaint(e);

            if (Checked)
                e.Graphics.DrawImage(Resource.SmartUI_Radio_selected, this.ClientRectangle);
            else
                e.Graphics.DrawImage(Resource.SmartUI_Radio_unselected, this.ClientRectangle);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on explicit disposal, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
