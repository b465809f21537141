using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi {

  /// <summary>
  /// Label drawn with TextRenderer and no padding, with end ellipsis and a tooltip showing the full
  /// text when it does not fit.
  /// </summary>
  public class NoPaddingLabel : Label {
    private readonly ToolTip toolTip = new ToolTip();
    private TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
    private TextFormatFlags textAlign;
    private bool autoSize;
    private bool multiLine;

    public NoPaddingLabel() {
      // The base constructor sets TextAlign before this runs, so it is set again here to fill
      // textAlign.
      InitializeComponent();

      // Add some defaults for the alignment and padding.
      TextAlign = ContentAlignment.MiddleLeft;

      base.Padding = new Padding(0);
      // The base AutoSize stays off; sizing is done by AutoResize.
      base.AutoSize = false;
    }

    private System.ComponentModel.IContainer components;

    public System.Drawing.Color MouseOverForeColor { get; set; }

    public new bool AutoSize {
      get => autoSize;
      set {
        if (autoSize != value) {
          autoSize = value;
          if (value) {
            AutoResize();
          }
          OnAutoSizeChanged(new EventArgs());
        }
      }
    }

    public override string Text {
      get => base.Text;
      set {
        // A newline switches painting to word wrap; otherwise text is drawn on one line.
        multiLine = value.Contains("\n");
        base.Text = value;
        if (autoSize) {
          AutoResize();
        }
      }
    }

    /// <summary>
    /// Read-only, so padding stays at zero.
    /// </summary>
    public new Padding Padding => base.Padding;

    [System.ComponentModel.DefaultValue(ContentAlignment.MiddleLeft)]
    public override ContentAlignment TextAlign {
      get => base.TextAlign;
      set {
        // Maps each ContentAlignment to TextFormatFlags; left and top need no flag.
        switch (value) {
          case ContentAlignment.TopLeft:
            textAlign = TextFormatFlags.Default;
            break;

          case ContentAlignment.TopCenter:
            textAlign = TextFormatFlags.HorizontalCenter;
            break;

          case ContentAlignment.TopRight:
            textAlign = TextFormatFlags.Right;
            break;

          case ContentAlignment.MiddleLeft:
            textAlign = TextFormatFlags.VerticalCenter;
            break;

          case ContentAlignment.MiddleCenter:
            textAlign = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
            break;

          case ContentAlignment.MiddleRight:
            textAlign = TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
            break;

          case ContentAlignment.BottomLeft:
            textAlign = TextFormatFlags.Bottom;
            break;

          case ContentAlignment.BottomCenter:
            textAlign = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
            break;

          case ContentAlignment.BottomRight:
            textAlign = TextFormatFlags.Bottom | TextFormatFlags.Right;
            break;
        }
        base.TextAlign = value;
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      var multiLineBits = multiLine ? (TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl) : TextFormatFlags.SingleLine;
      // Measured with unbounded size so the width is the full text width, compared to the client
      // width for the tooltip.
      var size = TextRenderer.MeasureText(e.Graphics, Text, Font, new Size(int.MaxValue, int.MaxValue), flags | textAlign | multiLineBits);
      toolTip.SetToolTip(this, size.Width > ClientRectangle.Width ? Text : null);

      TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, BackColor, flags | textAlign | multiLineBits);
    }

    private void AutoResize() {
      // Adds 3 pixels of width and 1 of height to the measured text; a MaximumSize of 0x0 leaves
      // the measure unbounded.
      const int Margin = 3;
      SizeF maxSize = MaximumSize;
      using (var tg = CreateGraphics()) {
        SizeF stringMetrics = tg.MeasureString(Text, Font, maxSize, StringFormat.GenericTypographic);
        Size = new Size((int)(stringMetrics.Width + Margin), (int)(stringMetrics.Height + 1));
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
    }
  }
}
