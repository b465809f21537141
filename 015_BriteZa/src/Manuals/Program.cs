/*
 * Starts a single instance of the manuals panel, using a named mutex. A second launch never opens
 * a window. With -shutdown it ends the running instance. Otherwise it finds that instance's top
 * window and checks whether anything visible overlaps it. If the window is covered or a product id
 * was given, the window is brought forward and the id is posted to it; if not, the running
 * instance is ended. The first instance sets up resources, removes unreadable user settings, runs
 * ManualsPanel and releases the mutex in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BriteZa.Win32;
using BriteZa.Win32.User32;
using SU = BriteZa.SmartUi;
using CmdLineArgs = BriteZa.SmartUi.CmdLineArgs;

namespace BriteZa.Manuals
{
	static class Program
	{
		/// <summary>
		/// Kept in a static field so the mutex stays referenced for the whole Application.Run.
		/// </summary>
		static Mutex mutex = null;

		/// <summary>
		/// Opening the per-user config throws when the file cannot be parsed. The file name comes
		/// from the exception or from its nested exception. After the file is deleted, the method
		/// waits up to one second for the delete to show. It returns true once deletion was
		/// attempted.
		/// </summary>
		private static bool DeleteCorruptedUserSettings()
		{
			bool isHandled = false;
			try
			{
				// If the settings are ok, an exception will not be thrown
				System.Configuration.Configuration config =
					ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
			}
			catch (ConfigurationErrorsException c)
			{
				string filename = string.Empty;

				if (!string.IsNullOrEmpty(c.Filename))
				{
					filename = c.Filename;
				}
				else
				{
					// Nested Exception from Microsoft... they may remove this exception someday

					if (c.InnerException is ConfigurationErrorsException ie &&
						!string.IsNullOrEmpty(ie.Filename))
					{
						filename = ie.Filename;
					}
				}

				if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
				{
					FileInfo fi = new FileInfo(filename);

					// Watch the file so that we know when it's deleted
					using (FileSystemWatcher watcher = new FileSystemWatcher(fi.Directory.FullName, fi.Name))
					{
						// Not a good way to handle the corrupted user.config file, but nothing
						// else we can do right now... this isn't the default app...
						File.Delete(filename);
						
						isHandled = true;

						if (File.Exists(filename))
						{
							watcher.WaitForChanged(WatcherChangeTypes.Deleted, 1000);
						}
					}
				}
			}

			return isHandled;
		}
		
		/// <summary>
		/// Native callback for EnumWindows: the pointer is a GCHandle to the list being filled, and
		/// returning true continues the enumeration.
		/// </summary>
		private static bool EnumWindow(IntPtr handle, IntPtr pointer)
		{
			GCHandle gch = GCHandle.FromIntPtr(pointer);
			List<IntPtr> list = gch.Target as List<IntPtr>;
			list.Add(handle);
			
			return true;
		}

		private static List<IntPtr> GetAllWindows()
		{
			List<IntPtr> list = new List<IntPtr>();
			// The GCHandle lets the managed list travel through native code as an IntPtr; it is
			// freed in finally even if enumeration throws.
			GCHandle listHandle = GCHandle.Alloc(list);

			try
			{
				SU::NativeMethods.EnumWindows(EnumWindow, GCHandle.ToIntPtr(listHandle));
			}
			finally
			{
				if (listHandle.IsAllocated)
					listHandle.Free();
			}

			return list;
		}

		private static bool TerminateProcess(Process process)
		{
			try
			{
				// Shutdown
				Log.Message("Close another instance");
				// CloseMainWindow returns false when there is no main window to ask, and only then
				// is the process killed. True means a close was requested or the process was
				// killed, not that it has already exited.
				if (!process.CloseMainWindow())
				{
					Log.Message("Force a termination of the process");
					process.Kill();
				}

				return true;
			}
			catch (Exception ex)
			{
				Log.Message($"Exception: {ex.Message} Terminating", true);
			}

			return false;
		}

		/// <summary>
		/// Arguments are compared in lowercase. "-shutdown" must match exactly. Any argument
		/// starting with productid is split on '=', so ProductID=1F2A stores "1f2a".
		/// </summary>
		private static void ParseCmdLineArgs(string[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				string lowcasearg = args[i].ToLower();

				if ( lowcasearg == "-shutdown" )
				{
					CmdLineArgs.Shutdown = true;
				}

				if (lowcasearg.StartsWith("productid"))
				{
					string[] tokens = lowcasearg.Split(new char[] { '=' });
					Log.Message("ParseCmdLineArgs: ProductID is " + tokens[1]);
					CmdLineArgs.ProductID = tokens[1];
				}

			}
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				// Lets find ProductID
				ParseCmdLineArgs(args);

				// Check to see whether or not a mutex exists
				mutex = new Mutex(true, "garvaRia_Mutex", out bool createdNewMutex);

				Log.Message($"createdNewMutex: {createdNewMutex}", true);

				bool ownMutex = false;
				try
				{
					// TimeSpan.Zero is used to test and return immediately
					ownMutex = mutex.WaitOne(TimeSpan.Zero, true);
				}
				catch (AbandonedMutexException ex)
				{
					Log.Message($"AbandonedMutexException: {ex.Message} Terminating", true);
					return;
				}
				catch (Exception ex)
				{
					Log.Message($"Unhandled Exception from WaitOne: {ex.Message}, ownMutex: {ownMutex}", true);
				}

				// This process goes on as the single instance only if it created or acquired the
				// mutex.
				if (!(createdNewMutex || ownMutex))
				{
					Log.Message("Another instance is running");

					// Find the other instance
					Process current = Process.GetCurrentProcess();
					Process[] processes = Process.GetProcessesByName(current.ProcessName);
					Process otherProcess = null;

					foreach (Process process in processes)
					{
						// Matches by full executable path as well as by name, skipping this
						// process.
						if (process.Id != current.Id && 
							process.MainModule.FileName.ToLower() == current.MainModule.FileName.ToLower())
						{
							otherProcess = process;
							break;
						}
					}

					if (otherProcess != null)
					{
						if (CmdLineArgs.Shutdown)
						{
							TerminateProcess(otherProcess);
						}
						else
						{
							//Bring it to focus
							List<IntPtr> all = GetAllWindows();
							List<IntPtr> main = new List<IntPtr>();
							List<IntPtr> owned = new List<IntPtr>();

							foreach (IntPtr wnd in all)
							{
								NativeMethods.GetWindowThreadProcessId(wnd, out int pid);

								// Collects the other process's visible owned windows and their
								// owners. Removing the owners leaves the innermost ones, such as a
								// warning dialog owned by the panel. If none are left,
								// MainWindowHandle is used.
								if (pid == otherProcess.Id && NativeMethods.GetWindow(wnd, GW.Owner) != IntPtr.Zero &&
									NativeMethods.IsWindowVisible(wnd))
								{
									main.Add(wnd);
									owned.Add(NativeMethods.GetWindow(wnd, GW.Owner));
								}
							}

							foreach (IntPtr wnd in owned)
							{
								main.Remove(wnd);
							}

							IntPtr otherWnd = main.Count > 0 ? main[0] : otherProcess.MainWindowHandle;
							bool overlaps = false;
							NativeMethods.GetWindowRect(otherWnd, out Rect otherR);

							IntPtr z = otherWnd;
							// Walks the windows above the target in z-order. Any visible non-tool
							// window whose rectangle intersects it counts as covering it.
							while ((z = NativeMethods.GetWindow(z, GW.HwndPrevious)) != IntPtr.Zero)
							{
								// Only check visible windows which aren't our main window
								int style = NativeMethods.GetWindowLong(z, GWL.ExStyle);

								if (NativeMethods.IsWindowVisible(z) && (style & (int)WindowExStyles.ToolWindow) == 0)
								{
									NativeMethods.GetWindowRect(z, out Rect r);
									if (NativeMethods.IntersectRect(out Rect rDummy, ref otherR, ref r))
									{
										overlaps = true;
										break;
									}
								}
							}

							// A window that is uncovered and gets no product id is closed instead,
							// so a plain relaunch of an unobscured panel closes it.
							if (overlaps || CmdLineArgs.ProductID.Length > 0)
							{
								// The other instance is partially covered by something, so just bring it
								// to the front
								NativeMethods.ShowWindow(otherWnd, SW.ShowNormal);
								NativeMethods.SetForegroundWindow(otherWnd);

								if (CmdLineArgs.ProductID.Length > 0)
								{
									Log.Message("Send a message to the other instance to change its currentDeviceIdx to ProductID="+CmdLineArgs.ProductID);
									// The id is parsed as hex into WParam: "1f2a" becomes 7978,
									// which the panel formats back to "1f2a".
									NativeMethods.PostMessage(otherWnd, NativeMethods.RegisterWindowMessage("BriteZa.Manuals.ProductID"), new IntPtr(int.Parse(CmdLineArgs.ProductID, System.Globalization.NumberStyles.HexNumber)), IntPtr.Zero);
								}
							}
							else
							{
								TerminateProcess(otherProcess);
							}
						}
					}

					// This second instance always exits here, whatever it did to the first.
					return;
				}
				else
				{
					if (CmdLineArgs.Shutdown)
					{
						Log.Message("Got '-shutdown' arg, but there is no another instance running. Nothing to do");
						return;
					}
				}

				Log.Message("Startup");

				try
				{
					// This first use of App runs its static constructor, which reads the registry
					// and builds the ViewModel. A missing settings file is only logged and startup
					// continues.
					SU::EmbeddedResources.ResourceDirectory =
						System.IO.Path.Combine(App.HomeDirectory, @"Cfg\");
					SU::EmbeddedResources.Culture =
						SU::XMLDocs.SelectSingleGlobalNode("//Settings/Culture")?.InnerText;
				}
				catch (FileNotFoundException fnf)
				{
					Log.Message($"FileNotFoundException: {fnf.Message}", true);
				}

                Log.Message($"Language ID: {(SU::EmbeddedResources.Language)}");

				// Both calls must come before any window is created.
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				// Runs before the form is created so later settings access does not hit an
				// unparseable user.config.
				DeleteCorruptedUserSettings();

				Application.Run(new ManualsPanel());

				Log.Message("Exiting");
				return;
			}
			catch (Exception ex)
			{
				Log.Message($"Exception: {ex.Message} Terminating", true);
                MessageBox.Show("Exception: " + ex.Message.ToString(), "garvaRia");
				// Dumps the service state XML to the log so the failure can be diagnosed.
				Log.Message($"obviRoServiceState.xml contents:\n{(SU::ServiceState.XmlDoc.OuterXml ?? string.Empty)}", false);
			}
			finally
			{
				// Release mutex so that this app can run again
				if (mutex?.WaitOne(TimeSpan.Zero, true) == true)
				{
					mutex.ReleaseMutex();
				}

				mutex = null;
			}
		}
	}
}
