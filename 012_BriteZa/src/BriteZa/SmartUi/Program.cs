/*
 * Starts the settings application and makes a second launch act on the copy that is already
 * running. A named mutex decides which process is primary. A later process finds the primary by
 * executable path and then does one of three things: closes it, brings its top visible window
 * forward and posts registered messages carrying a product ID or form, or terminates it when
 * nothing covers that window and no argument was given. The primary process starts the driver
 * service when its window class is absent, sets up localization, discards a corrupted user
 * settings file, and runs the main panel until it closes, releasing the mutex on exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using BriteZa.Win32;
using BriteZa.Win32.User32;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SettingsProgram.Tests")]

namespace BriteZa.SmartUi
{
    static class Program
    {
        /// <summary>
        /// Named mutex that marks the primary instance; it stays null in edit mode, which skips
        /// single-instance handling.
        /// </summary>
        static Mutex mutex;

        [STAThread]
        static void Main(string[] args)
        {
            Log.Init();

            try
            {
                // Fills the static CmdLineArgs before any branch reads Edit, Shutdown, ProductID
                // or Form.
                ParseCmdLineArgs(args);

                if (CmdLineArgs.Edit)
                {
                    //Edit mode does not need to deal with another instance handling
                    Log.Message("Startup edit mode");
                }
                else
                {
                    bool createdNewMutex = true;

                    // Requests initial ownership; newMutex is true only if this call created the
                    // mutex, meaning no other process held it.
                    mutex = new Mutex(createdNewMutex, "telraNo_Mutex", out bool newMutex);
                    Log.Message("createdNewMutex: " + newMutex, true);

                    createdNewMutex &= newMutex;

                    // While ownership isn't held, each pass tries a non-blocking wait; if that
                    // fails, the pass looks for the other process and acts on it, and otherwise it
                    // retries.
                    while (createdNewMutex == false)
                    {
                        try
                        {
                            // A zero timeout returns at once: true when the mutex is free, for
                            // example just after the other instance released it.
                            createdNewMutex = mutex.WaitOne(TimeSpan.Zero, true);
                        }
                        catch (AbandonedMutexException e)
                        {
                            // An abandoned mutex means its holder exited without releasing it; the
                            // wait still grants ownership, so startup continues as primary.
                            createdNewMutex = true;
                            Log.Message("AbandonedMutexException: " + e.Message + ", continuing", true);
                        }
                        catch (Exception e)
                        {
                            Log.Message("Unhandled Exception from WaitOne: " + e.Message + ", ownMutex: " +
                                        createdNewMutex + ", exiting", true);
                            return;
                        }

                        if (createdNewMutex == false)
                        {
                            Log.Message("Another instance is running");
                            Process anotherInstance = null;

                            try
                            {
                                Process currentProcess = Process.GetCurrentProcess();
                                // Candidates share the current process name; the loop below
                                // narrows them down by main module path.
                                Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);

                                if (processes == null)
                                {
                                    Log.Message(
                                        "Process.GetProcessesByName() in MainModule: returned no processes, retrying",
                                        true);
                                    continue;
                                }

                                // Matches by full executable path, compared case-insensitively, so
                                // a copy started from another folder isn't treated as the running
                                // instance.
                                foreach (Process p in processes)
                                {
                                    //Ignore the current process as a candidate for the primary process
                                    if (p.Id != currentProcess.Id &&
                                        p.MainModule.FileName.ToLower() == currentProcess.MainModule.FileName.ToLower())
                                    {
                                        anotherInstance = p;
                                        break;
                                    }
                                }
                            }
                            catch (Win32Exception e)
                            {
                                // Reading MainModule of another process can throw; the outer loop
                                // then retries, starting again from the mutex wait.
                                Log.Message(
                                    "System.ComponentModel.Win32Exception from MainModule: " + e.Message + ", retrying",
                                    true);
                                Thread.Sleep(50); // avoid fast spinning in the mutex wait loop
                            }
                            catch (InvalidOperationException e)
                            {
                                Log.Message(
                                    "System.InvalidOperationException from MainModule: " + e.Message + ", retrying",
                                    true);
                                Thread.Sleep(0); // avoid fast spinning in the mutex wait loop
                            }
                            catch (NullReferenceException e)
                            {
                                Log.Message("System.NullReferenceException from MainModule: " + e.Message + ", retrying",
                                    true);
                                Thread.Sleep(0); // avoid fast spinning in the mutex wait loop
                            }

                            // If no matching process was found, anotherInstance stays null and the
                            // loop tries the mutex again.
                            if (anotherInstance != null)
                            {
                                // With -shutdown, the running instance is closed and this process
                                // exits without starting a UI.
                                if (CmdLineArgs.Shutdown)
                                {
                                    TerminateProcess(anotherInstance);
                                    return;
                                }

                                IntPtr hWnd = anotherInstance.MainWindowHandle;
                                List<IntPtr> topLevelWindows = new List<IntPtr>();
                                List<IntPtr> ownerlessWindows = new List<IntPtr>();

                                // Build the list of windows assosiated with the process
                                // When clicking on EditAssignmentsButton, the new process is switching to target window to EditAssignmentsDialog,
                                // so we need to get the correct window to get the location of in order to buiid the magnetised region
                                List<IntPtr> allWindows = GetAllWindows();
                                // Keeps visible top-level windows of the other process that have
                                // an owner and records each owner. The owners are removed
                                // afterwards, so an owned window such as a dialog is preferred
                                // over the window that owns it.
                                foreach (IntPtr hwnd in allWindows)
                                {
                                    // Is this a top-level window and is it visible?
                                    if (Win32.User32.NativeMethods.IsWindowVisible(hwnd))
                                    {
                                        // Does the window belong to our process?
                                        Win32.User32.NativeMethods.GetWindowThreadProcessId(hwnd, out int ProcessId);

                                        if (ProcessId == anotherInstance.Id)
                                        {
                                            // Found a top-level, visible window owned by us
                                            // If this window has an owner, keep it and remember the owner
                                            // so the owner can be excluded from the list
                                            IntPtr owner = Win32.User32.NativeMethods.GetWindow(hwnd, GW.Owner);

                                            if (owner != IntPtr.Zero)
                                            {
                                                topLevelWindows.Add(hwnd);
                                                ownerlessWindows.Add(owner);
                                            }
                                        }
                                    }
                                }

                                foreach (IntPtr owner in ownerlessWindows)
                                {
                                    topLevelWindows.Remove(owner);
                                }

                                // If possible, use the top level window rather than the main window handle
                                hWnd = topLevelWindows.Count > 0 ? topLevelWindows[0] : anotherInstance.MainWindowHandle;

                                // Check if the window is overlapped by other visible, non top-most windows
                                bool inMagnetizedRegion = false;
                                // 0x00000008 WS_EX_TOPMOST
                                Win32.User32.NativeMethods.GetWindowRect(hWnd, out Rect clientRect);
                                // GW.HwndPrevious steps to the next window above in the Z order;
                                // the walk ends at the top, where GetWindow returns zero.
                                IntPtr currHandle = hWnd;

                                while ((currHandle = Win32.User32.NativeMethods.GetWindow(currHandle, GW.HwndPrevious)) !=
                                       IntPtr.Zero)
                                {
                                    // Is this a top-level window and is it visible?
                                    if (Win32.User32.NativeMethods.IsWindowVisible(currHandle))
                                    {
                                        int mask = Win32.User32.NativeMethods.GetWindowLong(currHandle, GWL.ExStyle);

                                        if ((mask & 0x00000008) == 0) // skip all WS_EX_TOPMOST windows
                                        {
                                            // Does this visible window overlap our window?
                                            Win32.User32.NativeMethods.GetWindowRect(currHandle, out Rect windowRect);

                                            // IntersectRect returns true only for a non-empty
                                            // overlap, and the first such window ends the walk.
                                            if (Win32.User32.NativeMethods.IntersectRect(out Rect intersectionRect, ref clientRect,
                                                ref windowRect))
                                            {
                                                inMagnetizedRegion = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // With nothing covering its window and no product or form
                                // requested, a second launch toggles the running instance closed
                                // instead of focusing it.
                                if (!inMagnetizedRegion && CmdLineArgs.ProductID.Length == 0 &&
                                    CmdLineArgs.Form == CmdLineArgs.Forms.None)
                                {
                                    TerminateProcess(anotherInstance);
                                    return;
                                }

                                // Otherwise the window is restored and brought to the foreground,
                                // and then any product or form request is posted to it.
                                Win32.User32.NativeMethods.ShowWindow(hWnd, SW.ShowNormal);
                                Win32.User32.NativeMethods.SetForegroundWindow(hWnd);

                                if (CmdLineArgs.ProductID.Length > 0)
                                {
                                    Log.Message(
                                        "Send a message to the other instance to change its currentDeviceIdx to ProductID=" +
                                        CmdLineArgs.ProductID);
                                    // RegisterWindowMessage returns the same number for the same
                                    // name in every process, so the other instance can recognise
                                    // the message. The ID is parsed as hexadecimal, so
                                    // productid=c62b sends 50731 (0xC62B) in wParam.
                                    Win32.User32.NativeMethods.PostMessage(hWnd, Win32.User32.NativeMethods.RegisterWindowMessage("BriteZa.SmartUI.ProductID"),
                                        Win32.User32.NativeMethods.MakeWParam(int.Parse(CmdLineArgs.ProductID, System.Globalization.NumberStyles.HexNumber), 0), IntPtr.Zero);
                                }

                                if (CmdLineArgs.Form != CmdLineArgs.Forms.None)
                                {
                                    Log.Message(
                                        "Send a message to the other instance to change the active form to " +
                                        CmdLineArgs.Form);
                                    // The form's enum value goes into wParam, and lParam carries
                                    // zero.
                                    Win32.User32.NativeMethods.PostMessage(hWnd, Win32.User32.NativeMethods.RegisterWindowMessage("BriteZa.SmartUI.Form"),
                                        Win32.User32.NativeMethods.MakeWParam((int) CmdLineArgs.Form, 0), IntPtr.Zero);
                                }

                                // Whichever branch ran, a secondary process ends here without
                                // opening its own UI.
                                return;
                            }
                        }
                    }

                    // This point is reached only after this process owns the mutex, so -shutdown
                    // found nothing to close.
                    if (CmdLineArgs.Shutdown)
                    {
                        Log.Message(
                            "Got '-shutdown' arg, but there is no another instance running. Nothing to do");
                        return;
                    }

                    Log.Message("Startup");
                }

                // FindWindow returns zero when no window of that class exists. In that case the
                // service executable is launched from the home directory, or, if the executable is
                // missing, an error is shown and startup stops.
                if (NativeMethods.FindWindow("SpaceWare Driver Class", null) == IntPtr.Zero)
                {
                    // Driver service isn't started
                    string driverFileName = Path.Combine(App.HomeDirectory, "obviRoService.exe");

                    if (File.Exists(driverFileName))
                    {
                        Process.Start(driverFileName);
                    }
                    else
                    {
                        MessageBox.Show(
                            string.Format(EmbeddedResources.GetString("FileNotExistInstallDriver"), driverFileName),
                            EmbeddedResources.GetString("Error"));
                        return;
                    }
                }

                try
                {
                    // Localized strings come from the Cfg folder under the home directory and from
                    // the Culture element of the global settings document. A FileNotFoundException
                    // is only logged, which leaves the default language in place.
                    EmbeddedResources.ResourceDirectory = System.IO.Path.Combine(App.HomeDirectory, @"Cfg\");
                    EmbeddedResources.Culture = XMLDocs.SelectSingleGlobalNode("//Settings/Culture")?.InnerText;
                }
                catch (FileNotFoundException ex)
                {
                    Log.Message("FileNotFoundException: " + ex.Message, true);
                }
                Log.Message($"Language ID: {EmbeddedResources.Language}");

                // These two calls must run before any window is created, as WinForms requires.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                
                // Checks that the XML user settings file is not corrupted.
                // telraNo keeps user settings in the XML file and application don't start if that file is corrupted
                DeleteCorruptedUserSettings();

                // The view model exists before the main panel, and any command-line product ID is
                // applied to it first. The finally block disposes and clears it even if Run
                // throws.
                App.ViewModel = new ViewModel();
                try
                {
                    if (!string.IsNullOrEmpty(CmdLineArgs.ProductID))
                    {
                        App.ViewModel.Product = CmdLineArgs.ProductID;
                    }

                    // Blocks in the message loop until the main panel closes.
                    Application.Run(new MainPanel());
                }
                finally
                {
                    App.ViewModel?.Dispose();
                    App.ViewModel = null;
                }

                Log.Message("Exiting");
            }
            catch (Exception e)
            {
                // Any failure is logged with its full text, shown to the user, and followed in the
                // log by the service state XML.
                Log.Message("Exception: " + e + " Terminating", true);
                MessageBox.Show("Exception: " + e.Message, "telraNo");
                Log.Message($"obviRoServiceState.xml contents:\n{ServiceState.XmlDoc.OuterXml}", false);
            }
            finally
            {
                try
                {
                    // Edit mode leaves mutex null, so nothing is released. Otherwise a
                    // zero-timeout wait confirms this thread can own the mutex before
                    // ReleaseMutex, which throws for a caller that doesn't own it.
                    if (mutex?.WaitOne(TimeSpan.Zero, true) == true)
                    {
                        mutex.ReleaseMutex(); // Only release a mutex that is owned by the current thread
                    }
                }
                catch (AbandonedMutexException e)
                {
                    Log.Message("Exception: " + e.Message + " Terminating", true);
                }

                // Release the handle ownership. (mutex variable should be out of scope in order for WaitOne function
                // of another instalnce to continue waiting and end the execution of the second instance)
                mutex = null;
            }
        }

        /// <summary>
        /// Opens the per-user roaming and local configuration to detect a corrupted settings file.
        /// If loading throws, it deletes the file named by the exception or its inner exception and
        /// returns true; otherwise it returns false.
        /// </summary>
        private static bool DeleteCorruptedUserSettings()
        {
            bool result = false;
            try
            {
                // Configuration system loads the configuration of the user's roaming and local configuration file
                // If it's valid do nothing, if error occuered when loading the the file, its probably corrupted, delete it
                // In case the file is corrupted the configuration manager keeps using same sessions settings, unless you restart your application after the corrupted file is deleted/backed up.
                System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
            }
            catch (System.Configuration.ConfigurationErrorsException configurationErrorsException)
            {
                // Catch an exception when thrown because settings are corrupted

                string filePath = string.Empty;
                // The file name may be on the outer exception or only on a nested
                // ConfigurationErrorsException; if neither has one, nothing is deleted.
                if (!string.IsNullOrEmpty(configurationErrorsException.Filename))
                    filePath = configurationErrorsException.Filename;
                else
                {
                    var innerConfigException = configurationErrorsException.InnerException as System.Configuration.ConfigurationErrorsException;
                    if (innerConfigException != null && !string.IsNullOrEmpty(innerConfigException.Filename))
                        filePath = innerConfigException.Filename;
                }

                if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath))
                {
                    //Drop a file system watcher cause we wants to know when the file has been deleted

                    System.IO.FileInfo info = new System.IO.FileInfo(filePath);
                    System.IO.FileSystemWatcher watcher = new System.IO.FileSystemWatcher(info.Directory.FullName, info.Name);
                    //Delete file
                    System.IO.File.Delete(filePath);
                    result = true;
                    // If the file still exists right after Delete, WaitForChanged blocks for up to
                    // 1000 ms until the watcher reports its deletion.
                    if (System.IO.File.Exists(filePath))
                    {
                        //wait file to be deleted
                        watcher.WaitForChanged(System.IO.WatcherChangeTypes.Deleted, 1000);
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// EnumWindows callback: recovers the list from the GCHandle passed as lParam, appends each
        /// top-level window handle, and returns true so enumeration covers all windows.
        /// </summary>
        static bool EnumWindow(IntPtr handle, IntPtr pointer)
        {
            GCHandle gch = GCHandle.FromIntPtr(pointer);

            if (gch.Target is List<IntPtr> list)
            {
                list.Add(handle);
            }

            return true;
        }

        static List<IntPtr> GetAllWindows()
        {
            List<IntPtr> resultList = new List<IntPtr>();

            // The GCHandle lets the managed list travel through the native lParam; it is freed in
            // finally so the handle is released even if EnumWindows throws.
            GCHandle listHandle = GCHandle.Alloc(resultList);

            try
            {
                // The delegate stays referenced by this local while EnumWindows runs, and
                // EnumWindows calls it synchronously.
                NativeMethods.Win32Callback childProc = EnumWindow;
                NativeMethods.EnumWindows(childProc, GCHandle.ToIntPtr(listHandle));
            }
            finally
            {
                if (listHandle.IsAllocated)
                {
                    listHandle.Free();
                }
            }

            return resultList;
        }

        /// <summary>
        /// Asks the process to close by sending a close message to its main window; if that can't
        /// be sent, for example when it has no main window, it kills the process. It returns false
        /// only when either step throws.
        /// </summary>
        static bool TerminateProcess(Process process)
        {
            try
            {
                Log.Message("Close another instance");

                if (!process.CloseMainWindow())
                {
                    Log.Message("Force a termination of the process");
                    process.Kill();
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Message("Exception: " + e.Message + " Terminating", true);
                return false;
            }
        }

        /// <summary>
        /// Scans the arguments case-insensitively; unknown ones are ignored, and a later flag
        /// overwrites an earlier one.
        /// </summary>
        private static void ParseCmdLineArgs(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i].ToLower())
                {
                    case "-shutdown":
                        CmdLineArgs.Shutdown = true;
                        break;
                    case "-edit":
                        CmdLineArgs.Edit = true;
                        break;
                    case "-enablesaveasdefault":
                        CmdLineArgs.SaveAsDefault = true;
                        break;
                    case "-form":
                        // -form consumes the next argument only when it parses,
                        // case-insensitively, as a Forms name or value; otherwise that argument is
                        // examined as its own switch on the next pass.
                        int formIndex = i + 1;
                        if (formIndex < args.Length && Enum.TryParse(args[formIndex], true, out CmdLineArgs.Forms result))
                        {
                            CmdLineArgs.Form = result;
                            i++;
                        }

                        break;
                    default:
                        // productid=VALUE keeps the lowercased text after '=', which Main later
                        // reads as hexadecimal.
                        if (args[i].ToLower().StartsWith("productid"))
                        {
                            var arg = args[i].ToLower().Split('=');
                            Log.MessageAsync($"ParseCmdLineArgs: ProductID is " + arg[1]);
                            CmdLineArgs.ProductID = arg[1];
                        }

                        break;
                }
            }
        }
    }
}
