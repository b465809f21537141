/*
 * Hosts a hidden WPF window whose job is to raise Windows toast notifications in the user's
 * preferred language. Construction picks the UI culture, either from an explicit argument or from
 * a culture code read out of an XML settings file, then loads XAML and hides the window; closing
 * it ends the process. Each ShowToast method builds toast content with the Toolkit builder,
 * serializes it to XML, wraps it in a ToastNotification with a tag and group, and shows it through
 * the desktop compat notifier. The two image helpers share one static flag, so old-image cleanup
 * runs at most once per process.
 */
using Microsoft.QueryStringDotNET;
using Microsoft.Toolkit.Uwp.Notifications;
using NotificationServer_Local.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using Windows.UI.Notifications;

namespace NotificationServer_Local
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set by whichever image helper runs first and read by both, so only one of the two temp
        /// image folders is pruned in a given process.
        /// </summary>
        private static bool _hasPerformedCleanup;

        public MainWindow()
        {
            // Runs before InitializeComponent so that anything InitializeComponent loads from
            // resources already resolves in the chosen culture.
            CheckCulturePreference();

            InitializeComponent();

            // The window is hidden right after creation; its instance serves only as the host for
            // the toast methods.
            this.Hide();
        }

        /// <summary>
        /// Used when a culture name such as "de-DE" is given explicitly, skipping the settings file
        /// entirely; an invalid name makes CultureInfo throw out of the constructor.
        /// </summary>
        public MainWindow(string culture)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            // Setting the generated resource class's culture as well as the thread's makes every
            // Properties.Resources lookup use this culture directly.
            Properties.Resources.Culture = new CultureInfo(culture);

            InitializeComponent();

            this.Hide();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Forces the whole process to exit, so closing this hidden window ends the app,
            // including any other threads.
            Environment.Exit(0);
        }

        /// <summary>
        /// Returns the first two characters of the Culture setting, for example "fr-FR" gives "fr",
        /// or "" when the file cannot be read, has no root, or has no such element.
        /// </summary>
        private string GetUserGlobalCulture()
        {
            string globalfile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dravaNo\\obviRoWare\\Cfg\\Global.xml");

            XmlDocument doc = new XmlDocument();

            // on startup obviRo Driver might still be writing the file so wait and 
            // retry as needed
            for (int i = 0; i < 4; i++)
            {
                // Each attempt that hits an IOException waits 250 ms, so four failed attempts cost
                // about a second before the method gives up.
                try
                {
                    doc.Load(globalfile);
                }
                catch (IOException)
                {
                    Thread.Sleep(250);
                }
                catch (Exception ex)
                {
                    // Any non-I/O failure, such as malformed XML, is logged and ends the lookup at
                    // once without further attempts.
                    Log.Message(string.Format("GetUserGlobalCulture: Error opening file ({0}) err: {1}\n", globalfile, ex.Message));

                    return "";
                }
            }

            // A null root here means no attempt managed to load the file.
            if (doc.DocumentElement == null)
            {
                return "";
            }

            // Create an XmlNamespaceManager for resolving namespaces.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            // The leading // finds a Settings element at any depth, and only the first Culture
            // under it is used; no prefixes are registered, so the elements must be in no
            // namespace to match.
            XmlNode xnCulture = doc.DocumentElement.SelectSingleNode("//Settings/Culture", nsmgr);
            if (xnCulture != null)
            {
                // Only the language part is kept, so a regional value such as "en-GB" collapses to
                // the neutral "en" culture.
                return xnCulture.InnerText.Substring(0, 2);
            }

            return "";
        }

        /// <summary>
        /// obviRo driver stores the preferred culture in a file. Check it and
        /// verify that our internal culture setting is the same.
        /// </summary>
        private void CheckCulturePreference()
        {
            string driverCulture = GetUserGlobalCulture();
            // An empty result leaves the thread's current UI culture and the resource culture
            // unchanged.
            if (driverCulture.Length > 0)
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(driverCulture);
                Properties.Resources.Culture = new CultureInfo(driverCulture);
            }
        }

        /// <summary>
        /// Shows a message box on every dismissal; only user cancellation or a timeout then removes
        /// the toast, and any other reason leaves it as it is.
        /// </summary>
        void Toast_Dismissed(ToastNotification sender, ToastDismissedEventArgs args)
        {
            System.Windows.MessageBox.Show("Toast_Dismissed called");
            if (args.Reason == ToastDismissalReason.UserCanceled || args.Reason == ToastDismissalReason.TimedOut)
            {
                // properly cleanup the action center if compat notification manager was used
                ToastNotificationManager.CreateToastNotifier().Hide(sender);
            }
        }

        /// <summary>
        /// Shows a toast with a disable-logging button and a dismiss button whose arguments carry
        /// this toast's tag and group.
        /// </summary>
        public void ShowToast_LogMessages()
        {
            // Tag and group together identify the toast, so showing it again replaces the earlier
            // copy instead of stacking a second one.
            string toastTag = "LogMessages";
            string toastGroup = "Driver";

            // Any failure in building or showing the toast, such as a missing resource or a
            // notifier error, ends in a message box rather than an exception reaching the caller.
            try
            {
                // Construct the toast content
                ToastContent toastContent = new ToastContent()
                {
                    Visual = new ToastVisual()
                    {
                        BindingGeneric = new ToastBindingGeneric()
                        {
                            Children =
                            {
                                new AdaptiveText()
                                {
                                    // NOTIFICATION TITLE
                                    Text = Properties.Resources.LogMessage_Title
                                },
                                new AdaptiveText()
                                {
                                    // NOTIFICATION BODY
                                    Text = Properties.Resources.LogMessage_Content
                                }

                            },
                            // NOTIFICATION LOGO
                            AppLogoOverride = new ToastGenericAppLogo()
                            {
                                //URL to logo image
                                Source = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"images\Notifications\WhiteOnTransparent.png"),
                                HintCrop = ToastGenericAppLogoCrop.None
                            }
                        }
                    },
                    Actions = new ToastActionsCustom()
                    {
                        Buttons =
                        {
                            // NOTIFICATION BUTTON TEXT
                            new ToastButton(Properties.Resources.LogMessage_DisableLogging, new QueryString()
                            {
                                { "action", "disableLogMessages" }
                            }.ToString()),
                            // NOTIFICATION DISMISS TEXT
                            new ToastButton(Properties.Resources.Dismiss, new QueryString()
                            {
                                { "action", "dismiss" },
                                { "tag", toastTag },
                                { "group", toastGroup }
                            }.ToString())
                        }
                    },
                };

                var doc = new Windows.Data.Xml.Dom.XmlDocument();
                // GetContent yields the toast XML as a string, which the WinRT XmlDocument parses
                // so that ToastNotification can take it.
                doc.LoadXml(toastContent.GetContent());

                var toast = new ToastNotification(doc)
                {
                    Tag = toastTag,
                    Group = toastGroup
                };


                // The compat notifier is used here, while Toast_Dismissed hides toasts through the
                // plain ToastNotificationManager notifier.
                DesktopNotifications.DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
            }
            catch (Exception e)
            {
                MessageBox.Show("ShowToast Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as the log message toast, but the first button opens a support
        /// web page instead of returning arguments to the app.
        /// </summary>
        public void ShowToast_DriverCrash()
        {
            string toastTag = "DriverCrash";
            string toastGroup = "Driver";

            try
            {
                ToastButton button = new ToastButton(Properties.Resources.DriverCrash_TechSupport, "HTTP://www.devicevendor.example/service/technical-support.html?source=CrashNotification");
                // Protocol activation hands the button's argument to the system as a URI to
                // launch, so no app code runs on that click.
                button.ActivationType = ToastActivationType.Protocol;

                // Construct the toast content
                ToastContent toastContent = new ToastContent()
                {
                    Visual = new ToastVisual()
                    {
                        BindingGeneric = new ToastBindingGeneric()
                        {
                            Children =
                            {
                                new AdaptiveText()
                                {
                                    // NOTIFICATION TITLE
                                    Text = Properties.Resources.DriverCrash_Title
                                },
                                new AdaptiveText()
                                {
                                    // NOTIFICATION BODY
                                    Text = Properties.Resources.DriverCrash_Content
                                }

                            },
                            // NOTIFICATION LOGO
                            AppLogoOverride = new ToastGenericAppLogo()
                            {
                                //URL to logo image
                                Source = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"images\Notifications\WhiteOnTransparent.png"),
                                HintCrop = ToastGenericAppLogoCrop.None
                            }
                        }
                    },
                    Actions = new ToastActionsCustom()
                    {
                        Buttons = {
                            button,
                            // NOTIFICATION DISMISS TEXT
                            new ToastButton(Properties.Resources.Dismiss, new QueryString()
                            {
                                { "action", "dismiss" },
                                { "tag", toastTag },
                                { "group", toastGroup }
                            }.ToString())
                        }
                    },
                };

                var doc = new Windows.Data.Xml.Dom.XmlDocument();
                doc.LoadXml(toastContent.GetContent());

                // This tag and group are the same values the dismiss button carries in its
                // arguments.
                var toast = new ToastNotification(doc)
                {
                    Tag = toastTag,
                    Group = toastGroup
                };


                DesktopNotifications.DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
            }
            catch (Exception e)
            {
                MessageBox.Show("ShowToast Exception: " + e.Message);
            }
        }

        /// <summary>
        /// This toast has no buttons; the conflicting application's name fills placeholder {0} of
        /// the title resource.
        /// </summary>
        public void ShowToast_UACConflict(string conflictingApp)
        {
            string toastTag = "UACConflict";
            string toastGroup = "Driver";

            try
            {
                // Construct the toast content
                ToastContent toastContent = new ToastContent()
                {
                    Visual = new ToastVisual()
                    {
                        BindingGeneric = new ToastBindingGeneric()
                        {
                            Children =
                            {
                                new AdaptiveText()
                                {
                                    // NOTIFICATION TITLE
                                    Text = String.Format(Properties.Resources.UACConflict_Title, conflictingApp)
                                },
                                new AdaptiveText()
                                {
                                    // NOTIFICATION BODY
                                    Text = Properties.Resources.UACConflict_Content
                                }

                            },
                            // NOTIFICATION LOGO
                            AppLogoOverride = new ToastGenericAppLogo()
                            {
                                //URL to logo image
                                Source = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"images\Notifications\WhiteOnTransparent.png"),
                                HintCrop = ToastGenericAppLogoCrop.None
                            }
                        }
                    }
                };

                var doc = new Windows.Data.Xml.Dom.XmlDocument();
                doc.LoadXml(toastContent.GetContent());

                var toast = new ToastNotification(doc)
                {
                    Tag = toastTag,
                    Group = toastGroup
                };


                DesktopNotifications.DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
            }
            catch (Exception e)
            {
                MessageBox.Show("ShowToast Exception: " + e.Message);
            }
        }

        /// <summary>
        /// The title names the device looked up from its product ID, and the body shows the level
        /// string, for example "5".
        /// </summary>
        public void ShowToast_LowBattery(string productID, string level)
        {
            string toastTag = "LowBattery";
            // Battery toasts use the Device group, while the crash, log and conflict toasts use
            // Driver.
            string toastGroup = "Device";

            try
            {
                // use auxiliary product IDs for devices with sensor module
                if (productID.Equals("c62f", StringComparison.InvariantCultureIgnoreCase))
                {
                    productID = "c62e";
                }
                else if (productID.Equals("c632", StringComparison.InvariantCultureIgnoreCase))
                {
                    productID = "c631";
                }

                // Lower-casing matters because the XPath match in ProductIDToDeviceName is
                // case-sensitive, so "C651" reaches it as "c651"; an unknown ID yields an empty
                // device name in the title.
                string deviceName = ProductIDToDeviceName(productID.ToLower());

                // Construct the toast content
                ToastContent toastContent = new ToastContent()
                {
                    Visual = new ToastVisual()
                    {
                        BindingGeneric = new ToastBindingGeneric()
                        {
                            Children =
                            {
                                new AdaptiveText()
                                {
                                    // NOTIFICATION TITLE
                                    Text = String.Format(Properties.Resources.LowBattery_Title, deviceName)
                                },
                                new AdaptiveText()
                                {
                                    // NOTIFICATION BODY
                                    Text = String.Format(Properties.Resources.LowBattery_Content, level)
                                }

                            },
                            // NOTIFICATION LOGO
                            AppLogoOverride = new ToastGenericAppLogo()
                            {
                                //URL to logo image
                                Source = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"images\Notifications\obviRo_Battery-Warning.png"),
                                HintCrop = ToastGenericAppLogoCrop.None
                            }
                        }
                    }
                };

                var doc = new Windows.Data.Xml.Dom.XmlDocument();
                doc.LoadXml(toastContent.GetContent());

                var toast = new ToastNotification(doc)
                {
                    Tag = toastTag,
                    Group = toastGroup
                };


                DesktopNotifications.DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
            }
            catch (Exception e)
            {
                MessageBox.Show("ShowToast Exception: " + e.Message);
            }
        }

        /// <summary>
        /// The arguments arrive as NewVersion then YourVersion, but the body format receives
        /// YourVersion as {0} and NewVersion as {1}, so swapping them at the call site swaps them
        /// in the text.
        /// </summary>
        public void ShowToast_SWUpdate(string NewVersion, string YourVersion)
        {
            string toastTag = "SWUpdate";
            // Here the group is SWUpdate rather than Driver, so this tag and group pair stands
            // apart from the driver toasts.
            string toastGroup = "SWUpdate";

            try
            {
                ToastButton button = new ToastButton(Properties.Resources.DownloadDriver, "http://www.devicevendor.example/service/drivers.html?source=DriverUpdateNotification");
                button.ActivationType = ToastActivationType.Protocol;

                // Construct the toast content
                ToastContent toastContent = new ToastContent()
                {
                    Visual = new ToastVisual()
                    {
                        BindingGeneric = new ToastBindingGeneric()
                        {
                            Children =
                            {
                                new AdaptiveText()
                                {
                                    // NOTIFICATION TITLE
                                    Text = Properties.Resources.SWUpdate_Title
                                },
                                new AdaptiveText()
                                {
                                    // NOTIFICATION BODY
                                    Text = string.Format(Properties.Resources.SWUpdate_Content, YourVersion, NewVersion)
                                }

                            },
                            // NOTIFICATION LOGO
                            AppLogoOverride = new ToastGenericAppLogo()
                            {
                                //URL to logo image
                                Source = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"images\Notifications\WhiteOnTransparent.png"),
                                HintCrop = ToastGenericAppLogoCrop.None
                            }
                        }
                    },
                    Actions = new ToastActionsCustom()
                    {
                        Buttons = {
                            button,
                           // NOTIFICATION DISMISS TEXT
                           new ToastButton(Properties.Resources.Dismiss, new QueryString()
                            {
                                { "action", "dismiss" },
                                { "tag", toastTag },
                                { "group", toastGroup }
                            }.ToString())
                        }
                    },
                };

                var doc = new Windows.Data.Xml.Dom.XmlDocument();
                doc.LoadXml(toastContent.GetContent());


                var toast = new ToastNotification(doc)
                {
                    Tag = toastTag,
                    Group = toastGroup
                };


                DesktopNotifications.DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
            }
            catch (Exception e)
            {
                MessageBox.Show("ShowToast Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Shows each toast once with fixed sample data, sleeping five seconds between them, so the
        /// calling thread is blocked for about twenty seconds plus however long the first message
        /// box stays open.
        /// </summary>
        public void TestAll(string culture)
        {
            // The culture argument is only displayed here; the toast strings use whatever culture
            // was applied when the window was constructed.
            MessageBox.Show("A test of each supported toast will be shown for culture: " + culture, "zalviNex Test Mode", MessageBoxButton.OK);

            ShowToast_LogMessages();
            Thread.Sleep(5000);

            ShowToast_DriverCrash();
            Thread.Sleep(5000);

            ShowToast_UACConflict("SOLIDWORKS");
            Thread.Sleep(5000);

            // The sample ID is not one of the remapped IDs; the lookup still needs the registry
            // value and the device file, and a failure shows the exception message box.
            ShowToast_LowBattery("C651", "5");
            Thread.Sleep(5000);

            ShowToast_SWUpdate("10.5.12", "10.5.2");
        }

        /// <summary>
        /// Saves a bitmap under a temp folder and returns its path, or "" on any failure; a file
        /// already at that path is returned without saving again.
        /// </summary>
        private static string SaveImageToDisk(System.Drawing.Bitmap image, string productID)
        {
            try
            {
                // CreateDirectory returns the existing folder when it is already there, so repeat
                // calls just reuse it.
                DirectoryInfo imagesFolder = System.IO.Directory.CreateDirectory(Path.GetTempPath() + "dravaNo.zalviNex.Images");

                // cleanup older images
                if (!_hasPerformedCleanup)
                {
                    _hasPerformedCleanup = true;
                    foreach (var dir in imagesFolder.EnumerateDirectories())
                    {
                        // Deletes day folders created before the date seven days ago; for example,
                        // on the 10th of a month anything created on the 2nd or earlier is
                        // removed.
                        if (dir.CreationTimeUtc.Date < (DateTime.UtcNow.Date).AddDays(-7))
                        {
                            dir.Delete(true);
                        }
                    }
                }

                // Subfolders are named by day of month, 1 to 31, and the file takes the product ID
                // as its name, with no extension.
                string imagePath = imagesFolder.CreateSubdirectory(DateTime.UtcNow.Day.ToString()).FullName + "\\" + productID;

                if (System.IO.File.Exists(imagePath))
                    return imagePath;

                image.Save(imagePath);
                return imagePath;
            }
            catch
            {
                // Any failure, such as a locked file or an image that cannot be written, returns
                // "" instead of throwing.
                return "";
            }
        }

        /// <summary>
        /// Returns a local file path for an image URL, or the URL itself when the notifier can load
        /// http images directly; any failure returns "".
        /// </summary>
        private static async Task<string> DownloadImageToDisk(string httpImage)
        {
            try
            {
                // When http images are supported, nothing is downloaded or cached and no cleanup
                // runs.
                if (DesktopNotifications.DesktopNotificationManagerCompat.CanUseHttpImages)
                    return httpImage;

                // This temp folder is different from the one SaveImageToDisk uses, but the cleanup
                // flag is the same.
                DirectoryInfo imagesFolder = System.IO.Directory.CreateDirectory(Path.GetTempPath() + "dravaNo.Notifications.Images");

                // cleanup older images
                if (!_hasPerformedCleanup)
                {
                    _hasPerformedCleanup = true;
                    foreach (var dir in imagesFolder.EnumerateDirectories())
                    {
                        if (dir.CreationTimeUtc.Date < (DateTime.UtcNow.Date).AddDays(-7))
                        {
                            dir.Delete(true);
                        }
                    }
                }

                // Day-of-month folders are reused here just as in SaveImageToDisk, so the
                // seven-day cleanup also applies to them.
                DirectoryInfo dateFolder = imagesFolder.CreateSubdirectory(DateTime.UtcNow.Day.ToString());

                // hash the image name so we don't redownload the same one multiple times
                string imagePath = dateFolder.FullName + "\\" + ((uint)httpImage.GetHashCode());
                // The uint cast keeps the hash-based file name free of a minus sign, for example
                // -5 becomes 4294967291; a file that already exists under that name is reused
                // without downloading.
                if (System.IO.File.Exists(imagePath))
                    return imagePath;

                var client = new HttpClient();
                // Both the response stream and the file stream are closed by the using blocks
                // before the path is returned.
                using (Stream s = await client.GetStreamAsync(httpImage))
                {
                    using (FileStream fs = System.IO.File.OpenWrite(imagePath))
                    {
                        s.CopyTo(fs);
                    }
                }

                return imagePath;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Empties the stored toast filter list and saves it; without Save the cleared list would
        /// last only until the process exits.
        /// </summary>
        private void ResetToastFilters_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.FilterToasts.Clear();
            Settings.Default.Save();
        }

        /// <summary>
        /// Returns the Name of the Device whose ProductID text equals the argument exactly, or ""
        /// when no device matches.
        /// </summary>
        private string ProductIDToDeviceName(string productID)
        {
            // Get device name
            XmlDocument doc2 = new XmlDocument();
            // The registry value is joined directly to Cfg\Base.xml, so it must end with a path
            // separator; if the key is missing, GetValue returns null and ToString throws, which
            // the battery toast's catch turns into a message box.
            doc2.Load(Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Home Directory", "").ToString() + @"Cfg\Base.xml");

            XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(doc2.NameTable);
            // The ID is placed inside the XPath predicate as a quoted string literal, so only an
            // exact, case-sensitive text match is found.
            XmlNode xnDevice = doc2.DocumentElement.SelectSingleNode(String.Format("//Devices/Device[ProductID='{0}']/Name", productID), nsmgr2);
            if (xnDevice != null)
            {
                return xnDevice.InnerText;
            }

            return "";
        }
    }
}
