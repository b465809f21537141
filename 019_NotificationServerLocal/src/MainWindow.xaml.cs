/*
 * Turns entries of a news XML file into Windows toast notifications, or, for one template,
 * downloads a file and starts a program without showing anything. ShowToast_ProductNews opens the
 * file with OpenNewsFile, finds the ProductNews element whose GUID child matches, and dispatches
 * on its Template text to a template method. That method gathers the title, icon, content, buttons
 * and launch arguments for the current culture, and ShowTheToast hands the result to the notifier.
 * Text passes through LocalizeString, which looks keys up in per-locale string tables cached in
 * two fields. It also passes through a caller-supplied Placeholders object that several steps add
 * entries to, so later steps see the values earlier ones registered. Web images and files are
 * fetched into temporary folders, and old day folders are pruned at most once per process.
 */
namespace NotificationServer_Local
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml;
    using Microsoft.Toolkit.Uwp.Notifications;
    using Microsoft.Win32;   // Registry
    using Windows.UI.Notifications;
    using Microsoft.QueryStringDotNET;
    using System.Timers;
    using System.Net;
    using DesktopNotifications;


    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Lazily loaded string table for the user's locale, filled by the first LocalizeString
        /// call that finds the file; while it stays null, each call tries to open the file again.
        /// </summary>
        private XmlDocument GLanguageDefCfgDoc = null;
        /// <summary>
        /// Lazily loaded en-US string table that LocalizeString falls back to when the locale table
        /// is missing or lacks a key.
        /// </summary>
        private XmlDocument GEnUSLanguageDefCfgDoc = null;

        /// <summary>
        /// Static flag shared by SaveImageToDisk and DownloadImageToDisk. Whichever of them runs
        /// first does the only old-folder cleanup of the process, and it scans only its own base
        /// directory.
        /// </summary>
        private static bool _hasPerformedCleanup;

        /// <summary>
        /// GUID strings compared against the GUID child of a ProductNews element; TestAll passes
        /// several of them to ShowToast_ProductNews.
        /// </summary>
        private static string SWUPDATE_PRODUCTNEWS_GUID = "052832D8-FE44-4CD2-B975-180064F0C4D2";
        private static string LOGMESSAGE_PRODUCTNEWS_GUID = "FEECE87B-66BA-49EC-B993-113968F48109";
        private static string DRIVERCRASH_PRODUCTNEWS_GUID = "34108076-4EB0-4F7B-ACCC-0C17F8EEF5BF";
        private static string PLUGINWARNING_PRODUCTNEWS_GUID = "D8FBD6B1-6885-4651-8359-C7E0C147AF5D";
        private static string UACCONFLICT_PRODUCTNEWS_GUID = "56601701-DD61-41CE-9E80-D164112184B9";
        private static string LOWBATTERY_PRODUCTNEWS_GUID = "D6B99C35-3175-4818-B2A7-A6BE787723C4";
        private static string FWUPGRADE_PRODUCTNEWS_CLASSGUID = "49B69F8F-37C4-4C22-A65A-9CD45E081B97";
        private static string NEW3DXDEVICE_UPGRADEAVAILABLE_PRODUCTNEWS_CLASSGUID = "22DCE0B9-846C-49AF-B8B0-E75ECB043308";
        private static string NEW3DXDEVICE_NOUPGRADEAVAILABLE_PRODUCTNEWS_CLASSGUID = "19A19074-4031-4E99-8E9D-928CECB44A03";
        private static string NOLONGERRECOGNIZED_PRODUCTNEWS_CLASSGUID = "070790D7-6619-42FF-832D-55E63E94B9B8";

        /// <summary>
        /// Applies the culture saved in the user's Global.xml before InitializeComponent, so
        /// anything resolved afterward uses it. The window is hidden at once and only hosts the
        /// notification logic.
        /// </summary>
        public MainWindow()
        {
            CheckCulturePreference();
            InitializeComponent();
            Hide();
        }

        /// <summary>
        /// Takes an explicit culture name such as "de-DE" instead of reading Global.xml. An unknown
        /// name makes the CultureInfo constructor throw before the window is built.
        /// </summary>
        public MainWindow(string culture)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
            NotificationServer_Local.Properties.Resources.Culture = new System.Globalization.CultureInfo(culture);
            InitializeComponent();
            Hide();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Do nothing
        }

        /// <summary>
        /// Closing the window ends the whole process with exit code 0.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Returns the full culture text, such as "fr-FR", from the Culture element under Settings
        /// in the roaming Global.xml, or "" when it can't be read.
        /// </summary>
        private string GetUserGlobalCultureFull()
        {
            string usrGlobalPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dravaNo\\obviRoWare\\Cfg\\Global.xml");
            XmlDocument usrGlobalDoc = new XmlDocument();

            // Runs at most four times (tries 3, 2, 1, 0). An IOException, which includes a missing
            // file, waits 250 ms and retries, so a missing file costs about one second before
            // falling through with an empty document.
            for (int tries = 4; --tries >= 0;)
            {
                try
                {
                    usrGlobalDoc.Load(usrGlobalPath); // Error if file does not exist //////////////
                }
                catch (IOException)
                {
                    System.Threading.Thread.Sleep(250);
                    continue;
                }
                catch (System.Exception e)
                {
                    Log.Message(string.Format("GetUserGlobalCultureFull: Error opening file ({0}) err: {1}\n", usrGlobalPath, e.ToString())); ;
                    // Any non-IO failure, such as malformed XML, gives up at once without
                    // retrying.
                    return "";  // Not a good file we hope we are lucky next time
                }
                break;
            }
            // A document that was never loaded has no root, which is how four failed IO attempts
            // end up returning "".
            if (usrGlobalDoc.DocumentElement == null)
                return "";
            XmlNamespaceManager ns = new XmlNamespaceManager(usrGlobalDoc.NameTable);
            // The App helper registers the document's namespace and returns the prefix that every
            // XPath step below must carry.
            string nsPrefix = ((App)Application.Current).AddTNSNamespace(ref usrGlobalDoc, ref ns);

            XmlNode cultureNode = usrGlobalDoc.DocumentElement.SelectSingleNode(string.Format("//{0}Settings/{0}Culture", nsPrefix), ns);
            if (cultureNode != null)
                return cultureNode.InnerText;
            else
                return "";
        }

        /// <summary>
        /// Reduces the saved culture to its first two characters, for example "fr-FR" becomes "fr";
        /// an empty result means no preference is saved.
        /// </summary>
        private string GetUserGlobalCulture()
        {
            string cult = GetUserGlobalCultureFull();
            if (cult.Length > 0)
            {
                return cult.Substring(0, 2);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Full locale for upgrade arguments: the saved culture if there is one, otherwise the
        /// thread's UI culture, such as "en-US".
        /// </summary>
        private string GetUserLocale()
        {
            string cult = GetUserGlobalCultureFull();
            if (cult.Length > 0)
            {
                return cult;
            }
            else
            {
                return Thread.CurrentThread.CurrentUICulture.ToString();
            }
        }

        /// <summary>
        /// Only the two-letter language is applied, so a saved "fr-CA" sets the culture to neutral
        /// "fr".
        /// </summary>
        private void CheckCulturePreference()
        {
            string cult = GetUserGlobalCulture();
            if (cult.Length > 0)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(cult);
                NotificationServer_Local.Properties.Resources.Culture = new System.Globalization.CultureInfo(cult);
            }

        }

        /// <summary>
        /// Hides the toast when the user closed it or it timed out; a dismissal for any other
        /// reason leaves it alone.
        /// </summary>
        private void Toast_Dismissed(ToastNotification sender, ToastDismissedEventArgs args)
        {
            Log.Message("Toast_Dismissed called\n");
            if (args.Reason == ToastDismissalReason.UserCanceled || args.Reason == ToastDismissalReason.TimedOut)
            {
                ToastNotificationManager.CreateToastNotifier().Hide(sender);
            }
        }

        // Create the argument for the toast activation
        // actionNode contains the node , things like Activation, OpenURL, ActionURL, etc.
        private string ActionArgString(XmlNode actionNode, XmlNamespaceManager namespaceManager, Placeholders ph, string toastTag, string toastGroup, string nsPrefix)
        {
            QueryString qsargs;
            // A toast Button might not have an Action element, just a label which is a "dismiss".
            if (actionNode == null || actionNode.Attributes.Count == 0)
            {
                // Example: tag "X" and group "G" give "action=dismiss&tag=X&group=G", which the
                // activation handler reads as a plain dismiss.
                qsargs = new QueryString
                {
                    { "action", "dismiss" },
                    { "tag", toastTag },
                    { "group", toastGroup }
                };
                return qsargs.ToString();
            }

            string revStr, UpgradeExe, WorkingDir, Args, productID;
            // Every typed Action must carry a "type" attribute; the caller's catch block receives
            // the exception if it is absent.
            string actionType = actionNode.Attributes["type"].InnerText;

            switch (actionType)
            {
                case "Activation":
                    // The Activation child's text becomes the action verb, for example
                    // "<Activation>restart</Activation>" gives "action=restart&tag=…&group=…".
                    revStr = actionNode.SelectSingleNode(nsPrefix + "Activation", namespaceManager).InnerText;
                    qsargs = new QueryString
                    {
                        { "action", revStr },
                        { "tag", toastTag },
                        { "group", toastGroup }
                    };
                    return qsargs.ToString();

                case "OpenURL":
                    string s1 = actionNode.SelectSingleNode(nsPrefix + "URL", namespaceManager).InnerText;
                    // Placeholders are expanded before localizing, so a URL can be either literal
                    // text or a string-table key built from placeholder values.
                    s1 = ph.Translate(s1);
                    s1 = LocalizeString(s1);
                    return s1;

                case "ActionURL":
                    // The URL comes from the caller's {ActionURL} placeholder rather than the XML.
                    // It is expanded again after the first pass and after localizing, so
                    // placeholders nested inside the value or inside the localized text also
                    // resolve.
                    string s3 = ph.Translate("{ActionURL}");
                    s3 = ph.Translate(s3);
                    s3 = LocalizeString(s3);
                    s3 = ph.Translate(s3);
                    Log.Message(string.Format("ActionURL: {0}\n", s3));
                    return s3;

                case "FirmwareUpgrade":
                    revStr = actionNode.SelectSingleNode(nsPrefix + "Activation", namespaceManager).InnerText;
                    WorkingDir = actionNode.SelectSingleNode(nsPrefix + "WorkingDir", namespaceManager).InnerText;
                    UpgradeExe = actionNode.SelectSingleNode(nsPrefix + "Exe", namespaceManager).InnerText;
                    Args = actionNode.SelectSingleNode(nsPrefix + "Args", namespaceManager).InnerText;
                    // Starts as the literal placeholder name so that Translate below swaps in the
                    // caller's {ProductID} value.
                    productID = "{ProductID}";
                    string locale = GetUserLocale();

                    // The paths can be written with env vars
                    ph.Add("{CultureName}", locale);
                    WorkingDir = ph.Translate(WorkingDir);
                    UpgradeExe = ph.Translate(UpgradeExe);
                    Args = ph.Translate(Args);
                    productID = ph.Translate(productID);

                    // Localize it
                    WorkingDir = LocalizeString(WorkingDir); // ph contains the Culture placeholder
                    UpgradeExe = LocalizeString(UpgradeExe); // ph contains the Culture placeholder
                    Args = LocalizeString(Args); // ph contains the Culture placeholder

                    // The paths can be written with placeholders that represent env vars
                    ph.Add("{WorkingDir}", WorkingDir);
                    ph.Add("{Exe}", UpgradeExe);
                    ph.Add("{Args}", Args);

                    QueryString qsArgs = new QueryString();
                    qsArgs.Add("action", revStr);
                    qsArgs.Add("tag", toastTag);
                    qsArgs.Add("group", toastGroup);
                    qsArgs.Add("productID", productID);
                    qsArgs.Add("workingDir", WorkingDir);
                    qsArgs.Add("exe", UpgradeExe);
                    qsArgs.Add("args", Args);
                    // The locale is read from Global.xml a second time here; it is the same value
                    // as the {CultureName} placeholder added above.
                    qsArgs.Add("locale", GetUserLocale());
                    return qsArgs.ToString();

                case "Start":
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Builds the toast's button list from the Button children of the language node: the child
        /// named by the two-letter UI language, else "en", else the ProductNews node itself. If
        /// anything throws, the exception is logged and the buttons built so far are still
        /// returned.
        /// </summary>
        public ToastActionsCustom CreateButtons(XmlNode productNewsNode, XmlNamespaceManager namespaceManager, Placeholders ph, string toastTag, string toastGroup, string nsPrefix)
        {
            ToastActionsCustom actions = new ToastActionsCustom();

            try
            {
                // get language specific "Button" array. Could be:
                // ProductNews/fr/Button[x]
                // ProductNews/Button[x]
                XmlNode xLanguage = productNewsNode.SelectSingleNode(nsPrefix + Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, namespaceManager);
                if (xLanguage == null)
                {
                    xLanguage = productNewsNode.SelectSingleNode(nsPrefix + "en", namespaceManager);
                }
                if (xLanguage == null)
                {
                    xLanguage = productNewsNode;
                }

                // Create the buttons
                int buttonCount = 0;
                // Buttons keep document order because each one is inserted at the running count,
                // which is the same as appending.
                foreach (XmlNode buttonNode in xLanguage.SelectNodes(nsPrefix + "Button", namespaceManager))
                {
                    // The label is localized first and then expanded, so a string-table value may
                    // itself contain placeholders such as {DevName}.
                    string buttonLabel = buttonNode.SelectSingleNode(nsPrefix + "Label", namespaceManager).InnerText;
                    buttonLabel = LocalizeString(buttonLabel);
                    buttonLabel = ph.Translate(buttonLabel);
                    XmlNode actionNode = buttonNode.SelectSingleNode(nsPrefix + "Action", namespaceManager);
                    if (actionNode == null)
                    {
                        // A Button with only a label is a dismiss button.
                        ToastButton dismissButton = new ToastButton(
                            buttonLabel,
                            this.ActionArgString(actionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix));
                        // Foreground activation returns the query string to the app, which is how
                        // the dismiss arguments reach the handler.
                        dismissButton.ActivationType = ToastActivationType.Foreground;
                        actions.Buttons.Insert(buttonCount++, dismissButton);
                        continue;
                    }
                    // An Action element with no attributes is read as a container for an OpenURL
                    // child. If that child is absent the button is dropped completely.
                    if (actionNode.Attributes.Count == 0)
                    {
                        // An Action without a type may hold an OpenURL; it gets a link button and a dismiss button.
                        XmlNode openURLNode = actionNode.SelectSingleNode(nsPrefix + "OpenURL", namespaceManager);
                        if (openURLNode != null)
                        {
                            string openURL = openURLNode.InnerText;
                            openURL = ph.Translate(openURL);
                            openURL = LocalizeString(openURL);
                            ToastButton button = new ToastButton(buttonLabel, openURL);
                            // Protocol activation makes Windows launch the expanded URL directly
                            // instead of passing it to the app.
                            button.ActivationType = ToastActivationType.Protocol;
                            actions.Buttons.Insert(buttonCount++, button);

                            // The companion dismiss button's label comes from the string table
                            // under the key STR_NOTIFICATION_Dismiss, or is that key text itself
                            // when no table has it.
                            string dismissButtonLabel = LocalizeString("STR_NOTIFICATION_Dismiss");
                            QueryString qsargs = new QueryString
                            {
                                { "action", "dismiss" },
                                { "tag", toastTag },
                                { "group", toastGroup }
                            };
                            ToastButton button2 = new ToastButton(dismissButtonLabel, qsargs.ToString());
                            button2.ActivationType = ToastActivationType.Foreground;
                            actions.Buttons.Insert(buttonCount++, button2);
                        }
                        continue;
                    }

                    string actionType = actionNode.Attributes["type"].InnerText;
                    switch (actionType)
                    {
                        // A Start action never produces a button; starting a program is handled
                        // through the DownloadFile template.
                        case "Start":
                            continue;

                        case "Activation":
                            ToastButton button1 = new ToastButton(
                                buttonLabel,
                                this.ActionArgString(actionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix)
                                );
                            button1.ActivationType = ToastActivationType.Foreground;
                            actions.Buttons.Insert(buttonCount++, button1);
                            continue;

                        // OpenURL and ActionURL buttons carry the bare URL from ActionArgString,
                        // and Protocol activation lets Windows open it directly.
                        case "OpenURL":
                            ToastButton button2 = new ToastButton(
                                buttonLabel,
                                this.ActionArgString(actionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix));
                            button2.ActivationType = ToastActivationType.Protocol;
                            actions.Buttons.Insert(buttonCount++, button2);
                            continue;

                        case "ActionURL":
                            ToastButton button3 = new ToastButton(
                                buttonLabel,
                                this.ActionArgString(actionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix)
                                );
                            button3.ActivationType = ToastActivationType.Protocol;
                            actions.Buttons.Insert(buttonCount++, button3);
                            continue;

                        // Foreground activation sends the upgrade query string, with its exe,
                        // workingDir and args, to the app rather than starting anything here.
                        case "FirmwareUpgrade":
                            ToastButton button4 = new ToastButton(
                                buttonLabel,
                                this.ActionArgString(actionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix)
                                );
                            button4.ActivationType = ToastActivationType.Foreground;
                            actions.Buttons.Insert(buttonCount++, button4);
                            continue;
                        // Unknown action types are silently skipped.
                        default:
                            continue;
                    }
                }
            }
            catch (System.Exception e)
            {
                Log.Message(string.Format("CreateButtons: Exception: {0}\n", e.ToString()));
            }

            return actions;
        }

        // Launch, DefaultAction, Activated
        public string CreateLaunchAction(XmlNode productNewsNode, XmlNamespaceManager namespaceManager, Placeholders ph, string toastTag, string toastGroup, string nsPrefix)
        {
            try
            {
                XmlNode defActionNode = productNewsNode.SelectSingleNode(nsPrefix + "DefaultAction", namespaceManager);
                if (defActionNode == null)
                {
                    // defActionNode is null here, so ActionArgString takes its dismiss branch.
                    return ActionArgString(defActionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix);
                }

                string actionType = defActionNode.Attributes["type"].InnerText;
                switch (actionType)
                {
                    case "Activation":
                        return this.ActionArgString(defActionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix);

                    case "OpenURL":
                        QueryString qsargs1 = new QueryString
                        {
                            { "action", "OpenURL" },
                            { "url", this.ActionArgString(defActionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix) },
                            { "tag", toastTag },
                            { "group", toastGroup }
                        };
                        return qsargs1.ToString();

                    case "ActionURL":
                        QueryString qsargs2 = new QueryString
                        {
                            { "action", "ActionURL" },
                            { "url", this.ActionArgString(defActionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix) },
                            { "tag", toastTag },
                            { "group", toastGroup }
                        };
                        return qsargs2.ToString();

                    case "FirmwareUpgrade":
                        return ActionArgString(defActionNode, namespaceManager, ph, toastTag, toastGroup, nsPrefix);

                    case "Start":
                    default:
                        break;
                }
            }
            catch (System.Exception e)
            {
                Log.Message(string.Format("CreateLaunchAction: Exception: {0}\n", e.ToString()));
            }

            return "";
        }

        // Every toast must have a title and content
        // child can be heros image, inlineimage, text, group, actions, audio, subgroup
        public void AddContent(XmlNode productNewsNode, XmlNamespaceManager namespaceManager, Placeholders ph, ref ToastContent toastContent, string nsPrefix)
        {
            // The GUID names the download subfolder for web images; a missing GUID element throws
            // to the template method's catch.
            string GUID = productNewsNode.SelectSingleNode(nsPrefix + "GUID", namespaceManager).InnerText;
            // This is a live reference to the binding's children list, so the Add calls below
            // change toastContent directly.
            IList<IToastBindingGenericChild> intermChildren = toastContent.Visual.BindingGeneric.Children;

            // the productNewsNode might have a decendant for the current language, or go with english
            XmlNode xLanguage = productNewsNode.SelectSingleNode(nsPrefix + Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, namespaceManager);
            if (xLanguage == null)
            {
                xLanguage = productNewsNode.SelectSingleNode(nsPrefix + "en", namespaceManager);
            }
            if (xLanguage == null)
            {
                xLanguage = productNewsNode;
            }

            foreach (XmlNode childNode in xLanguage.ChildNodes)
            {
                switch (childNode.Name)
                {
                    case "Content":
                        // The content is localized and then expanded twice, which resolves a
                        // placeholder whose value itself contains another placeholder.
                        string content = childNode.InnerText;
                        content = LocalizeString(content);
                        content = ph.Translate(content);
                        content = ph.Translate(content);
                        intermChildren.Add(new AdaptiveText()
                        {
                            Text = content
                        });
                        break;
                    case "WebImage":
                        string WebImage = childNode.InnerText;
                        WebImage = LocalizeString(WebImage);
                        WebImage = ph.Translate(WebImage);
                        // On systems that accept http image sources the URL is used unchanged;
                        // otherwise it is a local file path, or "" when the download failed.
                        string downloadFilename = DownloadImageToDisk(WebImage, GUID);
                        intermChildren.Add(new AdaptiveImage()
                        {
                            Source = downloadFilename
                        });
                        break;
                    case "Image":
                        string localFilename = childNode.InnerText;
                        localFilename = LocalizeString(localFilename);
                        localFilename = ph.Translate(localFilename);
                        intermChildren.Add(new AdaptiveImage()
                        {
                            Source = localFilename
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// Entry point for a single news item. Any failure to find the file or the GUID ends
        /// quietly with a log line. useUniqueToastGUID gives each toast its own tag, so repeated
        /// calls add new toasts instead of reusing one tag.
        /// </summary>
        public void ShowToast_ProductNews(string guid, string filename, Placeholders ph, bool useUniqueToastGUID = false)
        {
            string Template = "Unknown Template";
            XmlDocument doc = null;
            XmlNamespaceManager namespaceManager = null;
            XmlNode productNewsNode = null;
            string nsPrefix = "";

            Log.Message(string.Format("ShowToast_ProductNews: guid={0}, filename={1}\n", guid, filename));
            if (!this.OpenNewsFile(filename, guid, ref doc, ref namespaceManager, ref productNewsNode, ref Template, ref nsPrefix))
            {
                Log.Message("ShowToast_ProductNews: news file does not exist\n");
                return; // The news file wasn't found, just fail silently.
            }

            Log.Message(string.Format("ShowToast_ProductNews: Template={0}\n", Template));
            // Template text must match one of these names exactly; the first two names share one
            // layout.
            switch (Template)
            {
                case "IconTitleContentImageButton":
                case "SWUpdate":
                    ShowToast_IconTitleContentImageButton_Tmpl(filename, productNewsNode, doc, namespaceManager, ph, nsPrefix, useUniqueToastGUID);
                    break;

                case "FirmwareUpgrade":
                    ShowToast_FirmwareUpgrade_Tmpl(filename, productNewsNode, doc, namespaceManager, ph, nsPrefix, useUniqueToastGUID);
                    break;

                case "DownloadFile":
                    // The DownloadFile template shows nothing and ignores the caller's
                    // placeholders, because it builds its own Placeholders object.
                    Perform_DownloadFile(filename, productNewsNode, doc, namespaceManager, nsPrefix);
                    break;

                default: // Bad template!
                    Log.Message(string.Format("ShowToast_ProductNews: Invalid Template: {0}\n", Template));
                    break;
            }
        }

        /// <summary>
        /// Builds a toast with an app-logo icon, a title, content from AddContent, buttons and a
        /// "disable this type" context-menu entry, then shows it. A missing GUID or Audio element
        /// stops the method with a log line, and any exception is logged and swallowed.
        /// </summary>
        private void ShowToast_IconTitleContentImageButton_Tmpl(string filename, XmlNode productNewsNode, XmlDocument doc, XmlNamespaceManager namespaceManager,
            Placeholders ph, string nsPrefix, bool useUniqueToastGUID = false)
        {
            string webIcon = "";
            string icon = "";
            string title = "";

            try
            {
                if (productNewsNode == null)
                {
                    Log.Message(string.Format("ShowToast_IconTitleContentImageButton_Tmpl: productNewsNode not found in News file ({0})\n", filename));
                    return; // This shouldn't happen
                }
                XmlNode guidNode = productNewsNode.SelectSingleNode(nsPrefix + "GUID", namespaceManager);
                if (guidNode == null)
                {
                    Log.Message(string.Format("ShowToast_IconTitleContentImageButton_Tmpl: productNewsNode.GUID not found in News file ({0})\n", filename));
                    return; // This shouldn't happen
                }
                string GUID = guidNode.InnerText;
                string uniqueGUID;
                // A fresh GUID as tag keeps this toast distinct from earlier ones for the same
                // news item. The icon download folder below still uses the news GUID.
                if (useUniqueToastGUID == true)
                    uniqueGUID = System.Guid.NewGuid().ToString();
                else
                    uniqueGUID = GUID;

                string toastGroup;
                XmlNode toastGroupNode = productNewsNode.SelectSingleNode(nsPrefix + "ToastGroup", namespaceManager);
                if (toastGroupNode != null)
                {
                    toastGroup = toastGroupNode.InnerText;
                }
                else
                {
                    Log.Message(string.Format("ShowToast_IconTitleContentImageButton_Tmpl: toastGroupNode not found in News file ({0})\n", filename));
                    // Without a ToastGroup element the toast sits in a group of its own, named
                    // like its tag.
                    toastGroup = uniqueGUID;
                }

                XmlNode audioNode = productNewsNode.SelectSingleNode(nsPrefix + "Audio", namespaceManager);
                if (audioNode == null)
                {
                    Log.Message(string.Format("ShowToast_IconTitleContentImageButton_Tmpl: AudioNode not found in News file ({0})\n", filename));
                    return; // This shouldn't happen
                }
                string audioSelection = audioNode.InnerText;

                webIcon = this.FindCultureDependentFieldValue(productNewsNode, namespaceManager, "WebIcon", nsPrefix);
                icon = this.FindCultureDependentFieldValue(productNewsNode, namespaceManager, "Icon", nsPrefix);
                title = this.FindCultureDependentFieldValue(productNewsNode, namespaceManager, "Title", nsPrefix);

                // Buttons are built before the launch string. A FirmwareUpgrade button adds
                // placeholders to ph that CreateLaunchAction and AddContent then also see.
                ToastActionsCustom actions = this.CreateButtons(productNewsNode, namespaceManager, ph, uniqueGUID, toastGroup, nsPrefix);

                // icon: webIcon > Icon
                // title: title for current culture, or default
                if (webIcon.Length > 0 && icon.Length == 0)
                {
                    icon = DownloadImageToDisk(webIcon, GUID);
                }
                if (icon.Length == 0)
                {
                    icon = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"images\Notifications\WhiteOnTransparent.png");
                }
                // Title and icon are expanded only after the icon choice, so a placeholder in
                // WebIcon text is sent to the downloader still unexpanded.
                title = ph.Translate(title);
                icon = ph.Translate(icon);

                var toastContent = new ToastContent()
                {
                    // Launch Variable: Enables you to hand over additional information about the toast's content to your
                    // app after the user has clicked the toast its self (not one of your toast buttons)
                    // differs from the queryString in the button Action's created with a ToastActionCustom.
                    Launch = this.CreateLaunchAction(productNewsNode, namespaceManager, ph, uniqueGUID, toastGroup, nsPrefix),

                    // Configure the visual display of the toast
                    Visual = new ToastVisual()
                    {
                        BindingGeneric = new ToastBindingGeneric()
                        {
                            AppLogoOverride = new ToastGenericAppLogo()
                            {
                                Source = icon,  // contains scale-100, scale-150, scale-200
                                HintCrop = ToastGenericAppLogoCrop.None
                            },
                            Children =
                            {
                                new AdaptiveText()
                                {
                                    Text = title
                                }
                            }
                        }
                    },
                    Audio = new ToastAudio()
                    {
                        Silent = (audioSelection == "Silent") ? true : false
                    }
                };

                this.AddContent(productNewsNode, namespaceManager, ph, ref toastContent, nsPrefix);

                // Create the actions
                toastContent.Actions = actions;

                // Add a menu item to allow user to disable toasts of this type
                string disableNotificationsOfThisType = NotificationServer_Local.Properties.Resources.DisableNotificationsOfThisType;
                // The tag and group in this query string identify which toasts the user asked to
                // stop.
                QueryString qsargs = new QueryString
                    {
                        { "action", "filterToasts" },
                        { "tag", uniqueGUID },
                        { "group", toastGroup }
                    };
                ToastContextMenuItem turnThemOff = new ToastContextMenuItem(disableNotificationsOfThisType, qsargs.ToString());
                turnThemOff.ActivationType = ToastActivationType.Background;    // just Background will give us a Click in App.xaml.cs
                toastContent.Actions.ContextMenuItems.Add(turnThemOff);
                this.ShowTheToast(ref toastContent, uniqueGUID, toastGroup); // won't show if filtered
            }
            catch (System.Exception e)
            {
                Log.Message(string.Format("ShowToast_IconTitleContentImageButton_Tmpl Exception: {0}\n", e.ToString()));
            }
            return;
        }

        /// <summary>
        /// Same layout as the other template, with three differences. The news GUID and file name
        /// are added as {guid} and {filename} placeholders before the buttons are built, so upgrade
        /// arguments can include them. The toast gets no context-menu entry. Exceptions are logged
        /// and swallowed.
        /// </summary>
        private void ShowToast_FirmwareUpgrade_Tmpl(string filename, XmlNode productNewsNode, XmlDocument doc, XmlNamespaceManager namespaceManager,
            Placeholders ph, string nsPrefix, bool useUniqueToastGUID = false)
        {
            string webIcon = "";
            string icon = "";
            string title = "";

            try
            {
                if (productNewsNode == null)
                {
                    Log.Message(string.Format("ShowToast_FirmwareUpgrade_Tmpl: productNewsNode not found in News file ({0})\n", filename));
                    return; // This shouldn't happen
                }
                XmlNode guidNode = productNewsNode.SelectSingleNode(nsPrefix + "GUID", namespaceManager);
                if (guidNode == null)
                {
                    Log.Message(string.Format("ShowToast_FirmwareUpgrade_Tmpl: productNewsNode.GUID not found in News file ({0})\n", filename));
                    return; // This shouldn't happen
                }
                string GUID = guidNode.InnerText;
                string uniqueGUID;
                if (useUniqueToastGUID == true)
                    uniqueGUID = System.Guid.NewGuid().ToString();
                else
                    uniqueGUID = GUID;

                string toastGroup;
                XmlNode toastGroupNode = productNewsNode.SelectSingleNode(nsPrefix + "ToastGroup", namespaceManager);
                if (toastGroupNode != null)
                {
                    toastGroup = toastGroupNode.InnerText;
                }
                else
                {
                    Log.Message(string.Format("ShowToast_FirmwareUpgrade_Tmpl: toastGroupNode not found in News file ({0})\n", filename));
                    toastGroup = uniqueGUID;
                }

                XmlNode audioNode = productNewsNode.SelectSingleNode(nsPrefix + "Audio", namespaceManager);
                if (audioNode == null)
                {
                    Log.Message(string.Format("ShowToast_FirmwareUpgrade_Tmpl: AudioNode not found in News file ({0})\n", filename));
                    return; // This shouldn't happen
                }
                string audioSelection = audioNode.InnerText;

                webIcon = this.FindCultureDependentFieldValue(productNewsNode, namespaceManager, "WebIcon", nsPrefix);
                icon = this.FindCultureDependentFieldValue(productNewsNode, namespaceManager, "Icon", nsPrefix);
                title = this.FindCultureDependentFieldValue(productNewsNode, namespaceManager, "Title", nsPrefix);

                // NOTE: expandPlaceholder must be made available to the actions (help, download, upgrade, etc.)
                // Because the filename could contain variables.
                ph.Add("{guid}", GUID);
                ph.Add("{filename}", filename);

                ToastActionsCustom actions = this.CreateButtons(productNewsNode, namespaceManager, ph, uniqueGUID, toastGroup, nsPrefix);

                // icon: webIcon > Icon
                // title: title for current culture, or default
                if (webIcon.Length > 0 && icon.Length == 0)
                {
                    icon = DownloadImageToDisk(webIcon, GUID);
                }
                if (icon.Length == 0)
                {
                    icon = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"images\Notifications\WhiteOnTransparent.png");
                }
                title = ph.Translate(title);
                icon = ph.Translate(icon);

                var toastContent = new ToastContent()
                {
                    // Variable to handover additional information about the toast's content to your app after the user has
                    // clicked the toast its self (not one of your toast buttons)
                    // differs from the queryString in the button Action's created with a CreateToastActionCustom
                    Launch = this.CreateLaunchAction(productNewsNode, namespaceManager, ph, uniqueGUID, toastGroup, nsPrefix),

                    // Configure the visual display of the toast
                    Visual = new ToastVisual()
                    {
                        BindingGeneric = new ToastBindingGeneric()
                        {
                            AppLogoOverride = new ToastGenericAppLogo()
                            {
                                Source = icon,  // contains scale-100, scale-150, scale-200
                                HintCrop = ToastGenericAppLogoCrop.None
                            },
                            Children =
                            {
                                new AdaptiveText()
                                {
                                    Text = title
                                }
                            }
                        }
                    },
                    Audio = new ToastAudio()
                    {
                        Silent = (audioSelection == "Silent") ? true : false
                    },
                    Actions = new ToastActionsCustom { } // has Buttons collection
                };

                // AddContent only adds children to the visual binding, so the empty Actions set in
                // the initializer is simply replaced on the next line.
                this.AddContent(productNewsNode, namespaceManager, ph, ref toastContent, nsPrefix);

                // Create the actions
                toastContent.Actions = actions;

                this.ShowTheToast(ref toastContent, uniqueGUID, toastGroup);
            }
            catch (System.Exception e)
            {
                Log.Message(string.Format("ShowToast_FirmwareUpgrade_Tmpl Exception: {0}\n", e.ToString()));
            }
        }

        // Always leaves doc and namespaceManger initialized
        // Doesn't leave productNewsNode initialized if the productNewsNode's classGUID doesn't exist in the file.
        public bool OpenNewsFile(string filename, string guid, ref XmlDocument doc, ref XmlNamespaceManager namespaceManager, ref XmlNode productNewsNode, ref string Template, ref string nsPrefix)
        {
            if (File.Exists(filename))
            {
                // Locate the productNewsNode by classGUID, then check its children for an update.
                doc = new XmlDocument();
                doc.Load(filename);

                namespaceManager = new XmlNamespaceManager(doc.NameTable);
                nsPrefix = ((App)Application.Current).AddTNSNamespace(ref doc, ref namespaceManager);

                // The guid is placed inside single quotes in the XPath, so it is matched as exact
                // text, case included.
                productNewsNode = doc.DocumentElement.SelectSingleNode(string.Format("//{0}ProductNews[{0}GUID='{1}']", nsPrefix, guid), namespaceManager);
                if (productNewsNode != null)
                {
                    XmlNode TemplateNode = productNewsNode.SelectSingleNode(nsPrefix + "Template", namespaceManager);
                    Template = TemplateNode.InnerText;
                    return true;
                }
                else
                {
                    Log.Message(string.Format("OpenNewsFile: Could not find ProductNews for GUID {0} in file {1}\n", guid, filename));
                    return false;
                }
            }
            else
            {
                Log.Message(string.Format("OpenNewsFile: Can not find file {0}\n", filename));
            }
            return false;
        }

        /// <summary>
        /// Converts the toolkit content to XML, loads it into a WinRT XML document and shows it
        /// through the desktop compat notifier. Tag and group are set before showing because
        /// together they identify the toast for later replacement or removal.
        /// </summary>
        public void ShowTheToast(ref ToastContent toastContent, string toastTag, string toastGroup)
        {
            Windows.Data.Xml.Dom.XmlDocument toastXML = new Windows.Data.Xml.Dom.XmlDocument();
            toastXML.LoadXml(toastContent.GetContent());

            ToastNotification toast = new ToastNotification(toastXML);
            toast.Tag = toastTag;
            toast.Group = toastGroup;
            toast.Dismissed += Toast_Dismissed;
            DesktopNotifications.DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Reads Destination, WebFile and the Start WorkingDir, Exe and Args from the Action under
        /// the language node, expands them, and registers them as {Destination}, {WebFile},
        /// {WorkingDir}, {Exe} and {Args}. Unlike the other language lookups, it does not fall back
        /// to the ProductNews node itself. Without an own-language or "en" child it adds nothing at
        /// all.
        /// </summary>
        private void Add_SecondaryPlaceHolders(ref Placeholders ph, XmlNode productNewsNode, XmlDocument doc, XmlNamespaceManager namespaceManager, string nsPrefix)
        {
            string dest = "";
            string webFile = "";
            string workingDir = "";
            string exe = "";
            string args = "";

            string classGUID = productNewsNode.SelectSingleNode(nsPrefix + "GUID", namespaceManager).InnerText;

            // the productNewsNode might have a decendant for the current language, or go with english
            XmlNode xLanguage = productNewsNode.SelectSingleNode(nsPrefix + Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, namespaceManager);
            if (xLanguage == null)
            {
                xLanguage = productNewsNode.SelectSingleNode(nsPrefix + "en", namespaceManager);
            }

            // Abort Abort
            if (xLanguage == null)
            {
                return;
            }

            // DownloadFile
            XmlNode downloadFileNode;
            if ((downloadFileNode = xLanguage.SelectSingleNode(nsPrefix + "Action/DownloadFile/Destination", namespaceManager)) != null)
            {
                dest = downloadFileNode.InnerText;
            }
            if ((downloadFileNode = xLanguage.SelectSingleNode(nsPrefix + "Action/DownloadFile/WebFile", namespaceManager)) != null)
            {
                webFile = downloadFileNode.InnerText;
            }
            if ((downloadFileNode = xLanguage.SelectSingleNode(nsPrefix + "Action/Start/WorkingDir", namespaceManager)) != null)
            {
                workingDir = downloadFileNode.InnerText;
            }
            if ((downloadFileNode = xLanguage.SelectSingleNode(nsPrefix + "Action/Start/Exe", namespaceManager)) != null)
            {
                exe = downloadFileNode.InnerText;
            }
            if ((downloadFileNode = xLanguage.SelectSingleNode(nsPrefix + "Action/Start/Args", namespaceManager)) != null)
            {
                args = downloadFileNode.InnerText;
            }

            // Special {obviRoFlashDir} because it can be missing from HKLM\SOFTWARE\dravaNo\obviRoWare
            // when the SpaceMouse DD is installed, but not SpaceMouse Enterprise.
            ph.Add("{obviRoFlashDir}", ph.Translate("{obviRoWinCoreDir}") + @"..\..\obviRoFlash");

            dest = ph.Translate(dest);
            webFile = ph.Translate(webFile);
            workingDir = ph.Translate(workingDir);
            exe = ph.Translate(exe);
            args = ph.Translate(args);

            // We can write the paths with placeholders that represent env vars
            ph.Add("{Destination}", dest);
            ph.Add("{WebFile}", webFile);
            ph.Add("{WorkingDir}", workingDir);
            ph.Add("{Exe}", exe);
            ph.Add("{Args}", args);
        }

        /// <summary>
        /// Downloads WebFile to Destination if a WebFile is given, then starts Exe with Args in
        /// WorkingDir if an Exe is given. The download comes first so the started program can use
        /// the file. A failed download returns "" rather than throwing, so the program is still
        /// started. A start failure is logged.
        /// </summary>
        private void Perform_DownloadFile(string filename, XmlNode productNewsNode, XmlDocument doc, XmlNamespaceManager namespaceManager, string nsPrefix)
        {
            string dest = "";
            string webFile = "";
            string workingDir = "";
            string exe = "";
            string args = "";

            // Use a local Placeholders instance to keep the global instance simple.
            Placeholders ph = new Placeholders();
            // Empty {WebFile} and {Exe} entries are registered first, so both keys exist even when
            // Add_SecondaryPlaceHolders returns early.
            ph.Add("{WebFile}", webFile);
            ph.Add("{Exe}", exe);
            Add_SecondaryPlaceHolders(ref ph, productNewsNode, doc, namespaceManager, nsPrefix);

            dest = ph.Translate("{Destination}");
            webFile = ph.Translate("{WebFile}");
            workingDir = ph.Translate("{WorkingDir}");
            exe = ph.Translate("{Exe}");
            args = ph.Translate("{Args}");

            // Perform the action.
            try
            {
                if (webFile.Length > 0)
                {
                    DownloadFileToDisk(webFile, dest);
                }
                if (exe.Length > 0)
                {
                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(exe, args) { WorkingDirectory = workingDir };
                    System.Diagnostics.Process.Start(startInfo);
                }
            }
            catch (System.Exception e)
            {
                Log.Message("Perform_DownloadFile Exception: " + e.ToString());
            }
        }

        // Called between MainWindow() and ShowMessage()
        public void TestAll(string culture)
        {
            Placeholders ph = new Placeholders();
            System.Windows.MessageBox.Show("A test of each supported toast will be shown for culture: " + culture, "zalviNex Test Mode", System.Windows.MessageBoxButton.OK);

            // ProductNews Log test
            ShowToast_ProductNews(LOGMESSAGE_PRODUCTNEWS_GUID, @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);

            // ProductNews Driver Crash warning
            ph.Add("{InstalledVersion}", "10.5.12");
            ShowToast_ProductNews(DRIVERCRASH_PRODUCTNEWS_GUID, @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);

            // ProductNews Plugin Warning
            ph.Add("{ActionURL}", "http://www.vendor.example/service/LearnMore?reason=DriverPluginWarningNotification");
            ph.Add("{AppName}", "Solidworks");
            ShowToast_ProductNews(PLUGINWARNING_PRODUCTNEWS_GUID, @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);

            // ProductNews UAC conflict
            ph.Add("{ConflictingApp}", "SOLIDWORKS");
            ShowToast_ProductNews(UACCONFLICT_PRODUCTNEWS_GUID, @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);

            // ProductNews Low Battery
            ph.Add("{DevName}", "CMPW"); // used by "Now what?" Learn more for upgrade (as a fallback)
            ph.Add("{ProductID}", "C651"); // used by the "Now what?" Learn more for upgrade
            ph.Add("{BatteryLevel}", "5");
            ShowToast_ProductNews(LOWBATTERY_PRODUCTNEWS_GUID, @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);

            // Is there a software/application update available? Upgrade it.
            ph.Add("{AvailableVersion}", "10.6.123");
            ShowToast_ProductNews(SWUPDATE_PRODUCTNEWS_GUID, @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);

            // ProductNews Multi Mouse App detected, SM or SMB running
            ph.Add("{ProductID}", "C651");
            ShowToast_ProductNews("D556AA8B-4ADF-49E5-940C-3818D2827DDD", @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);

            // ProductNews New device #65
            ph.Add("{DevName}", "Euclid 5");
            ShowToast_ProductNews("9E685C43-F0A1-46D3-8554-B4D6554CBAA3", @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);

            // Upgrade is available for this device
            ShowToast_ProductNews("1836ED3F-BB31-4C69-9BD8-8EFD22AD7002", @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);

            // No Upgrade is available for this device
            ph.Add("{DevName}", "SpacePilot");
            ShowToast_ProductNews("35C60DDD-9EDC-49D5-A389-628E8217509E", @"C:\Program Files\dravaNo\obviRoWare\obviRoWinCore\DefNews.xml", ph);
        }

        // Return an image file from the supplied Bitmap.
        // The location chosen is your <local AppData folder>\Temp\dravaNo.zalviNex.Images plus the day of the month, plus a filename made
        // from the product ID
        // Some examples are 
        //    C:\Users\<user>\AppData\Local\Temp\dravaNo.zalviNex.Images\24\00C6_48
        //    C:\Users\<user>\AppData\Local\Temp\dravaNo.zalviNex.Images\24\FFFFFFFF
        // The image for the productID is only saved once per day.
        private static string SaveImageToDisk(Bitmap image, string productID)
        {
            try
            {
                DirectoryInfo baseDir = Directory.CreateDirectory(Path.GetTempPath() + "dravaNo.zalviNex.Images");

                if (!_hasPerformedCleanup)
                {
                    _hasPerformedCleanup = true;

                    foreach (DirectoryInfo directory in baseDir.EnumerateDirectories())
                    {
                        DateTime createTime = directory.CreationTimeUtc.Date;
                        DateTime cutoffTime = DateTime.UtcNow.Date.AddDays(-7);

                        if (createTime < cutoffTime)
                        {
                            // This directory is old, get rid of it
                            directory.Delete(true);
                        }
                    }
                }

                // Separate subfolders for each day because the Launcher might want to look at the same GUID the next day and 
                // we can't lock the file forever when it stores it during Toast_Dismissed
                var bmpTarget = Path.Combine(baseDir.CreateSubdirectory(DateTime.UtcNow.Day.ToString()).FullName, productID);

                // Don't save it if it exists.
                if (File.Exists(bmpTarget))
                {
                    return bmpTarget;
                }

                image.Save(bmpTarget);
                return bmpTarget;
            }
            catch
            {
                return "";
            }
        }

        // Return an image file from the supplied httpImage string.
        // The httpImage is interesting because Windows.UI.Notifications.ToastNotificationManager.CreateToastNotifier() doesn't support http in
        // the toast's XML.  We must find the file itself if we want images to be displayed in our custom toasts.
        // The solution is to download the image its self, and if there is an image in the XML for that image it can show it.
        private static string DownloadImageToDisk(String httpImage, string subdir)
        {
            try
            {
                // http Toast images with the Microsoft.Toolkit.Uwp.Notifications.ToastNotificationManager
                // requires Win10 1606, so we will implement our own till then.
                // https://docs.microsoft.com/en-us/windows/uwp/design/shell/tiles-and-notifications/adaptive-interactive-toasts?tabs=xml#quickstart-add-pictures-and-text-to-a-toast

                if (DesktopNotificationManagerCompat.CanUseHttpImages)
                    return httpImage;

                // subdir is the news GUID, so each news item has its own image tree and the
                // cleanup below scans only that item's day folders.
                DirectoryInfo baseDir = Directory.CreateDirectory(Path.GetTempPath() + @"dravaNo\Notifications\" + subdir + @"\Images\");

                if (!_hasPerformedCleanup)
                {
                    _hasPerformedCleanup = true;

                    foreach (DirectoryInfo directory in baseDir.EnumerateDirectories())
                    {
                        DateTime createTime = directory.CreationTimeUtc.Date;
                        DateTime cutoffTime = DateTime.UtcNow.Date.AddDays(-7);

                        if (createTime < cutoffTime)
                        {
                            // This directory is old, get rid of it
                            directory.Delete(true);
                        }
                    }
                }

                // Separate subfolders for each day because the Launcher might want to look at the same GUID the next day and 
                // we can't lock the file forever when it stores it during Toast_Dismissed
                var ImagePath = Path.Combine(baseDir.CreateSubdirectory(DateTime.UtcNow.Day.ToString()).FullName, ((uint)httpImage.GetHashCode()).ToString());
                Log.Message(string.Format("httpImage is {0}\n", httpImage));
                Log.Message(string.Format("Target ImagePath is {0}\n", ImagePath));
                // Don't save it if it exists.
                if (File.Exists(ImagePath))
                {
                    Log.Message(string.Format("ImagePath {0} already downloaded\n", ImagePath));
                    return ImagePath;
                }

				try
				{
					// The URL is escaped before parsing, so spaces and similar characters in the
					// XML text still form a valid Uri. The request follows at most four redirects
					// and sends the current user's default credentials.
					HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(new Uri(Uri.EscapeUriString(httpImage)));
                    webReq.MaximumAutomaticRedirections = 4;
                    webReq.MaximumResponseHeadersLength = 4;
                    webReq.Credentials = CredentialCache.DefaultCredentials;
                    using (HttpWebResponse webResp = (HttpWebResponse)webReq.GetResponse())
                    {
                        Log.Message(string.Format("Response.ContentLength={0}, ContentType={1}\n", webResp.ContentLength, webResp.ContentType));
                        using (Stream inStream = webResp.GetResponseStream())
                        {
                            using (Stream outStream = File.OpenWrite(ImagePath))
                            {
                                inStream.CopyTo(outStream);
                                outStream.Close();
                                inStream.Close();
                            }
                        }
                        Log.Message(string.Format("DownloadImageToDisk: HttpWebResponse.StatusCode for {0}: {1}\n", httpImage, webResp.StatusCode));
                        webResp.Dispose();
                        webResp.Close();
                    }
                    webReq.Abort();
                }
                catch (WebException e)
                {
                    Log.Message(string.Format("DownloadImageToDisk: WebException getting {0}: {1}\n", httpImage, e.ToString()));
                    using (WebResponse r = e.Response)
                    {
                        if (r != null)
                            r.Dispose();
                    }
                    return "";
                }

                Log.Message(string.Format("ImagePath {0} successfully downloaded\n", ImagePath));
                return ImagePath;
            }
            catch (System.Exception e)
            {
                Log.Message(string.Format("DownloadImageToDisk: Error getting {0}: {1}\n", httpImage, e.ToString()));
                return "";
            }
        }

        // Download the file at httpSrc to destination, unless destination already exists.
        private static string DownloadFileToDisk(String httpSrc, string destination)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                Log.Message(string.Format("httpSrc is {0}\n", httpSrc));
                Log.Message(string.Format("Target is {0}\n", destination));

                // Don't save it if it exists.
                if (File.Exists(destination))
                {
                    Log.Message(string.Format("{0} already downloaded\n", destination));
                    return destination;
                }

                try
                {
                    // Uses the same request settings as the image download: escaped URL, at most
                    // four redirects, and default credentials.
                    HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(new Uri(Uri.EscapeUriString(httpSrc)));
                    webReq.MaximumAutomaticRedirections = 4;
                    webReq.MaximumResponseHeadersLength = 4;
                    webReq.Credentials = CredentialCache.DefaultCredentials;
                    using (HttpWebResponse webResp = (HttpWebResponse)webReq.GetResponse())
                    {
                        Log.Message(string.Format("Response.ContentLength={0}, ContentType={1}\n", webResp.ContentLength, webResp.ContentType));
                        using (Stream inStream = webResp.GetResponseStream())
                        {
                            using (Stream outStream = File.OpenWrite(destination))
                            {
                                inStream.CopyTo(outStream);
                                outStream.Close();
                                inStream.Close();
                            }
                        }
                        Log.Message(string.Format("DownloadFileToDisk: HttpWebResponse.StatusCode for {0}: {1}\n", httpSrc, webResp.StatusCode));
                        webResp.Dispose();
                        webResp.Close();
                    }
                    webReq.Abort();
                }
                catch (WebException e)
                {
                    Log.Message(string.Format("DownloadFileToDisk: WebException getting {0}: {1}\n", httpSrc, e.ToString()));
                    using (WebResponse r = e.Response)
                    {
                        if (r != null)
                            r.Dispose();
                    }
                    return "";
                }

                Log.Message(string.Format("File {0} successfully downloaded\n", destination));
                return destination;
            }
            catch (System.Exception e)
            {
                Log.Message(string.Format("DownloadFileToDisk: Error getting {0}: {1}\n", httpSrc, e.ToString()));
                return "";
            }
        }

        /// <summary>
        /// Empties the stored FilterToasts collection and saves the settings so the change persists
        /// across runs.
        /// </summary>
        private void ResetToastFilters_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            NotificationServer_Local.Properties.Settings.Default.FilterToasts.Clear();
            NotificationServer_Local.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Looks up the Name of the Device whose ProductID child matches, in Base.xml under the Cfg
        /// folder of the Home Directory registry value. It returns "" when no device matches. Load
        /// errors propagate to the caller.
        /// </summary>
        public string ProductIDToDeviceName(string productID, string nsPrefix)
        {
            // Get the file computer wide settings from HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare\Home Directory
            string cfgFile = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Home Directory", "").ToString() + @"Cfg\Base.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(cfgFile);
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
            XmlNode deviceNameNode = doc.DocumentElement.SelectSingleNode(string.Format("//{0}Devices/{0}Device[{0}ProductID='{1}']/{0}Name", nsPrefix, productID), namespaceManager);
            if (deviceNameNode != null)
            {
                Log.Message(string.Format("ProductIDToDeviceName({0})={1}", productID, deviceNameNode.InnerText));
                return deviceNameNode.InnerText;
            }
            Log.Message(string.Format("ProductIDToDeviceName({0}) found nothing", productID));
            return "";
        }

        /// <summary>
        /// Loads an XML file with the same four-try, 250 ms retry as the Global.xml reader, and
        /// returns null instead of a half-loaded document when every try fails or the XML is bad.
        /// </summary>
        public XmlDocument OpenXmlFile(String FileName)
        {
            bool OpenSucceeded = false;
            XmlDocument doc = new XmlDocument();
            for (int tries = 4; --tries >= 0;)
            {
                try
                {
                    doc.Load(FileName); // Error if file does not exist //////////////
                    OpenSucceeded = true;
                }
                catch (IOException)
                {
                    System.Threading.Thread.Sleep(250);
                    continue;
                }
                catch (System.Exception e)
                {
                    Log.Message(string.Format("OpenXmlFile: Error opening file ({0}) err: {1}\n", FileName, e.ToString())); ;
                    return null;  // Not a good file we hope we are lucky next time
                }
                break;
            }

            if (!OpenSucceeded)
            {
                return null;
            }
            return doc;
        }

        /// <summary>
        /// Treats str as a key in a StringTable. It returns the Value from the user-locale table,
        /// else from the en-US table, else str unchanged, so callers can pass either a key or
        /// literal text. Example: "STR_NOTIFICATION_Dismiss" becomes the table's text, while
        /// "Hello" comes back as "Hello". Exceptions are logged and also return str.
        /// </summary>
        public string LocalizeString(string str)
        {
            try
            {
                if (GLanguageDefCfgDoc == null)
                {
                    // Get the culture to use, e.g. en-US
                    string locale = GetUserGlobalCultureFull();
                    // Without a saved culture the thread's UI culture name is used, for example
                    // "de-DE", which selects Cfg\de-DE.xml.
                    if (locale.Length == 0)
                    {
                        locale = Thread.CurrentThread.CurrentUICulture.Name;
                    }

                    // Get the file computer wide settings from HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare\Home Directory
                    string languageDefCfgFile = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Home Directory", "").ToString() + @"Cfg\" + locale + ".xml";
                    GLanguageDefCfgDoc = OpenXmlFile(languageDefCfgFile);
                    if (GLanguageDefCfgDoc == null)
                    {
                        Log.Message(string.Format("LocalizeString: No language file: " + languageDefCfgFile + "\n"));
                    }
                }

                // If we got a language specific file do the localization if it contains the string we are looking for.
                if (GLanguageDefCfgDoc != null)
                {
                    // The namespace manager is rebuilt on every call, because only the loaded
                    // document is cached.
                    XmlNamespaceManager ns = new XmlNamespaceManager(GLanguageDefCfgDoc.NameTable);
                    string nsPrefix = ((App)Application.Current).AddTNSNamespace(ref GLanguageDefCfgDoc, ref ns);
                    XmlNode valueNode = GLanguageDefCfgDoc.DocumentElement.SelectSingleNode(string.Format("//{0}StringTable/{0}StringEntry[{0}Key='{1}']/{0}Value", nsPrefix, str), ns);
                    if (valueNode != null)
                    {
                        return valueNode.InnerText;
                    }
                }

                // If we are not in en-US, fallback to the default en-US.xml
                if (GEnUSLanguageDefCfgDoc == null)
                {
                    // Default to local of en-US
                    string defaultLanguageDefCfgFile = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Home Directory", "").ToString() + @"Cfg\en-US.xml";
                    GEnUSLanguageDefCfgDoc = OpenXmlFile(defaultLanguageDefCfgFile);
                    if (GEnUSLanguageDefCfgDoc == null)
                    {
                        Log.Message(string.Format("LocalizeString: Could not open default language file: " + defaultLanguageDefCfgFile));
                    }
                }

                // If we got a language specific file do the localization if it contains the string we are looking for.
                if (GEnUSLanguageDefCfgDoc != null)
                {
                    XmlNamespaceManager ns = new XmlNamespaceManager(GEnUSLanguageDefCfgDoc.NameTable);
                    string nsPrefix = ((App)Application.Current).AddTNSNamespace(ref GEnUSLanguageDefCfgDoc, ref ns);
                    XmlNode valueNode = GEnUSLanguageDefCfgDoc.DocumentElement.SelectSingleNode(string.Format("//{0}StringTable/{0}StringEntry[{0}Key='{1}']/{0}Value", nsPrefix, str), ns);
                    if (valueNode != null)
                    {
                        return valueNode.InnerText;
                    }
                }
            }
            catch (System.Exception e)
            {
                Log.Message(string.Format("LocalizeString: Exception: {0}", e.ToString()));
            }

            return str;
        }


        /// <summary>
        /// Picks the language node (two-letter UI language, else "en", else parentNode) first, then
        /// reads fieldName only there. If that node lacks the field, the result is "" even when the
        /// parent has one. For example, an "fr" child without Title under a French UI gives "". The
        /// text is then passed through LocalizeString, and exceptions give "".
        /// </summary>
        public string FindCultureDependentFieldValue(XmlNode parentNode, XmlNamespaceManager namespaceManager, string fieldName, string nsPrefix)
        {
            Log.Message(string.Format("FindCultureDependentFieldValue(" + fieldName + ")\n", fieldName));

            try
            {
                // First get the Text node, this is in the News.xml for each product
                XmlNode xLanguage = parentNode.SelectSingleNode(nsPrefix + Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, namespaceManager);
                if (xLanguage == null)
                {
                    xLanguage = parentNode.SelectSingleNode(nsPrefix + "en", namespaceManager);
                }
                if (xLanguage == null)
                {
                    xLanguage = parentNode;
                }
                XmlNode fieldNode = xLanguage.SelectSingleNode(nsPrefix + fieldName, namespaceManager);
                if (fieldNode == null)
                {
                    return "";
                }
                string fieldValue = fieldNode.InnerText;

                // Localize it - in case the Key is used rather than the value for now
                fieldValue = LocalizeString(fieldValue);

                return fieldValue;
            }
            catch (System.Exception e)
            {
                Log.Message(string.Format("FindCultureDependentFieldValue: Exception: {0}\n", e.ToString()));
                return "";
            }
        }

        /// <summary>
        /// Unlike FindCultureDependentFieldValue, this checks the field at each level in turn:
        /// under the UI-language child, under "en", then directly under the parent. A language
        /// child that lacks the field therefore falls through to the next level, and the method
        /// returns null only when all three miss.
        /// </summary>
        public XmlNode FindCultureDependentNode(XmlNode parentNode, XmlNamespaceManager namespaceManager, string fieldName, string nsPrefix)
        {
            // First try for the current culture
            XmlNode fieldNode = parentNode.SelectSingleNode(nsPrefix + Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName + "/" + fieldName, namespaceManager);
            if (fieldNode != null)
            {
                return fieldNode;
            }

            // Now try en
            fieldNode = parentNode.SelectSingleNode(nsPrefix + "en/" + fieldName, namespaceManager);
            if (fieldNode != null)
            {
                return fieldNode;
            }

            // Not culture dependent
            fieldNode = parentNode.SelectSingleNode(nsPrefix + fieldName, namespaceManager);
            if (fieldNode != null)
            {
                return fieldNode;
            }

            return null;
        }
    }
}
