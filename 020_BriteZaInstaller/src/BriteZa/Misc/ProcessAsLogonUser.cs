/*
 * Starts a program under the token of the desktop shell's process instead of the caller's own
 * token, so an elevated caller can launch a child at the shell user's level. Start first enables
 * SeIncreaseQuotaPrivilege on a thread impersonation token. It then finds the process that owns
 * the shell window, duplicates that process's token as a primary token, and passes it to
 * CreateProcessWithTokenW along with the file name, arguments and working directory. Every failed
 * step throws, and a finally block closes the acquired handles and ends the impersonation whether
 * or not the launch succeeded.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BriteZa.Misc
{
    class ProcessAsLogonUser
    {
        /// <summary>
        /// Only FileName, Arguments and WorkingDirectory are read from startInfo, so other
        /// ProcessStartInfo settings have no effect here. Returns a Process for the new child, or
        /// throws an Exception naming the step that failed and, where available, its Win32 error
        /// code.
        /// </summary>
        internal static Process Start(ProcessStartInfo startInfo)
        {
            Process createdProcess = null;
            
            IntPtr thHandle = IntPtr.Zero;
            IntPtr prHandle = IntPtr.Zero;
            IntPtr prToken = IntPtr.Zero;
            IntPtr usrToken = IntPtr.Zero;

            NativeMethods.STARTUPINFOW si = new NativeMethods.STARTUPINFOW();
            NativeMethods.PROCESS_INFORMATION pi = new NativeMethods.PROCESS_INFORMATION();
            // CreateProcessWithTokenW reads the structure size from cb. All other STARTUPINFOW
            // fields stay zero, so the child gets default startup settings and no redirected
            // handles.
            si.cb = (uint)Marshal.SizeOf<NativeMethods.STARTUPINFOW>();
            // ImpersonateSelf gives this thread its own copy of the process token. The privilege
            // enabled below therefore changes only that thread token, which RevertToSelf discards
            // in the finally block.
            try
            {
                // Grant necessary privileges
                if (!NativeMethods.ImpersonateSelf(NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation))
                {
                    throw new Exception(string.Format("ImpersonateSelf failed. Error {0}", Marshal.GetLastWin32Error()));
                }
                if (!NativeMethods.OpenThreadToken(NativeMethods.GetCurrentThread(), NativeMethods.TOKEN_ACCESS.TOKEN_ADJUST_PRIVILEGES, false, out thHandle))
                {
                    throw new Exception(string.Format("OpenThreadToken failed. Error {0}", Marshal.GetLastWin32Error()));
                }
                NativeMethods.TOKEN_PRIVILEGE tp = new NativeMethods.TOKEN_PRIVILEGE();

                tp.PrivilegeCount = 1;
                if (!NativeMethods.LookupPrivilegeValue(null, "SeIncreaseQuotaPrivilege", out tp.Privilege.Luid))
                {
                    throw new Exception(string.Format("LookupPrivilegeValue failed. Error {0}", Marshal.GetLastWin32Error()));
                }

                // A single privilege entry, marked enabled. Passing 0 and null for the
                // previous-state buffer means the old state is not saved.
                tp.Privilege.Attributes = NativeMethods.SE_PRIVILEGE_ENABLED;
                if (!NativeMethods.AdjustTokenPrivileges(thHandle, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero))
                {
                    throw new Exception(string.Format("AdjustTokenPrivileges failed. Error {0}", Marshal.GetLastWin32Error()));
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

                // The pid of the shell window's owner is opened with query rights only, which is
                // what OpenProcessToken needs to open that process's token.
                prHandle = NativeMethods.OpenProcess(0x0400u /* PROCESS_QUERY_INFORMATION */, false, shellPid);
                if (prHandle == IntPtr.Zero)
                {
                    throw new Exception("OpenProcess returned null.");

                }

                if (!NativeMethods.OpenProcessToken(prHandle, NativeMethods.TOKEN_DUPLICATE, out prToken))
                {
                    throw new Exception(string.Format("OpenProcessToken failed. Error {0}", Marshal.GetLastWin32Error()));
                }

                // CreateProcessWithTokenW requires a primary token, so the shell's token is
                // duplicated as TokenPrimary with the rights to assign, query, duplicate and
                // adjust it.
                if (!NativeMethods.DuplicateTokenEx(prToken,
                    NativeMethods.TOKEN_ASSIGN_PRIMARY | NativeMethods.TOKEN_DUPLICATE | NativeMethods.TOKEN_QUERY | NativeMethods.TOKEN_ADJUST_DEFAULT | NativeMethods.TOKEN_ADJUST_SESSIONID,
                    IntPtr.Zero,
                    NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                    NativeMethods.TOKEN_TYPE.TokenPrimary,
                    out usrToken))
                {
                    throw new Exception(string.Format("DuplicateTokenEx failed. Error {0}", Marshal.GetLastWin32Error()));
                }

                // An empty WorkingDirectory, the ProcessStartInfo default, becomes null so the
                // child starts in the caller's current directory rather than receiving an empty
                // path.
                string workDir = startInfo.WorkingDirectory == string.Empty ? null : startInfo.WorkingDirectory;
         
                // The executable path is also quoted as the first token of the command line, so
                // the child sees its full path as argv[0] even when it contains spaces. For
                // FileName C:\Tools\my app.exe and Arguments /q, the line is "C:\Tools\my app.exe"
                // /q.
                if (!NativeMethods.CreateProcessWithTokenW(usrToken,
                    0,
                    startInfo.FileName,
                    "\"" + startInfo.FileName + "\" " + startInfo.Arguments,
                    0,
                    IntPtr.Zero,
                    workDir,
                    ref si,
                    out pi))
                {
                    throw new Exception(string.Format("CreateProcessWithTokenW failed. Error {0}", Marshal.GetLastWin32Error()));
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
                // Handles are released roughly in reverse order of acquisition, and each is zeroed
                // after closing. Any handle a failing step never obtained is still zero and is
                // skipped.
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
                // Ends the thread impersonation begun by ImpersonateSelf. It runs on every path,
                // including when ImpersonateSelf itself failed.
                NativeMethods.RevertToSelf();
            }            
            return createdProcess;
        }
    }
}
