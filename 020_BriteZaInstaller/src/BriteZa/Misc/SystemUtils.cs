/*
 * Answers questions about the current process and machine, and opens web links in the shell user's
 * default browser. IsRunningElevated and IsProcessorArchitectureARM64 query the system once and
 * cache the answer in static nullable fields, while GetSystemBuildNumber asks the kernel on each
 * read. OpenUrl accepts only absolute http or https links. When the process is elevated, OpenUrl
 * routes the link through UrlAsLogonUser.Open, which borrows the desktop shell's token, reads that
 * user's http handler from the registry and launches its open command with the link substituted.
 * DefaultBrowserCommandLine follows the same token and registry path but only returns the
 * handler's command line.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using BriteZa.Installer;

namespace BriteZa.Misc
{
    public class SystemUtils
    {
        /// <summary>
        /// Null until IsRunningElevated is first read; afterwards it holds the cached answer for
        /// the rest of the process.
        /// </summary>
        private static bool? elevated;
        /// <summary>
        /// Null until IsProcessorArchitectureARM64 is first read; afterwards it holds the cached
        /// answer.
        /// </summary>
        private static bool? isARM64;

        /// <summary>
        /// True only when the process token's elevation type is TokenElevationTypeFull. A Default
        /// type, as when UAC is off, and a Limited type both read as false.
        /// </summary>
        public static bool IsRunningElevated
        {
            get
            {
                if (!elevated.HasValue)
                {
                    // Set to false before querying, so any failed step below leaves a cached false
                    // and the query is not retried on later reads.
                    elevated = false;
                    IntPtr thHandle;
                    uint szElevationType;
                    // The first GetTokenInformation call passes no buffer and is expected to fail
                    // with ERROR_INSUFFICIENT_BUFFER while reporting the needed size in
                    // szElevationType. Any other outcome skips the block and keeps false.
                    if (NativeMethods.OpenProcessToken(Process.GetCurrentProcess().Handle, 0x00020008u /* TOKEN_READ */, out thHandle) &&
                        !NativeMethods.GetTokenInformation(thHandle,
                            NativeMethods.TOKEN_INFORMATION_CLASS.TokenElevationType,
                            IntPtr.Zero,
                            0,
                            out szElevationType) &&
                        Marshal.GetLastWin32Error() == NativeMethods.ERROR_INSUFFICIENT_BUFFER)
                    {
                        IntPtr tetPtr = Marshal.AllocHGlobal((int)szElevationType);
                        if (NativeMethods.GetTokenInformation(thHandle,
                            NativeMethods.TOKEN_INFORMATION_CLASS.TokenElevationType,
                            tetPtr,
                            szElevationType,
                            out szElevationType))
                        {
                            // The buffer holds a TOKEN_ELEVATION_TYPE value, where 2 is
                            // TokenElevationTypeFull.
                            elevated = Marshal.ReadInt32(tetPtr) == 2;
                        }
                        Marshal.FreeHGlobal(tetPtr);
                        tetPtr = IntPtr.Zero;
                    }
                }
                return elevated.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Returns null when the text is not an absolute URL, when its scheme is not http or https,
        /// or when launching throws. Otherwise it returns the Process from the chosen launch path,
        /// which callers must still be prepared to find null.
        /// </summary>
        internal static Process OpenUrl(string arg)
        {
            // Three checks run in order, each logging its own error before returning null. The
            // string must be well formed, must parse into an absolute Uri, and that Uri must have
            // an http or https scheme.
            if (!Uri.IsWellFormedUriString(arg, UriKind.Absolute))
            {
                IxveDex.Log(LogLevel.Error, "ERROR. Mal-formed URL.");
                return null;
            }
            if (!Uri.TryCreate(arg, UriKind.Absolute, out Uri url))
            {
                IxveDex.Log(LogLevel.Error, "ERROR. Creation of absolute URL failed.");
                return null;
            }
            if (url.Scheme != Uri.UriSchemeHttp && url.Scheme != Uri.UriSchemeHttps)
            {
                IxveDex.Log(LogLevel.Error, "ERROR. URL is scheme is not http.");
                return null;
            }
            Process createdProc = null;
            try
            {
                // From an elevated process the browser is started with the shell user's token so
                // it does not inherit elevation. Without elevation, the URL string is handed
                // straight to Process.Start.
                if (IsRunningElevated)
                {
                    // Launch process as logon user
                    createdProc = UrlAsLogonUser.Open(url);
                }
                else
                {                    
                    // Launch normally
                    createdProc = Process.Start(url.ToString());
                }
            }
            catch (Exception e)
            {
                // Failures from either launch path, including every exception UrlAsLogonUser.Open
                // throws, are logged with message and stack trace, and null is returned.
                IxveDex.Log(LogLevel.Error, "Exception opening URL. Message: " + e.Message.ToString() + ". Stack trace:\n" + e.StackTrace);
            }
            return createdProc;
        }

        /// <summary>
        /// RtlGetVersion reports the actual build number of the running system rather than a
        /// compatibility value. The result is not cached.
        /// </summary>
        internal static int GetSystemBuildNumber
        {
            get
            {
                // dwOSVersionInfoSize must hold the structure size before the call, or
                // RtlGetVersion does not fill the structure.
                NativeMethods.OSVERSIONINFOEXW info = new NativeMethods.OSVERSIONINFOEXW() { dwOSVersionInfoSize = Marshal.SizeOf(typeof(NativeMethods.OSVERSIONINFOEXW)) };
                NativeMethods.RtlGetVersion(ref info);
                return info.dwBuildNumber;
            }
        }

        /// <summary>
        /// Returns true if processor is ARM64, even if emulated context is in x86/x64.
        /// </summary>
        internal static bool IsProcessorArchitectureARM64
        {
            get
            {
                // IsWow64Process2 reports the native machine even when this process runs emulated
                // as x86 or x64. The comparison result is cached, and the numeric machine value is
                // logged once on the first read.
                if (!isARM64.HasValue)
                {
                    // Find out the native machine regardless of emulated context
                    ushort process, native = 0;
                    NativeMethods.IsWow64Process2(Process.GetCurrentProcess().Handle, out process, out native);
                    isARM64 = native == NativeMethods.IMAGE_FILE_MACHINE_ARM64;

                    IxveDex.Log(LogLevel.Standard, $"Native machine architecture: {native}");
                }
                return isARM64.GetValueOrDefault(true);
            }
        }
    }

    /// <summary>
    /// Provides means for opening URLs with logon token.
    /// </summary>
    class UrlAsLogonUser
    {
        /// <summary>
        /// Finds the command line the shell user's default http handler uses to open links, without
        /// launching anything. It uses the same privilege, shell-token and SID lookup steps as
        /// Open, but skips Open's %1 and .exe checks. Every failure throws.
        /// </summary>
        internal static string DefaultBrowserCommandLine
        {
            get
            {
                string commandLine;

                IntPtr thHandle = IntPtr.Zero;
                IntPtr prHandle = IntPtr.Zero;
                IntPtr prToken = IntPtr.Zero;
                IntPtr usrToken = IntPtr.Zero;

                // The steps up to DuplicateTokenEx match ProcessAsLogonUser.Start. Here the
                // duplicated token is used only to learn which user account runs the shell.
                try
                {
                    // Grant necessary privileges
                    if (!NativeMethods.ImpersonateSelf(NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation))
                    {
                        throw new Exception($"ImpersonateSelf failed. Error {Marshal.GetLastWin32Error()}");
                    }
                    if (!NativeMethods.OpenThreadToken(NativeMethods.GetCurrentThread(), NativeMethods.TOKEN_ACCESS.TOKEN_ADJUST_PRIVILEGES, false, out thHandle))
                    {
                        throw new Exception($"OpenThreadToken failed. Error {Marshal.GetLastWin32Error()}");
                    }
                    NativeMethods.TOKEN_PRIVILEGE tp = new NativeMethods.TOKEN_PRIVILEGE();

                    tp.PrivilegeCount = 1;
                    if (!NativeMethods.LookupPrivilegeValue(null, "SeIncreaseQuotaPrivilege", out tp.Privilege.Luid))
                    {
                        throw new Exception($"LookupPrivilegeValue failed. Error {Marshal.GetLastWin32Error()}");
                    }

                    tp.Privilege.Attributes = NativeMethods.SE_PRIVILEGE_ENABLED;
                    if (!NativeMethods.AdjustTokenPrivileges(thHandle, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero))
                    {
                        throw new Exception($"AdjustTokenPrivileges failed. Error {Marshal.GetLastWin32Error()}");
                    }

                    // Get token of Shell window
                    IntPtr shellWnd = NativeMethods.GetShellWindow();
                    if (shellWnd == IntPtr.Zero)
                    {
                        throw new Exception("GetShellWindow returned null.");
                    }

                    uint shellPid = 0;
                    NativeMethods.GetWindowThreadProcessId(shellWnd, out shellPid);

                    if (shellPid == 0)
                    {
                        throw new Exception("GetWindowThreadProcessId returned pid zero.");
                    }

                    prHandle = NativeMethods.OpenProcess(0x0400u /* PROCESS_QUERY_INFORMATION */, false, shellPid);
                    if (prHandle == IntPtr.Zero)
                    {
                        throw new Exception("OpenProcess returned null.");

                    }

                    if (!NativeMethods.OpenProcessToken(prHandle, NativeMethods.TOKEN_DUPLICATE, out prToken))
                    {
                        throw new Exception($"OpenProcessToken failed. Error {Marshal.GetLastWin32Error()}");
                    }

                    if (!NativeMethods.DuplicateTokenEx(prToken,
                        NativeMethods.TOKEN_ASSIGN_PRIMARY | NativeMethods.TOKEN_DUPLICATE | NativeMethods.TOKEN_QUERY | NativeMethods.TOKEN_ADJUST_DEFAULT | NativeMethods.TOKEN_ADJUST_SESSIONID,
                        IntPtr.Zero,
                        NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                        NativeMethods.TOKEN_TYPE.TokenPrimary,
                        out usrToken))
                    {
                        throw new Exception($"DuplicateTokenEx failed. Error {Marshal.GetLastWin32Error()}");
                    }

                    // The first GetTokenInformation call must fail with ERROR_INSUFFICIENT_BUFFER
                    // and report the required size in infoSize; a success or any other error is
                    // treated as unexpected.
                    uint infoSize = 0;
                    if (NativeMethods.GetTokenInformation(usrToken, NativeMethods.TOKEN_INFORMATION_CLASS.TokenUser, IntPtr.Zero, 0, out infoSize))
                    {
                        throw new Exception($"GetTokenInformation unexpected error.");
                    }
                    if (Marshal.GetLastWin32Error() != NativeMethods.ERROR_INSUFFICIENT_BUFFER)
                    {
                        throw new Exception($"GetTokenInformation unexpected return value.");
                    }

                    IntPtr tokenInfo = Marshal.AllocHGlobal((int)infoSize);
                    if (!NativeMethods.GetTokenInformation(usrToken, NativeMethods.TOKEN_INFORMATION_CLASS.TokenUser, tokenInfo, infoSize, out infoSize))
                    {
                        throw new Exception($"GetTokenInformation failed. Error {Marshal.GetLastWin32Error()}");
                    }

                    // TOKEN_USER holds a pointer to the user's SID inside the tokenInfo buffer, so
                    // the SID is converted to a string before that buffer is freed.
                    NativeMethods.TOKEN_USER user = Marshal.PtrToStructure<NativeMethods.TOKEN_USER>(tokenInfo);
                    IntPtr pSidStr = IntPtr.Zero;
                    // ConvertSidToStringSid allocates the string with LocalAlloc, so it is copied
                    // into a managed string and released with LocalFree.
                    NativeMethods.ConvertSidToStringSid(user.User.Sid, out pSidStr);
                    string sidStr = Marshal.PtrToStringAuto(pSidStr);
                    NativeMethods.LocalFree(pSidStr);
                    pSidStr = IntPtr.Zero;

                    Marshal.FreeHGlobal(tokenInfo);
                    tokenInfo = IntPtr.Zero;

                    // HKEY_USERS\<SID>\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice\ProgId
                    string app_progid = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\.htm", string.Empty, null);
                    // Reading the user's own hive through HKEY_USERS\<SID> finds the shell user's
                    // choice even when this process runs as another account. Registry.GetValue
                    // returns the third argument only when the key exists but lacks the named
                    // value, and returns null when the key is absent. So the .htm class read above
                    // is used only if UserChoice exists without Progid, and a missing UserChoice
                    // key leads to the exception below.
                    app_progid = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_USERS\" + sidStr + @"\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", "Progid", app_progid);

                    if (app_progid == null)
                    {
                        throw new Exception($"Default http handler not found.");
                    }

                    // HKEY_CLASSES_ROOT\<ProgId>\shell\open\command
                    commandLine = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\" + app_progid + @"\shell\open\command", string.Empty, null);
                    // string.Empty as the value name reads the default value of the ProgId's open
                    // command key.
                    if (commandLine == null)
                    {
                        throw new Exception($"Invalid default handler (null).");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    if (usrToken != IntPtr.Zero)
                    {
                        NativeMethods.CloseHandle(usrToken);
                        usrToken = IntPtr.Zero;
                    }
                    if (prToken != IntPtr.Zero)
                    {
                        NativeMethods.CloseHandle(prToken);
                        prToken = IntPtr.Zero;
                    }
                    if (prHandle != IntPtr.Zero)
                    {
                        NativeMethods.CloseHandle(prHandle);
                        prHandle = IntPtr.Zero;
                    }
                    if (thHandle != IntPtr.Zero)
                    {
                        NativeMethods.CloseHandle(thHandle);
                        thHandle = IntPtr.Zero;
                    }
                    // Ends the impersonation from ImpersonateSelf on every path. This getter opens
                    // no process, so there is no STARTUPINFO or PROCESS_INFORMATION handle to
                    // close.
                    NativeMethods.RevertToSelf();
                }

                return commandLine;
            }
        }

        /// <summary>
        /// Launches the shell user's default http handler with the given URL under the shell's
        /// duplicated token. It returns the new process, or throws on the first failed step. A
        /// finally block closes every handle acquired and reverts the thread impersonation.
        /// </summary>
        internal static Process Open(Uri url)
        {
            Process createdProcess = null;
            IntPtr thHandle = IntPtr.Zero;
            IntPtr prHandle = IntPtr.Zero;
            IntPtr prToken = IntPtr.Zero;
            IntPtr usrToken = IntPtr.Zero;

            NativeMethods.STARTUPINFOW si = new NativeMethods.STARTUPINFOW();
            NativeMethods.PROCESS_INFORMATION pi = new NativeMethods.PROCESS_INFORMATION();
            si.cb = (uint)Marshal.SizeOf<NativeMethods.STARTUPINFOW>();
            try
            {
                // Grant necessary privileges
                if (!NativeMethods.ImpersonateSelf(NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation))
                {
                    throw new Exception($"ImpersonateSelf failed. Error {Marshal.GetLastWin32Error()}");
                }
                if (!NativeMethods.OpenThreadToken(NativeMethods.GetCurrentThread(), NativeMethods.TOKEN_ACCESS.TOKEN_ADJUST_PRIVILEGES, false, out thHandle))
                {
                    throw new Exception($"OpenThreadToken failed. Error {Marshal.GetLastWin32Error()}");
                }
                NativeMethods.TOKEN_PRIVILEGE tp = new NativeMethods.TOKEN_PRIVILEGE();

                tp.PrivilegeCount = 1;
                if (!NativeMethods.LookupPrivilegeValue(null, "SeIncreaseQuotaPrivilege", out tp.Privilege.Luid))
                {
                    throw new Exception($"LookupPrivilegeValue failed. Error {Marshal.GetLastWin32Error()}");
                }

                tp.Privilege.Attributes = NativeMethods.SE_PRIVILEGE_ENABLED;
                if (!NativeMethods.AdjustTokenPrivileges(thHandle, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero))
                {
                    throw new Exception($"AdjustTokenPrivileges failed. Error {Marshal.GetLastWin32Error()}");
                }

                // Get token of Shell window
                IntPtr shellWnd = NativeMethods.GetShellWindow();
                if (shellWnd == IntPtr.Zero)
                {
                    throw new Exception("GetShellWindow returned null.");
                }

                uint shellPid = 0;
                NativeMethods.GetWindowThreadProcessId(shellWnd, out shellPid);

                if (shellPid == 0)
                {
                    throw new Exception("GetWindowThreadProcessId returned pid zero.");
                }

                prHandle = NativeMethods.OpenProcess(0x0400u /* PROCESS_QUERY_INFORMATION */, false, shellPid);
                if (prHandle == IntPtr.Zero)
                {
                    throw new Exception("OpenProcess returned null.");

                }

                if (!NativeMethods.OpenProcessToken(prHandle, NativeMethods.TOKEN_DUPLICATE, out prToken))
                {
                    throw new Exception($"OpenProcessToken failed. Error {Marshal.GetLastWin32Error()}");
                }

                // The duplicated primary token serves twice: it supplies the user's SID for the
                // registry lookup, and it is the token the browser process is created with.
                if (!NativeMethods.DuplicateTokenEx(prToken,
                    NativeMethods.TOKEN_ASSIGN_PRIMARY | NativeMethods.TOKEN_DUPLICATE | NativeMethods.TOKEN_QUERY | NativeMethods.TOKEN_ADJUST_DEFAULT | NativeMethods.TOKEN_ADJUST_SESSIONID,
                    IntPtr.Zero,
                    NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                    NativeMethods.TOKEN_TYPE.TokenPrimary,
                    out usrToken))
                {
                    throw new Exception($"DuplicateTokenEx failed. Error {Marshal.GetLastWin32Error()}");
                }

                // The TokenUser size probe is expected to fail with ERROR_INSUFFICIENT_BUFFER and
                // report the buffer size needed for the second call.
                uint infoSize = 0;
                if(NativeMethods.GetTokenInformation(usrToken, NativeMethods.TOKEN_INFORMATION_CLASS.TokenUser, IntPtr.Zero, 0, out infoSize))
                {
                    throw new Exception($"GetTokenInformation unexpected error.");
                }
                if (Marshal.GetLastWin32Error() != NativeMethods.ERROR_INSUFFICIENT_BUFFER)
                {
                    throw new Exception($"GetTokenInformation unexpected return value.");
                }

                IntPtr tokenInfo = Marshal.AllocHGlobal((int)infoSize);
                if (!NativeMethods.GetTokenInformation(usrToken, NativeMethods.TOKEN_INFORMATION_CLASS.TokenUser, tokenInfo, infoSize, out infoSize))
                {
                    throw new Exception($"GetTokenInformation failed. Error {Marshal.GetLastWin32Error()}");
                }

                NativeMethods.TOKEN_USER user = Marshal.PtrToStructure<NativeMethods.TOKEN_USER>(tokenInfo);
                IntPtr pSidStr = IntPtr.Zero;
                NativeMethods.ConvertSidToStringSid(user.User.Sid, out pSidStr);
                string sidStr = Marshal.PtrToStringAuto(pSidStr);
                NativeMethods.LocalFree(pSidStr);
                pSidStr = IntPtr.Zero;

                Marshal.FreeHGlobal(tokenInfo);
                tokenInfo = IntPtr.Zero;

                // HKEY_USERS\<SID>\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice\ProgId
                string app_progid = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\.htm", string.Empty, null);
                // The same registry lookup as DefaultBrowserCommandLine. A missing UserChoice key
                // yields null, while an existing key without Progid falls back to the .htm class.
                app_progid = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_USERS\" + sidStr + @"\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", "Progid", app_progid);

                if (app_progid == null)
                {
                    throw new Exception($"Default http handler not found.");
                }

                // HKEY_CLASSES_ROOT\<ProgId>\shell\open\command
                string command = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\" + app_progid + @"\shell\open\command", string.Empty, null);
                if (command == null)
                {
                    throw new Exception($"Invalid default handler (null).");
                }
                // The open command must contain the %1 placeholder and the text .exe, both tested
                // as plain substrings. A command failing either test is rejected before anything
                // is launched.
                if (command.IndexOf("%1") < 0)
                {
                    throw new Exception($"Invalid default handler (no URL placeholer).");
                }
                if (command.IndexOf(".exe") < 0)
                {
                    throw new Exception($"Invalid default handler (executable not found).");
                }

                // With no application name, the executable comes from the first token of the
                // command line, and a null current directory makes the child start in the caller's
                // directory. Every %1 is replaced by the absolute URI, which is already escaped,
                // so a space in the link arrives as %20.
                if (!NativeMethods.CreateProcessWithTokenW(usrToken,
                    0,
                    null,
                    command.Replace("%1", url.AbsoluteUri),
                    0,
                    IntPtr.Zero,
                    null,
                    ref si,
                    out pi))
                {
                    throw new Exception($"CreateProcessWithTokenW failed. Error {Marshal.GetLastWin32Error()}");
                }

                if (pi.dwProcessId == 0)
                {
                    throw new Exception("ID of started process is zero.");
                }

                // The native handles in pi are closed in the finally block, so the returned
                // Process is looked up by id and holds its own handle.
                createdProcess = Process.GetProcessById((int)pi.dwProcessId);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Every handle is checked for zero before closing, so a step that failed early
                // leaves its later handles untouched, and each one is zeroed once closed.
                if (si.hStdError != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(si.hStdError);
                    si.hStdError = IntPtr.Zero;
                }
                if (si.hStdInput != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(si.hStdInput);
                    si.hStdInput = IntPtr.Zero;
                }

                if (pi.hThread != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(pi.hThread);
                    pi.hThread = IntPtr.Zero;
                }
                if (pi.hProcess != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(pi.hProcess);
                    pi.hProcess = IntPtr.Zero;
                }

                if (usrToken != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(usrToken);
                    usrToken = IntPtr.Zero;
                }
                if (prToken != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(prToken);
                    prToken = IntPtr.Zero;
                }
                if (prHandle != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(prHandle);
                    prHandle = IntPtr.Zero;
                }
                if (thHandle != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(thHandle);
                    thHandle = IntPtr.Zero;
                }
                NativeMethods.RevertToSelf();
            }
            return createdProcess;
        }
    }
}
