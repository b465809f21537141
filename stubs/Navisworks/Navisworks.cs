// Plain stand-in of the Navisworks host API that the 009 add-in calls. The host program itself is
// not here: whoever plays the host raises Idle and GuiDestroying and fills the ribbon; the host's
// commands are the ids of the ribbon and application menu items.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Windows;

namespace Autodesk.Navisworks.Api
{
    public class HostVersion
    {
        public int RuntimeMajor { get; set; } = 23;
    }

    public static class Application
    {
        public static HostVersion Version { get; } = new HostVersion();

        public static event EventHandler<EventArgs> Idle;
        public static event EventHandler<EventArgs> GuiDestroying;

        public static void OnIdle() => Idle?.Invoke(null, EventArgs.Empty);

        public static void OnGuiDestroying() => GuiDestroying?.Invoke(null, EventArgs.Empty);
    }
}

namespace Autodesk.Navisworks.Api.Plugins
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAttribute : Attribute
    {
        public PluginAttribute(string name, string developerId)
        {
            Name = name;
            DeveloperId = developerId;
        }

        public string Name { get; }
        public string DeveloperId { get; }
        public string ToolTip { get; set; }
        public string DisplayName { get; set; }
    }

    public abstract class EventWatcherPlugin
    {
        public abstract void OnLoaded();
        public abstract void OnUnloading();
    }
}

namespace Autodesk.Navisworks.Api.Interop
{
    public enum LcUCIPExecutionContext { None }

    public static class LcRmFrameworkInterface
    {
        /// <summary>The commands executed so far, in order.</summary>
        public static readonly List<string> Executed = new List<string>();

        /// <summary>Runs a ribbon or application menu command; an unknown id throws.</summary>
        public static void ExecuteCommand(string commandId, LcUCIPExecutionContext context)
        {
            var menu = ComponentManager.ApplicationMenu;
            var items = ComponentManager.Ribbon.Tabs.SelectMany(t => t.Panels).Where(p => p.Source != null).SelectMany(p => p.Source.Items)
                .Concat(menu.MenuContent.Items).Concat(new[] { menu.ExitButton, menu.OpenDocumentsButton, menu.OptionsButton });
            if (!Find(items, commandId))
            {
                throw new ArgumentException("No such command: " + commandId);
            }
            Executed.Add(commandId);
            Console.WriteLine("Navisworks executes " + commandId);
        }

        private static bool Find(IEnumerable<RibbonItem> items, string id)
        {
            return items.Any(i => i != null && (i.Id == id
                || (i is RibbonRowPanel row && Find(row.Items, id)) || (i is RibbonListButton list && Find(list.Items, id))));
        }
    }
}
