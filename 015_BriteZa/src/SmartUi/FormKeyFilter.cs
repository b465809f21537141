using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriteZa.Win32;
using BriteZa.Win32.User32;
using Windows.System;

namespace BriteZa.SmartUi {
  /// <summary>
  /// Form that can install a low-level keyboard hook so the left Windows key and Print Screen reach
  /// OnKeyDown/OnKeyUp instead of the shell.
  /// </summary>
  public class FormKeyFilter : Form_ExStyle {

    public FormKeyFilter(WindowExStyles exStyle = WindowExStyles.None) : base(exStyle) {}

    /// <summary>
    /// Holds the hook delegate so the garbage collector cannot collect it while native code still
    /// calls it.
    /// </summary>
    private NativeMethods.HookProc proc;
    private IntPtr hookHandle = IntPtr.Zero;

    public bool EnableKeyFilter {
      get => hookHandle != IntPtr.Zero;

      set {
        if (value) {
          if (hookHandle == IntPtr.Zero) {
            proc = LowLevelKeyboardProc;
            // Global hook (thread id 0, no module); it stays installed until EnableKeyFilter is
            // set to false or the form is disposed.
            hookHandle = NativeMethods.SetWindowsHookEx(WH.LowLevelKeyboard, proc, IntPtr.Zero, 0);
          }
        } else {
          if (hookHandle != IntPtr.Zero) {
            NativeMethods.UnhookWindowsHookEx(hookHandle);
            hookHandle = IntPtr.Zero;
            proc = null;
          }
        }
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Removes the global hook; leaving it in place after disposal would keep calling into a
        // dead form.
        EnableKeyFilter = false;
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Key event that also tells whether the Windows key was held (the extra key bit 0x00080000).
    /// </summary>
    public class KeyEventArgs : System.Windows.Forms.KeyEventArgs {
      public KeyEventArgs(Keys keyData) : base(keyData) {}

      public bool WinKey => (KeyData & (Keys)0x00080000) != 0;
    }

    private bool winKeyDown;

    protected sealed override void OnKeyDown(System.Windows.Forms.KeyEventArgs e) {
      // Events already wrapped by this class pass straight to the base; only raw events get the
      // extra bit for a held Windows key.
      if (e is KeyEventArgs) {
        base.OnKeyDown(e);
        return;
      }
      var keyData = e.KeyData;
      if (winKeyDown) {
        // Adds the same extra key bit the hook sets while the left Windows key is held.
        keyData |= (Keys)0x00080000;
      }
      OnKeyDown(new KeyEventArgs(keyData));
    }

    protected virtual void OnKeyDown(KeyEventArgs e) => base.OnKeyDown(e);

    protected sealed override void OnKeyUp(System.Windows.Forms.KeyEventArgs e) {
      if (e is KeyEventArgs) {
        base.OnKeyUp(e);
        return;
      }
      var keyData = e.KeyData;
      if (winKeyDown) {
        keyData |= (Keys)0x00080000;
      }
      OnKeyUp(new KeyEventArgs(keyData));
    }

    protected virtual void OnKeyUp(KeyEventArgs e) => base.OnKeyUp(e);

    private static bool IsKeyHeld(VirtualKey key) => (BriteZa.Win32.User32.NativeMethods.GetAsyncKeyState(key) & 0x8000) != 0;

    private void OnKey(WM message, Keys keyData) {
      // The low-level hook reports only the virtual key, so modifier state is read here and merged
      // in.
      if (IsKeyHeld(VirtualKey.Shift)) {
        keyData |= Keys.Shift;
      }
      if (IsKeyHeld(VirtualKey.Control)) {
        keyData |= Keys.Control;
      }
      if (IsKeyHeld(VirtualKey.Menu)) {
        keyData |= Keys.Alt;
      }
      if (message == WM.KeyDown || message == WM.SysKeyDown) {
        OnKeyDown(new System.Windows.Forms.KeyEventArgs(keyData));
      } else if (message == WM.KeyUp || message == WM.SysKeyUp) {
        OnKeyUp(new System.Windows.Forms.KeyEventArgs(keyData));
      }
    }

    /// <summary>
    /// Swallows left Windows and Print Screen by returning 1; every other key is passed on to the
    /// next hook.
    /// </summary>
    private IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam) {
      // A negative nCode must be passed to CallNextHookEx without processing.
      if (nCode >= 0) {
        var keyInfo = Marshal.PtrToStructure<KbdLLHookStruct>(lParam);
        var message = (WM)(int)wParam;

        if (keyInfo.Code == VirtualKey.LeftWindows) {
          Keys keyData = Keys.LWin;
          if (message == WM.KeyDown || message == WM.SysKeyDown) {
            // Tracked so that keys pressed while it is held carry the extra bit.
            winKeyDown = true;
            keyData |= (Keys)0x00080000;
          } else if (message == WM.KeyUp || message == WM.SysKeyUp) {
            winKeyDown = false;
          }
          OnKey(message, keyData);
          return new IntPtr(1);
        }

        if (keyInfo.Code == VirtualKey.Snapshot) {
          OnKey(message, Keys.Snapshot);
          return new IntPtr(1);
        }
      }
      return NativeMethods.CallNextHookEx(hookHandle, nCode, wParam, lParam);
    }
  }
}
