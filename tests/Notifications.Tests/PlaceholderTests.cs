/*
 * Placeholders.Translate must replace each added token with its value and leave a token nobody
 * added, here {Unknown}, as written.
 */
using NotificationServer_Local;
using Xunit;

public class PlaceholderTests
{
    [Fact]
    public void RequestValuesReplaceTheirTokensAndOverrideSeededOnes()
    {
        var ph = new Placeholders();
        ph.Add("{InstalledVersion}", "10.8.0");
        ph.Add("{OSVersion}", "11");

        Assert.Equal("Installed 10.8.0 on 11, {Unknown}", ph.Translate("Installed {InstalledVersion} on {OSVersion}, {Unknown}"));
    }
}
