// README example: plays the Navisworks host for the add-in. It loads the add-in, raises one Idle,
// lets the driver stand-in request two commands and tears the GUI down, printing what the add-in
// sent to the driver and what the host executed. The add-in needs WPF's PresentationCore (.NET
// Framework on Windows).
using System;
using System.Globalization;
using System.IO;
using Autodesk.Windows;
using BriteZa.SpaceMouse.Navigation3D;
using NW = Autodesk.Navisworks.Api;

static class Program
{
    const string X = "xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"";

    static void Main()
    {
        // The host's resource files, beside the host program in the UI culture's folder.
        string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CultureInfo.CurrentUICulture.Name);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "navisworks_tooltips.xaml"),
            "<R " + X + "><RibbonToolTip x:Key=\"cmd_Zoom\"><Title>Zoom</Title><Content>Zooms the view.</Content></RibbonToolTip></R>");
        File.WriteAllText(Path.Combine(dir, "MenuBrowser.xaml"),
            "<M " + X + "><NWApplicationMenuItem x:Uid=\"cmd_Save\" Text=\"Save\" Description=\"Saves the model.\" /></M>");
        File.WriteAllText(Path.Combine(dir, "gui.roamer.name"), "RoamerGUI.AIRLook.AppMenu.AppButtonTooltip=\nApplication Menu\n");

        var source = new RibbonPanelSource { Id = "Navigate", Title = "Navigate" };
        source.Items.Add(new RibbonItem { Id = "Zoom" });
        var tab = new RibbonTab { Id = "View", Title = "Viewpoint" };
        tab.Panels.Add(new RibbonPanel { Source = source });
        ComponentManager.Ribbon.Tabs.Add(tab);
        var menu = ComponentManager.ApplicationMenu;
        menu.MenuContent.Items.Add(new RibbonItem { Id = "Save" });
        menu.ExitButton = new RibbonItem { Id = "Exit", Text = "Exit" };
        menu.OpenDocumentsButton = new RibbonItem { Id = "OpenDocuments", Text = "Open Documents" };
        menu.OptionsButton = new RibbonItem { Id = "Options", Text = "Options" };

        var addin = new BriteZa.Navisworks.NavisworksAddin();
        addin.OnLoaded();
        NW.Application.OnIdle();
        var driver = Navigation3D.Connections[0];
        Console.WriteLine("connected, profile " + driver.Profile);
        driver.Commands.ForEach(set => Print(set, ""));
        Console.WriteLine("driver asks Zoom: handled " + driver.RequestCommand("Zoom"));
        Console.WriteLine("driver asks Walk: handled " + driver.RequestCommand("Walk"));
        NW.Application.OnGuiDestroying();
        Console.WriteLine("connections open: " + Navigation3D.Connections.Count);
        addin.OnUnloading();
    }

    static void Print(CommandTreeNode node, string indent)
    {
        Console.WriteLine(indent + node.Id + " \"" + node.Label.String + "\"" + ((node as Command)?.Description is string d ? " - " + d : ""));
        node.Children.ForEach(child => Print(child, indent + "  "));
    }
}
