using BriteZa.Installer;
using Xunit;

// Only the component choice runs under Mono: every other class of the installer reaches IxveDex,
// whose MainWindow field is a WPF Window (PresentationFramework is not in Mono).
public class InstallerTests
{
    [Fact]
    public void ComponentChoiceFollowsPackageAndFeature()
    {
        var package = new MsiPackage("_obviRoAnalytics", "Msi", "Analytics", null, null, "1.0", show: true, selected: true);
        var shown = new MsiFeature("Reports", "Reports", show: true, selected: true);
        var hidden = new MsiFeature("Hidden", "Hidden", show: false, selected: true);
        package.Features.Add(shown);
        package.Features.Add(hidden);

        // Unselecting the package unselects the features the user sees, not the hidden ones.
        package.IsSelected = false;
        Assert.False(shown.IsSelected);
        Assert.True(hidden.IsSelected);

        // Selecting a feature selects its package again.
        shown.IsSelected = true;
        Assert.True(package.IsSelected);
    }
}
