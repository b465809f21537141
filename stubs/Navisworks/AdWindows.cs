// Plain stand-in of the ribbon library (Autodesk.Windows) that the 009 add-in reads: the ribbon's
// tabs, panels and items and the application menu, with only the members the add-in uses.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonItem
    {
        public string Id { get; set; } = "";
        public string Name { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public string GroupName { get; set; }
        public object Image { get; set; }
    }

    public class RibbonItemCollection : Collection<RibbonItem>
    {
        public object Clone()
        {
            var copy = new RibbonItemCollection();
            foreach (var item in this)
            {
                copy.Add(item);
            }
            return copy;
        }
    }

    public class RibbonRowBreak : RibbonItem { }

    public class RibbonPanelBreak : RibbonItem { }

    public class RibbonSeparator : RibbonItem { }

    public class RibbonRowPanel : RibbonItem
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonListButton : RibbonItem
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonTab
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
    }

    public class RibbonControl
    {
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
    }

    public class ApplicationMenuContent
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class ApplicationMenu
    {
        public ApplicationMenuContent MenuContent { get; } = new ApplicationMenuContent();
        public RibbonItem ExitButton { get; set; }
        public RibbonItem OpenDocumentsButton { get; set; }
        public RibbonItem OptionsButton { get; set; }
    }

    public static class ComponentManager
    {
        /// <summary>
        /// Here the ribbon and the application menu exist from the start and begin empty; in the
        /// Autodesk library, Ribbon is null until the host has created its ribbon.
        /// </summary>
        public static RibbonControl Ribbon { get; } = new RibbonControl();
        public static ApplicationMenu ApplicationMenu { get; } = new ApplicationMenu();
    }
}
