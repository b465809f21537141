/*
 * Checks the add-in's XAML readers, which fill a dictionary mapping each key to a title and text
 * pair. Read writes the markup to a temporary file and passes the path, since both readers take a
 * file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BriteZa.Navisworks;
using Xunit;

public class XamlReaderTests
{
    /// <summary>
    /// The XAML namespace that the x:Key and x:Uid attributes below belong to.
    /// </summary>
    const string X = "xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"";

    static Dictionary<string, Tuple<string, string>> Read(Action<string, Dictionary<string, Tuple<string, string>>> reader, string xaml)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, xaml);
        var dic = new Dictionary<string, Tuple<string, string>>();
        reader(file, dic);
        return dic;
    }

    [Fact]
    public void ToolTipsGiveTitleAndTextInTheLayoutOfTheHostVersion()
    {
        // The host's major version picks the tooltip layout: 22 reads Bold and TextBlock, 23 reads
        // Title and Content. A tooltip holding only text uses that text as both title and text.
        Autodesk.Navisworks.Api.Application.Version.RuntimeMajor = 22;
        var old = Read(NavisworksAddin.ExtractXamlToolTips, "<R " + X + "><RibbonToolTip x:Key=\"cmd_Pan\"><Bold>Pan</Bold><TextBlock>Moves the view.</TextBlock></RibbonToolTip>"
            + "<RibbonToolTip x:Key=\"cmd_Orbit\"><TextBlock>Orbits.</TextBlock></RibbonToolTip></R>");
        Autodesk.Navisworks.Api.Application.Version.RuntimeMajor = 23;
        var now = Read(NavisworksAddin.ExtractXamlToolTips, "<R " + X + "><RibbonToolTip x:Key=\"cmd_Pan\"><Title>Pan</Title><Content>Moves the view.</Content></RibbonToolTip>"
            + "<RibbonToolTip x:Key=\"cmd_Orbit\">Orbits.</RibbonToolTip></R>");

        foreach (var dic in new[] { old, now })
        {
            Assert.Equal(Tuple.Create("Pan", "Moves the view."), dic["cmd_Pan"]);
            Assert.Equal(Tuple.Create("Orbits.", "Orbits."), dic["cmd_Orbit"]);
        }
    }

    [Fact]
    public void MenuItemsWithoutTextTakeTheirToolTipOrDescription()
    {
        // A blank Text falls back to ToolTip, leaving the description empty, or else to
        // Description, which then serves as both.
        var dic = Read(NavisworksAddin.ExtractXamlMenuBrowser, "<M " + X + ">"
            + "<NWApplicationMenuItem x:Uid=\"cmd_Save\" Text=\"Save\" Description=\"Saves the model.\" />"
            + "<NWApplicationMenuItem x:Uid=\"cmd_Print\" Text=\" \" ToolTip=\"Print\" />"
            + "<NWApplicationMenuItem x:Uid=\"cmd_Export\" Text=\" \" Description=\"Exports.\" /></M>");

        Assert.Equal(Tuple.Create("Save", "Saves the model."), dic["cmd_Save"]);
        Assert.Equal(Tuple.Create("Print", ""), dic["cmd_Print"]);
        Assert.Equal(Tuple.Create("Exports.", "Exports."), dic["cmd_Export"]);
    }
}
