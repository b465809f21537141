/*
 * Builds a command tree for the 3D mouse from the host application's ribbon and application menu.
 * ExtractCommands creates one root set, walks each ribbon tab and panel into nested categories,
 * and then appends one category for the application menu. Row panels and list buttons recurse
 * through ExtractCommandsFromItemCollection. Every leaf item goes through ExtractCommandFromItem,
 * which turns it into a Command with a normalized label, a description and an optional PNG image,
 * and uses cmdsData when the item lacks text. Tab, panel and nested categories left empty are
 * removed, and the ribbon walk is written to a trace log.
 */
using Autodesk.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media.Imaging;
using BriteZa.SpaceMouse.Navigation3D;
using Image = BriteZa.SpaceMouse.Navigation3D.Image;

namespace BriteZa
{
    public static class Commands
    {
        /// <summary>
        /// isCommandMappable filters only top-level panel items and menu items. Commands found
        /// inside row panels and list buttons are added without it. Ribbon extraction runs first,
        /// so the menu category follows the tab categories in the set.
        /// </summary>
        public static CommandSet ExtractCommands(
            Func<RibbonItem, bool> isCommandMappable,
            string applicationMenuCatName,
            Dictionary<string, Tuple<string, string>> cmdsData)
        {
            if (isCommandMappable == null)
            {
                throw new ArgumentNullException(nameof(isCommandMappable));
            }

            // A null map is replaced by an empty one, so later ContainsKey lookups need no null
            // checks.
            if (cmdsData == null)
            {
                cmdsData = new Dictionary<string, Tuple<string, string>>();
            }

            var commandSet = new CommandSet("Default", "Ribbon");
            ExtractRibbonCommands(commandSet, isCommandMappable, cmdsData);
            ExtractMenuComands(commandSet, isCommandMappable, cmdsData, applicationMenuCatName);

            return commandSet;
        }

        /// <summary>
        /// applicationMenuCatName serves as both id and label of the menu category. That category
        /// is kept even when no item yields a command, unlike the ribbon categories.
        /// </summary>
        private static void ExtractMenuComands(
            CommandSet cmdSet,
            Func<RibbonItem, bool> isCommandMappable,
            Dictionary<string, Tuple<string, string>> cmdsData,
            string applicationMenuCatName)
        {
            var cat = cmdSet.Add(new Category(applicationMenuCatName, applicationMenuCatName)) as Category;

            // The Exit, Open Documents and Options buttons are appended to the cloned item list so
            // they pass through the same extraction and filter as the menu's content items.
            var menuItems = (Collection<RibbonItem>)ComponentManager.ApplicationMenu.MenuContent.Items.Clone();
            menuItems.Add(ComponentManager.ApplicationMenu.ExitButton);
            menuItems.Add(ComponentManager.ApplicationMenu.OpenDocumentsButton);
            menuItems.Add(ComponentManager.ApplicationMenu.OptionsButton);
            foreach (var item in menuItems)
            {
                var cmd = ExtractCommandFromItem(item, cmdsData);
                if (cmd != null && isCommandMappable(item))
                {
                    cat.Add(cmd);
                }
            }
        }

        /// <summary>
        /// Each tab becomes a category and each panel source a child category. Categories are
        /// matched by label, so two tabs, or two panels of one tab, with the same title share one
        /// category.
        /// </summary>
        private static void ExtractRibbonCommands(
            CommandSet ribbonBar,
            Func<RibbonItem, bool> isCommandMappable,
            Dictionary<string, Tuple<string, string>> cmdsData)
        {
            var ribbon = ComponentManager.Ribbon;
            // Trace output goes to a log file under the local application data folder.
            Trace.Listeners.Add(
                new TextWriterTraceListener(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\dravaNo\\obviRoWare\\obviroRevit.log"));
            Trace.WriteLine("ribbon.Tabs=" + ribbon.Tabs.Count);
            foreach (var tab in ribbon.Tabs)
            {
                Category tabCategory;
                // Reusing a category with the same title merges panels of equally titled tabs
                // instead of creating sibling duplicates.
                var found = ribbonBar.Children.Find(x => x.Label.String == tab.Title) as Category;
                if (found != null)
                {
                    tabCategory = found;
                }
                else
                {
                    tabCategory = ribbonBar.Add(new Category(tab.Id, tab.Title)) as Category;
                }
                Trace.WriteLine("Tab Name=" + tab.Name + ", Title=" + tab.Title + ", Description=" + tab.Description + ", Id=" + tab.Id);
                foreach (var panel in tab.Panels)
                {
                    // Panels without a Source have no items to read and are skipped.
                    var source = panel.Source;
                    if (source == null)
                    {
                        continue;
                    }

                    Category categoryPanel;
                    found = tabCategory.Children.Find(x => x.Label.String == source.Title) as Category;
                    if (found != null)
                    {
                        categoryPanel = found;
                    }
                    else
                    {
                        categoryPanel = tabCategory.Add(new Category(source.Id, source.Title)) as Category;
                    }
                    Trace.WriteLine("Source Name=" + source.Name + ", Title=" + source.Title + ", Description=" + source.Description + ", Id=" + source.Id);
                    foreach (var ribbonItem in source.Items)
                    {
                        // Breaks and separators are layout only and produce nothing. Row panels
                        // and list buttons are containers whose items are extracted into the panel
                        // category. Any other item falls through to leaf extraction below.
                        switch (ribbonItem)
                        {
                            case RibbonRowBreak _:
                                Trace.WriteLine("RibbonItem type=" + ribbonItem.GetType().AssemblyQualifiedName);

                                continue;
                            case RibbonPanelBreak _:
                                Trace.WriteLine("RibbonItem type=" + ribbonItem.GetType().AssemblyQualifiedName);

                                continue;
                            case RibbonSeparator _:
                                Trace.WriteLine("RibbonItem type=" + ribbonItem.GetType().AssemblyQualifiedName);

                                continue;
                            case RibbonRowPanel rowPanel:
                                Trace.WriteLine("RibbonItem type=" + ribbonItem.GetType().AssemblyQualifiedName);
                                Trace.WriteLine("Text=" + rowPanel.Text);
                                ExtractCommandsFromItemCollection(rowPanel, rowPanel.Items, categoryPanel, cmdsData);

                                continue;
                            case RibbonListButton listButton:
                                Trace.WriteLine("RibbonItem type=" + ribbonItem.GetType().AssemblyQualifiedName);
                                Trace.WriteLine("Text=" + listButton.Text);
                                ExtractCommandsFromItemCollection(listButton, listButton.Items, categoryPanel, cmdsData);

                                continue;
                        }

                        var cmd = ExtractCommandFromItem(ribbonItem, cmdsData);
                        if (cmd != null && isCommandMappable(ribbonItem))
                        {
                            categoryPanel.Add(cmd);
                        }
                    }

                    // Pruning runs after the item loop, so a panel is dropped only when no item,
                    // nested or direct, produced a command.
                    if (categoryPanel.Children.Count == 0)
                    {
                        tabCategory.Children.Remove(categoryPanel);
                    }
                }

                if (tabCategory.Children.Count == 0)
                {
                    ribbonBar.Children.Remove(tabCategory);
                }
            }
        }

        /// <summary>
        /// When the container has text, its items go into a child category labelled with that text,
        /// with whitespace collapsed. For example, "Wall\n  Tools" becomes "Wall Tools". An
        /// existing child with that label is reused. If the label equals the parent's label, no
        /// extra level is made and items go straight into the parent.
        /// </summary>
        private static void ExtractCommandsFromItemCollection(
            RibbonItem ri,
            RibbonItemCollection items,
            Category parent,
            Dictionary<string, Tuple<string, string>> cmdsData)
        {
            var targetCategory = parent;
            if (!string.IsNullOrEmpty(ri.Text))
            {
                var Label = Regex.Replace(ri.Text, @"\s+", " ");
                Label = Label.Trim();

                var categoryPanel = parent.Children.Find(x => x.Label.String == Label) as Category;
                if (categoryPanel != null)
                {
                    targetCategory = categoryPanel;
                }
                else if (!Label.Equals(parent.Label.String))
                {
                    // The label doubles as the new category's id, which the Id comparison at the
                    // end relies on.
                    targetCategory = parent.Add(new Category(Label, Label)) as Category;
                }
            }
            foreach (var item in items)
            {
                switch (item)
                {
                    case RibbonRowBreak _:
                    case RibbonPanelBreak _:
                    case RibbonSeparator _:
                        continue;
                    // Nested containers recurse with targetCategory as parent, so each
                    // text-bearing level adds one more category depth.
                    case RibbonRowPanel rowPanel:
                        Trace.WriteLine("RibbonItem type=" + item.GetType().AssemblyQualifiedName + " GroupName=" + item.GroupName);
                        Trace.WriteLine("Text=" + rowPanel.Text);
                        ExtractCommandsFromItemCollection(rowPanel, rowPanel.Items, targetCategory, cmdsData);

                        continue;
                    case RibbonListButton listButton:
                        Trace.WriteLine("Text=" + listButton.Text);
                        ExtractCommandsFromItemCollection(listButton, listButton.Items, targetCategory, cmdsData);

                        continue;
                }
                var cmd = ExtractCommandFromItem(item, cmdsData);
                if (cmd != null)
                {
                    targetCategory.Add(cmd);
                }
            }
            // The Id check keeps the parent itself from being removed when items went straight
            // into it. Only a child category that ended up with no commands is pruned.
            if (!targetCategory.Id.Equals(parent.Id) && targetCategory.Children.Count == 0)
            {
                parent.Children.Remove(targetCategory);
            }
        }

        /// <summary>
        /// Returns null when no Id exists or no label can be found. Otherwise it builds a Command
        /// keyed by the item Id.
        /// </summary>
        private static Command ExtractCommandFromItem(RibbonItem item, Dictionary<string, Tuple<string, string>> cmdsData)
        {
            // The item Id becomes the command Id, so an item with an empty or unset Id gets no command.
            if (string.IsNullOrEmpty(item.Id))
            {
                return null;
            }

            // Label priority is Name when it is not blank, then Text, then Item1 from cmdsData.
            // For example, Name "  " and Text "Open\nFile" yield "Open File". With neither and no
            // cmdsData entry, no command is made.
            var cmdText = item.Text;
            if(!string.IsNullOrWhiteSpace(item.Name))
            {
                cmdText = item.Name;
            }
            if (string.IsNullOrWhiteSpace(cmdText))
            {
                if (cmdsData.ContainsKey(item.Id))
                {
                    cmdText = cmdsData[item.Id].Item1;
                }
                else
                {
                    return null;
                }
            }
            var label = Regex.Replace(cmdText, @"\s+", " ");
            label = label.Trim();

            var description = item.Description;
            // The fallback applies only to a null or empty description. A whitespace-only
            // description is kept and trims to empty.
            if (string.IsNullOrEmpty(description) && cmdsData.ContainsKey(item.Id))
            {
                description = cmdsData[item.Id].Item2;
            }
            description = Regex.Replace(description ?? string.Empty, @"\s+", " ");
            description = description.Trim();

            Image image = null;
            if (item.Image != null)
            {
                try
                {
                    BitmapFrame dataClosed = null;
                    // Only BitmapSource images are encoded. Other ImageSource kinds leave the
                    // command without an image.
                    if (item.Image is BitmapSource dataOpen)
                    {
                    	dataClosed = BitmapFrame.Create(dataOpen);
                    }

                    if (dataClosed != null)
                    {
			// The frame is encoded as PNG bytes for Image.FromData. Any exception during encoding
			// is swallowed, and the command is still created without an image.
			var encoder = new PngBitmapEncoder();
			var memoryStream = new MemoryStream();
			encoder.Frames.Add(dataClosed);
			encoder.Save(memoryStream);
                        image = Image.FromData(memoryStream.ToArray());
                    }
                }
                catch (Exception)
                {
                }
            }
            var command = new Command(item.Id, label, description, image);

            Trace.WriteLine(
                "\tRibbonItem.GroupName=" + item.GroupName + ", .Text=" + label + ", .Description=" + description + ", .Id=" +
                item.Id);

            return command;
        }
    }
}
