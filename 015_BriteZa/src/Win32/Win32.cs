/*
 * Gives managed names to Win32 numeric constants (window styles, extended styles, placement flags,
 * message identifiers and low-level hook types), with values matching the Windows SDK so they can
 * go straight to native calls or be compared with incoming messages.
 */
using System;
using System.Security;

namespace BriteZa.Win32
{
    #region Win32 APIs

    [Flags]
    public enum WindowStyles
    {
        MinimizeBox = 0x00020000
    }

    [Flags]
    public enum WindowExStyles
    {
        None = 0x00000000,
        TopMost = 0x00000008,
        Transparent = 0x00000020,
        ToolWindow = 0x00000080,
        Layered = 0x00080000,
        Composited = 0x02000000,
        NoActivate = 0x08000000,
        /// <summary>
        /// The WS_EX_ names alias the members above with identical bits, so either spelling sets
        /// and tests the same flag.
        /// </summary>
        WS_EX_TOPMOST = TopMost,
        WS_EX_TRANSPARENT = Transparent,
        WS_EX_LAYERED = Layered,
        WS_EX_NOACTIVATE = NoActivate
    }

    [Flags]
    public enum WPF
    {
        None = 0x00000000,
        SetMinPosition = 0x00000001,
        RestoreToMaximized = 0x00000002,
        AsyncWindowPlacement = 0x00000004
    }

    public enum WM
    {
        /// <summary>
        /// User marks the start of the range for messages private to a window class; lower values
        /// are system-defined.
        /// </summary>
        User = 0x0400,
        Reflect = 0x2000,

        MouseActivate = 0x0021,
        WindowPosChanging = 0x0046,
        Paint = 0x000F,
        EraseBackground = 0x0014,
        SetRedraw = 0x000B,

        NonClientHitTest = 0x0084,
        NonClientPaint = 0x0085,
        NonClientCalculateSize = 0x0083,

        KeyDown = 0x0100,
        KeyUp = 0x0101,
        SysKeyDown = 0x0104,
        SysKeyUp = 0x0105,

        LeftButtonDown = 0x0201,
        LeftButtonUp = 0x0202,
        RightButtonDown = 0x0204,
        RightButtonUp = 0x0205,
        /// <summary>
        /// These share numbers with the members above, so comparing against either name matches the
        /// same message.
        /// </summary>
        RButtonDown = RightButtonDown,
        RButtonUp = RightButtonUp,

        XButtonDown = 0x020B,
        XButtonUp = 0x020C,

        MouseWheel = 0x020A,
        HScroll = 0x0114,
        VScroll = 0x0115,

        CopyData = 0x004A,

        Close = 0x0010
    }

    public enum WH
    {
        /// <summary>
        /// Hook type identifiers for SetWindowsHookEx that watch keyboard and mouse input at low
        /// level.
        /// </summary>
        LowLevelKeyboard = 13,
        LowLevelMouse = 14
    }

    #endregion Win32 APIs
}
