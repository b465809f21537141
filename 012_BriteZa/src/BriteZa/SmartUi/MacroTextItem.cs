/*
 * A macro-sequence entry whose value is the text of an inner scrolling text box, plus a Pause
 * string that starts as "2".
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public partial class MacroTextItem : MacroSequenceItem
    {
        private const string DefaultPauseValue = "2";

        public MacroTextItem()
        {
            InitializeComponent();
        }

        public string Pause { get; set; } = DefaultPauseValue;

        public string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public new Image Image
        {
            get { return base.Image; }
        }

        /// <summary>
        /// The designer wires the panel, scroll bar and text box to these two handlers, so they
        /// re-raise hover as the item's own MouseEnter and MouseLeave while the pointer is over a
        /// child.
        /// </summary>
        private void ChildControl_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }

        private void ChildControl_MouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }
    }
}
