using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Threading;
using BriteZa.Win32;
using BriteZa.Win32.User32;

namespace BriteZa.SmartUi {
  /// <summary>
  /// Form whose extended window styles are fixed at construction; only TopMost, Transparent,
  /// ToolWindow, Composited and NoActivate are accepted.
  /// </summary>
  public class Form_ExStyle : Form, INotifyPropertyChanged {
    private readonly WindowExStyles extendedStyle;

    private const int WM_SETREDRAW = 0x000B;
    private const int CS_DROPSHADOW = 0x00020000;

    public Form_ExStyle(WindowExStyles exStyle) {
      extendedStyle = exStyle & ( WindowExStyles.TopMost | WindowExStyles.Transparent | WindowExStyles.ToolWindow |
                                 WindowExStyles.Composited | WindowExStyles.NoActivate);
      // Any bit outside the allowed set makes the masked value differ from the input, so it is
      // rejected.
      if (extendedStyle != exStyle) {
        throw new ArgumentOutOfRangeException(nameof(exStyle), "Unknown extended style");
      }
      showWithoutActivation = (extendedStyle & WindowExStyles.NoActivate) != 0;
      TopMost = (extendedStyle & WindowExStyles.TopMost) != 0;
    }

    Form_ExStyle() :this(WindowExStyles.None) {}

    private readonly bool showWithoutActivation;

    #region Public Properties

    public bool EnableRedraw {
      get => enableRedraw;
      set {
        if (enableRedraw != value) {
          enableRedraw = value;
          // WM_SETREDRAW is sent only on a real change, so paired false/true calls do not stack.
          NativeMethods.SendMessage(Handle, WM_SETREDRAW, value ? new IntPtr(1) : IntPtr.Zero, IntPtr.Zero);
        }
      }
    }

    private bool enableRedraw = true;

    #endregion

    #region Overrides

    protected override bool ShowWithoutActivation => showWithoutActivation || base.ShowWithoutActivation;
    protected override CreateParams CreateParams { get {
      var createParams = base.CreateParams;
      createParams.ExStyle |= (int)extendedStyle;
      return createParams;
    }}

    public new void Hide() {
      if (!Visible) {
        return;
      }
      ResetForegroundWindow();
      // Detaches the owner while hiding, then restores it.
      var owner = Owner;
      Owner = null;
      base.Hide();
      Owner = owner; // restore owner
    }

    /// <summary>
    /// Modal display (using a nested dispatcher frame).
    /// The owner is disabled while this window is shown.
    /// Warning: must call this from STA
    /// </summary>
    public DialogResult ShowModal(Form owner) {
      var createParams = CreateParams;
      // Without a minimize box or drop shadow class style the built-in ShowDialog is enough;
      // otherwise a dispatcher frame emulates modality.
      if (!MinimizeBox && (createParams.ClassStyle & CS_DROPSHADOW) == 0) {
        return ShowDialog(owner); // ShowDialog is way easier
      }

      // Use our own bad hacks to make sure Enabled is false (borrowed from ShowDialog)
      frame = new DispatcherFrame();
      var enabled = owner.Enabled;
      try {
        owner.Enabled = false;
        if (StartPosition == FormStartPosition.CenterParent) {
          StartPosition = FormStartPosition.Manual;
          // Centers on the owner by hand because the Manual position is needed for Show(owner).
          Location = new System.Drawing.Point(owner.Location.X + (owner.Width - Width) / 2, owner.Location.Y + (owner.Height - Height) / 2);
        }
        Show(owner);
        if (frame != null) {
          // Blocks here until OnFormClosing clears frame.Continue.
          Dispatcher.PushFrame(frame);
        }
      } finally {
        // Runs even when the frame throws, so the owner is never left disabled.
        owner.Enabled = enabled;
        Hide();
      }
      return DialogResult;
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }

    protected override void OnActivated(EventArgs e) {
      base.OnActivated(e);
      if (!TopMost && (extendedStyle & WindowExStyles.NoActivate) != 0) {
        // Toggling TopMost raises a NoActivate window to the top of the z-order without leaving it
        // top-most.
        TopMost = true;
        TopMost = false;
      }
    }

    protected override void OnFormClosing(FormClosingEventArgs e) {
      base.OnFormClosing(e);

      // Keep this window and end the modal frame instead
      if (frame != null) {
        // Inside ShowModal the close is cancelled and only the frame ends; ShowModal then hides
        // the window.
        e.Cancel = true;
        frame.Continue = false;
      }
      frame = null;
      ResetForegroundWindow();
    }

    #endregion

    DispatcherFrame frame;

    private void ResetForegroundWindow() {}

  }
}
