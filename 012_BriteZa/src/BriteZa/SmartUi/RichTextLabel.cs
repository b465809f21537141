/*
 * A read-only, borderless rich-text box that acts as a label: it cannot be selected, it ignores
 * right mouse clicks and it keeps the arrow cursor. The Text setter remembers the value it is
 * given. Between BeginInit and EndInit the value is only stored, and EndInit applies it. When
 * Format is Html, the plain text is loaded first and the resulting RTF is then rewritten so that b
 * and strong tags become bold control words.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using BriteZa.Win32;
using BriteZa.Win32.User32;

namespace BriteZa.SmartUi
{
    public class RichTextLabel : RichTextBox, ISupportInitialize
    {
        /// <summary>
        /// Last value given to Text. The getter returns it in place of the control's own text, and
        /// assigning Rtf clears it.
        /// </summary>
        private string? text;
        /// <summary>
        /// True between BeginInit and EndInit. While it is set, the Text setter only records the
        /// value.
        /// </summary>
        private bool initializing;


        public RichTextLabel()
        {
            base.ReadOnly = true;
            base.BorderStyle = BorderStyle.None;
            base.TabStop = false;
            // With Selectable turned off, the control cannot take focus or be selected, just like
            // a label.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor, true);
        }


        [DefaultValue(BorderStyle.FixedSingle)]
        public new System.Windows.Forms.BorderStyle BorderStyle => System.Windows.Forms.BorderStyle.FixedSingle;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool ReadOnly => base.ReadOnly;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool TabStop => base.TabStop;

        public string Format { get; set; } = System.Windows.DataFormats.UnicodeText;
        [DefaultValue(HorizontalAlignment.Left)]
        public new System.Windows.Forms.HorizontalAlignment TextAlign
        {
            get { return base.SelectionAlignment; }
            set { base.SelectionAlignment = value; }
        }

        public new string Rtf
        {
            get => base.Rtf;
            set
            {
                text = null;
                base.Rtf = value;
            }
        }

        public override string Text
        {
            // Returns the cached string, so Html-format text reads back with its tags instead of
            // the rendered characters.
            get => text != null ? text : base.Text;
            set
            {
                text = value;
                if (initializing)
                    return;

                base.Text = value;
                // Example: "a <b>x</b>" is loaded as plain text, and in the RTF it produces, the
                // tags become "\b x\b0 ".
                if (Format == System.Windows.DataFormats.Html)
                    base.Rtf = ReplaceHtmlTags(Rtf);
            }
        }

        /// <summary>
        /// Only the four exact, case-sensitive tags are replaced; all other markup passes through
        /// unchanged. Null or empty input gives an empty string.
        /// </summary>
        public static string ReplaceHtmlTags(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;

            StringBuilder rtf = new StringBuilder(html);
            rtf.Replace("<b>", @"\b ");
            rtf.Replace("</b>", @"\b0 ");
            rtf.Replace("<strong>", @"\b ");
            rtf.Replace("</strong>", @"\b0 ");

            return rtf.ToString();
        }

        public void BeginInit() => initializing = true;

        public void EndInit()
        {
            initializing = false;

            // Replays the value stored during initialization now that initializing is false, so it
            // reaches the control and the Html conversion runs.
            var s = text;
            text = null;
            Text = s;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Resets the cursor on hover, so the text-box I-beam does not appear.
            Cursor = Cursors.Default;
        }

        protected override void WndProc(ref Message m)
        {
            switch ((WM)m.Msg)
            {
                // Right-button down and up messages return early, so they never reach
                // RichTextBox's default handling.
                case WM.RButtonDown:
                case WM.RButtonUp:
                    return;
            }

            base.WndProc(ref m);
        }
    }
}
