using System;

namespace BriteZa.Win32
{
    /// <summary>HRESULTs returned by the Shlwapi functions.</summary>
    public enum ErrorCode
    {
        S_OK = 0,
        Success = 0
    }

    /// <summary>ASSOCF flags.</summary>
    [Flags]
    public enum AssocF
    {
        None = 0,
        InitByExeName = 0x00000002,
        NoTruncate = 0x00000020,
        RemapRunDll = 0x00000080
    }

    /// <summary>ASSOCSTR: which association string to read.</summary>
    public enum AssocStr
    {
        Executable = 2,
        FriendlyDocName = 3,
        FriendlyAppName = 4,
        DefaultIcon = 15,
        AppIconReference = 19,
        AppUserModelID = 22
    }
}
