using System.Drawing;
using System.Windows.Forms;
using BriteZa.Win32;
using BriteZa.Win32.User32;

namespace BriteZa.SmartUi {

  /// <summary>
  /// Borderless composited window with a one-pixel border, drag support and minimize kept in step
  /// with its owner.
  /// </summary>
  public class SingleBorderPanel : FormKeyFilter {
    private const int WS_MINIMIZEBOX = 0x00020000;

    public SingleBorderPanel() : this(WindowExStyles.None) {}

    public SingleBorderPanel(WindowExStyles exStyle) : base (exStyle | WindowExStyles.Composited) {
      startPosition = base.StartPosition;
    }

    private readonly Pen inactiveBorderPen = new Pen(Color.Gray_xD9);
    private readonly Pen activeBorderPen = new Pen(System.Drawing.Color.FromArgb(102, 102, 102));

    new public FormStartPosition StartPosition {
      get { return startPosition; }
      set {
        base.StartPosition = value;
        startPosition = value;
      }
    }

    protected override CreateParams CreateParams {
      get {
        var createParams = base.CreateParams;
        // Adds the minimize box style so the window can be minimized, for example from the
        // taskbar.
        createParams.Style |= WS_MINIMIZEBOX;
        return createParams;
      }
    }

    public virtual void Minimize() => WindowState = FormWindowState.Minimized;

    private bool isActivated;
    private Size? mouseGrabOffset;
    private FormStartPosition startPosition;

    protected void BaseMouseDown(object sender, MouseEventArgs e) {
      if (e.Button == MouseButtons.Left) {
        var control = sender as Control;
        if (control != null) {
          // Move and up handlers are added only for the drag and removed in BaseMouseUp.
          control.MouseUp += this.BaseMouseUp;
          control.MouseMove += this.BaseMouseMove;
          // Offset from the cursor to the window origin, kept so the window follows the cursor
          // while dragging.
          this.mouseGrabOffset = new Size(Cursor.Position - new Size(this.Location));
        }
      }
    }

    protected void BaseMouseMove(object sender, MouseEventArgs e) {
      if (this.mouseGrabOffset.HasValue)
        this.Location = Cursor.Position - this.mouseGrabOffset.Value;
    }

    protected void BaseMouseUp(object sender, MouseEventArgs e) {
      this.mouseGrabOffset = null;
      var control = sender as Control;
      if (control != null) {
        control.MouseUp -= this.BaseMouseUp;
        control.MouseMove -= this.BaseMouseMove;
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      var rc = this.ClientRectangle;
      // Shrinks by one so the right and bottom edges of the border fall inside the client area.
      rc.Height -= 1;
      rc.Width -= 1;
      e.Graphics.DrawRectangle(((isActivated || ShowWithoutActivation) && this.Enabled) ? this.activeBorderPen : this.inactiveBorderPen, rc);
    }

    protected override void OnResize(System.EventArgs e) {
      base.OnResize(e);
      var owner = Owner;
      if (owner == null)
        return;
      var ownerWindowState = owner.WindowState;
      // Minimizing this window minimizes its owner; restoring it restores a minimized owner.
      if (WindowState == FormWindowState.Minimized) {
        if (ownerWindowState != FormWindowState.Minimized) {
          owner.WindowState = FormWindowState.Minimized;
        }
        return;
      }
      if (ownerWindowState == FormWindowState.Minimized) {
        owner.WindowState = FormWindowState.Normal;
      }
    }

    protected override void OnEnabledChanged(System.EventArgs e) {
      base.OnEnabledChanged(e);
      Invalidate();
    }

    protected override void OnActivated(System.EventArgs e) {
      base.OnActivated(e);
      if (!ShowWithoutActivation) {
        isActivated = true;
        Invalidate();
      }
    }

    protected override void OnDeactivate(System.EventArgs e) {
      base.OnDeactivate(e);
      if (!ShowWithoutActivation) {
        isActivated = false;
        Invalidate();
      }
    }
  }
}
