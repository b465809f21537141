/*
 * Designer-expandable flat-look settings for FlatButton. Border size and the checked, pressed and
 * hover back colours pass straight through to the wrapped Windows Forms FlatButtonAppearance. The
 * hover border colour, fore colour, image and font are only stored here, and
 * FlatButton.IsMouseOver applies them. BorderColor is kept both here and on the wrapped object, so
 * FlatButton can restore it after hovering.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi {
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FlatButtonAppearance {
        /// <summary>
        /// The button's own appearance object, taken from the button in the constructor.
        /// </summary>
        private readonly System.Windows.Forms.FlatButtonAppearance buttonAppearance;
        /// <summary>
        /// Written to the wrapped appearance in the constructor, so a new button starts with this
        /// border colour.
        /// </summary>
        private System.Drawing.Color borderColor = Color.Gray_xD9;

        [DefaultValue(typeof(System.Drawing.Color), "")]
        public System.Drawing.Color MouseOverBorderColor { get; set; }  = System.Drawing.Color.FromArgb(0x66, 0x66, 0x66);

        [DefaultValue(typeof(System.Drawing.Color), "")]
        public System.Drawing.Color MouseOverForeColor { get; set; }  = System.Drawing.Color.Empty;

        public FlatButtonAppearance(Button button) {
            this.buttonAppearance = button.FlatAppearance;
            this.buttonAppearance.BorderColor = this.borderColor;
        }

        private FlatButtonAppearance() { }

        [DefaultValue(1)]
        public int BorderSize {
            get { return this.buttonAppearance.BorderSize; }
            set { this.buttonAppearance.BorderSize = value; }
        }

        [DefaultValue(typeof(System.Drawing.Color), "")]
        public System.Drawing.Color BorderColor {
            get { return this.borderColor; }
            // Stores the value locally as well, because the base border colour is overwritten
            // during hover.
            set {
                this.borderColor = value;
                this.buttonAppearance.BorderColor = value;
            }
        }

        [DefaultValue(typeof(System.Drawing.Color), "")]
        public System.Drawing.Color CheckedBackColor {
            get { return this.buttonAppearance.CheckedBackColor; }
            set { this.buttonAppearance.CheckedBackColor = value; }
        }

        [DefaultValue(typeof(System.Drawing.Color), "")]
        public System.Drawing.Color MouseDownBackColor {
            get { return this.buttonAppearance.MouseDownBackColor; }
            set { this.buttonAppearance.MouseDownBackColor = value; }
        }

        [DefaultValue(typeof(System.Drawing.Color), "")]
        public System.Drawing.Color MouseOverBackColor {
            get { return this.buttonAppearance.MouseOverBackColor; }
            set { this.buttonAppearance.MouseOverBackColor = value; }
        }

        /// <summary>
        /// Null means the image is not swapped while hovering.
        /// </summary>
        [DefaultValue(null)]
        public Image MouseOverImage { get; set; }

        /// <summary>
        /// Null means the font is not swapped while hovering.
        /// </summary>
        [DefaultValue(null)]
        public Font MouseOverFont { get; set; }
    }
}
