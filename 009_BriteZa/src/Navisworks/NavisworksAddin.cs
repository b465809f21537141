/*
 * Builds a table of Navisworks command labels and descriptions from localized UI files and hands
 * it to a `NavigationModel`, which then raises commands that are run through the Navisworks
 * framework. `OnLoaded` creates the model and subscribes to application events. The first `Idle`
 * event reads the tooltip XAML, the menu XAML and the GUI text file from the current UI culture's
 * folder. It merges them by command key and registers the resulting command set. `GuiDestroying`
 * disables the model, and `ExecuteCommand` forwards each command the model raises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

using Autodesk.Navisworks.Api.Plugins;
using BriteZa.Navigation;

using NW = Autodesk.Navisworks.Api;
using GIS = System.Globalization.CultureInfo;
using SR = System.Reflection;
using System.IO;
using BriteZa.SpaceMouse.Navigation3D;
using Autodesk.Navisworks.Api.Interop;
using Autodesk.Windows;

namespace BriteZa.Navisworks
{
    [Plugin("NavisworksAddin",
      "{417E2487-1217-4128-8C1B-F299D7BE4EBA}",
      ToolTip = "This plugin maps commands to dravaNo software ",
      DisplayName = "quaraZo")]
    public class NavisworksAddin : EventWatcherPlugin
    {
        /// <summary>
        /// Set on the first Idle event so the file extraction and command registration run only
        /// once.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Created in `OnLoaded`, so `Application_Idle` and `Application_GuiDestroying` depend on
        /// `OnLoaded` having run first.
        /// </summary>
        NavigationModel navigationModel;
        /// <summary>
        /// Accepts every ribbon item, so `Commands.ExtractCommands` filters nothing out through
        /// this check.
        /// </summary>
        private static Func<RibbonItem, bool> cmdCheck = item => true;

        /// <summary>
        /// Adds one (header, description) pair per `RibbonToolTip` element, keyed by its `x:Key`; a
        /// repeated key overwrites the earlier entry in `dic`.
        /// </summary>
        public static void ExtractXamlToolTips(string filepath, Dictionary<string, Tuple<string, string>> dic)
        {
            var doc = XDocument.Load(new StreamReader(filepath));

            var descendants = doc.Root?.Descendants().Where(n => n.Name.LocalName == "RibbonToolTip");
            if (descendants == null)
                return;

            // Runtime versions before 23 keep tooltip text in `TextBlock` and `Bold` elements;
            // later versions use `Content` and `Title` elements.
            if (NW.Application.Version.RuntimeMajor < 23)
            {
                foreach (XElement element in descendants)
                {
                    string header = "";
                    string desc = element.Descendants().Where(n => n.Name.LocalName == "TextBlock")?.FirstOrDefault()?.Value ?? "";

                    var boldElements = element.Descendants().Where(n => n.Name.LocalName == "Bold");

                    // With no `Bold` element the header repeats the description, so a `TextBlock`
                    // "Open" alone yields ("Open", "Open").
                    header = desc;
                    if (boldElements != null && boldElements.Any())
                        header = boldElements.FirstOrDefault().Value;

                    // An element without an `x:Key` attribute makes `.Value` throw here.
                    string attrValue = element.Attribute("{http://schemas.microsoft.com/winfx/2006/xaml}Key").Value;
                    dic[attrValue] = new Tuple<string, string>(header, desc);
                }
            }
            else
            {
                foreach (XElement element in descendants)
                {
                    var contentElements = element.Descendants().Where(n => n.Name.LocalName == "Content");

                    // With no `Content` element, or an empty one, the description falls back to
                    // all text inside the tooltip element.
                    string desc = contentElements?.FirstOrDefault()?.Value;
                    if (desc == null || !desc.Any())
                        desc = element.Value;

                    string header = desc;

                    var titleElements = element.Descendants().Where(n => n.Name.LocalName == "Title");
                    if (titleElements != null && titleElements.Any())
                        header = titleElements.FirstOrDefault().Value;

                    string attrValue = element.Attribute("{http://schemas.microsoft.com/winfx/2006/xaml}Key").Value;
                    dic[attrValue] = new Tuple<string, string>(header, desc);
                }
            }                
        }

        /// <summary>
        /// Fills the same `dic` after the tooltips, so a menu item whose `x:Uid` matches a tooltip
        /// key replaces that entry.
        /// </summary>
        public static void ExtractXamlMenuBrowser(string filepath, Dictionary<string, Tuple<string, string>> dic)
        {
            var doc = XDocument.Load(new StreamReader(filepath));

            var descendants = doc.Root.Descendants().Where(n => n.Name.LocalName == "NWApplicationMenuItem");

            foreach (XElement element in descendants)
            {
                string key = element.Attribute("{http://schemas.microsoft.com/winfx/2006/xaml}Uid").Value;
                string header = element.Attribute("Text").Value;
                var toolTip = element.Attribute("ToolTip");
                // A single-space `Text` means the item has no visible label, so the `ToolTip` text
                // is tried first and `Description` after that.
                if (header == " " && toolTip != null)
                    header = toolTip.Value;

                var desc = element.Attribute("Description");
                string description = string.Empty;
                if(desc != null)
                {
                    description = desc.Value;
                }

                if (header == " ")
                    header = description;
                dic[key] = new Tuple<string, string>(header, description);
            }
        }

        /// <summary>
        /// The profile name selects which navigation mapping the model uses, and `Enable` turns on
        /// command delivery.
        /// </summary>
        public override void OnLoaded()
        {
            NW.Application.GuiDestroying += new EventHandler<EventArgs>(Application_GuiDestroying);
            NW.Application.Idle += new EventHandler<EventArgs>(Application_Idle);

            navigationModel = new NavigationModel { Profile = "Navisworks", Enable = true };
            navigationModel.ExecuteCommand += NavigationModel_ExecuteCommand;
        }

        public override void OnUnloading()
        {
            NW.Application.GuiDestroying -= new EventHandler<EventArgs>(Application_GuiDestroying);
            NW.Application.Idle -= new EventHandler<EventArgs>(Application_Idle);
        }

        public void Application_Idle(object sender, EventArgs e)
        {
            // need to wait for idle before extracting tooltips otherwise NW throws an error
            if (!loaded)
            {
                // Set before any file is read, so a failure below is not retried on every later
                // idle event.
                loaded = true;
                
                var cultureName = GIS.CurrentUICulture;

                // Localized files sit in a subfolder named after the UI culture, for example
                // `en-US`, beside the entry executable.
                var dir = Path.GetDirectoryName(SR.Assembly.GetEntryAssembly().Location);
                
                var tooltipsFile = Path.Combine(dir, cultureName.Name, "navisworks_tooltips.xaml");
                var menuBrowserFile = Path.Combine(dir, cultureName.Name, "MenuBrowser.xaml");
                var riGUIFile = Path.Combine(dir, cultureName.Name, "gui.roamer.name");
                Dictionary<string, Tuple<string, string>> dic = new Dictionary<string, Tuple<string, string>>();
                ExtractXamlToolTips(tooltipsFile, dic);
                ExtractXamlMenuBrowser(menuBrowserFile, dic);
                Dictionary<string, Tuple<string, string>> dictionary = new Dictionary<string, Tuple<string, string>>();
                foreach (string key in dic.Keys)
                {
                    // Keys lose their "cmd_" prefix, so "cmd_Open" becomes "Open"; if both
                    // "cmd_Open" and "Open" exist, whichever is enumerated later wins.
                    string strippedCmd = key.Replace("cmd_", string.Empty);
                    dictionary[strippedCmd] = dic[key];
                }
                // Commands are registered only when the platform reports Win32NT.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    navigationModel.AddCommandSet(Commands.ExtractCommands(cmdCheck, ExtractMenuApplicationButtonName(riGUIFile), dictionary));
            }
        }

        public void Application_GuiDestroying(object sender, EventArgs e)
        {
            // Unsubscribe from navigation commands now.
            navigationModel.Enable = false;
        }

        /// <summary>
        /// Extracts menu application button name from a RoamerGUI file
        /// </summary>
        private static string ExtractMenuApplicationButtonName(string filepath)
        {
            // Returns the line that follows the exact marker line. It returns null if the marker
            // is absent, or if the marker is the last line, since `ReadLine` then yields null.
            using (var sr = new StreamReader(filepath))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Equals("RoamerGUI.AIRLook.AppMenu.AppButtonTooltip="))
                    {
                        var app_button_name = sr.ReadLine();
                        sr.Close();
                        return app_button_name;
                    }
                }
                sr.Close();
            }
            return null;
        }

        private void NavigationModel_ExecuteCommand(object sender, CommandEventArgs e)
        {
            try
            {
                // Runs the command by name through the Navisworks framework interface with no
                // execution context.
                LcRmFrameworkInterface.ExecuteCommand(e.Command, LcUCIPExecutionContext.None);
            }
            catch (Exception)
            {
                // Marks the event unhandled when the framework throws, so the model can tell that
                // the command did not run.
                e.Handled = false;
            }
        }
    }
}
