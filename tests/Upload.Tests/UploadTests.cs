/*
 * Runs the upload program under mono against a local blob store and checks what it uploads, logs
 * and writes back. BlobStore is shared by the class; it reads the storage connection from the
 * program's config and starts azurite-blob only when nothing answers on that host and port. Each
 * UploadTests instance gets its own config folder holding a Global.xml and an AppUsageStats.xml.
 * UserInfo writes an edited copy of the installed UserInfo.xml there, and Run starts the program
 * pointed at that folder with stubs/bin first on PATH.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Azure.Storage.Blobs;
using Microsoft.Win32;
using Xunit;

// Starts the blob store named in BritezaUpload.exe.config (azurite-blob from PATH, or $AZURITE_BLOB)
// unless something already listens there.
public class BlobStore : IDisposable
{
    public readonly BlobContainerClient Container;
    readonly Process azurite;

    public BlobStore()
    {
        var config = ConfigurationManager.OpenExeConfiguration(UploadTests.Home + "BritezaUpload.exe");
        var service = new BlobServiceClient(config.AppSettings.Settings["Azure"].Value);
        Container = service.GetBlobContainerClient("solnelio");
        Uri uri = service.Uri;
        // A successful connection means a server already listens, so none is started and azurite
        // stays null.
        try { new TcpClient(uri.Host, uri.Port).Close(); return; } catch (SocketException) { }
        // Each start gets a new, empty storage folder.
        string dir = Path.Combine(Path.GetTempPath(), "azurite-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        azurite = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("AZURITE_BLOB") ?? "azurite-blob",
            $"--blobHost {uri.Host} --blobPort {uri.Port} --location {dir} --skipApiVersionCheck") { UseShellExecute = false, RedirectStandardOutput = true });
        // Tries up to 100 times, 200 ms apart, for about 20 seconds; the constructor returns
        // whether or not the store came up.
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient(uri.Host, uri.Port).Close(); return; } catch (SocketException) { System.Threading.Thread.Sleep(200); }
        }
    }

    public void Dispose()
    {
        // Only a process that this fixture started is killed.
        if (azurite != null && !azurite.HasExited) azurite.Kill();
    }
}

// Runs BritezaUpload.exe as the README starts it, each test with its own user folder.
public class UploadTests : IClassFixture<BlobStore>
{
    /// <summary>
    /// File names are appended directly to this value, so it has to end with a path separator.
    /// </summary>
    public static readonly string Home = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Home Directory", "").ToString();
    readonly BlobStore store;
    /// <summary>
    /// A fresh GUID per instance, and xUnit builds a new instance for each test, so tests don't
    /// share user files.
    /// </summary>
    readonly string configHome = Path.Combine(Path.GetTempPath(), "solneLio-" + Guid.NewGuid().ToString("N"));
    readonly string userDir;

    public UploadTests(BlobStore store)
    {
        this.store = store;
        userDir = Path.Combine(configHome, "dravaNo", "obviRoWare");
        Directory.CreateDirectory(Path.Combine(userDir, "Cfg"));
        File.WriteAllText(Path.Combine(userDir, "Cfg", "Global.xml"), "<Global/>");
        File.WriteAllText(Path.Combine(userDir, "AppUsageStats.xml"),
            "<AppUsageStats><AppUsageStat><ExeName>cad.exe</ExeName><TimeInUse>12</TimeInUse></AppUsageStat></AppUsageStats>");
    }

    // The user's info: the installed default with the given LogAppUsage lines put before <SendTo3Dx>.
    void UserInfo(string logAppUsage, string period = "30")
    {
        // If the installed file lacks either marker text, Replace leaves it unchanged and that
        // edit is not applied.
        string xml = File.ReadAllText(Home + "solneLio/UserInfo.xml").Replace("<SendTo3Dx>", logAppUsage + "<SendTo3Dx>")
            .Replace("<CollectionPeriod>30<", "<CollectionPeriod>" + period + "<");
        File.WriteAllText(Path.Combine(userDir, "UserInfo.xml"), xml);
    }

    string Run(string trigger = "")
    {
        var si = new ProcessStartInfo("mono", "\"" + Home + "BritezaUpload.exe\" " + trigger) { UseShellExecute = false, RedirectStandardOutput = true };
        // The program looks under this variable for dravaNo/obviRoWare, the userDir the tests fill
        // and read.
        si.EnvironmentVariables["XDG_CONFIG_HOME"] = configHome;
        // Commands in stubs/bin are found before any commands of the same name elsewhere on PATH.
        si.EnvironmentVariables["PATH"] = Path.GetFullPath(Home + "../stubs/bin") + ":" + si.EnvironmentVariables["PATH"];
        using (Process p = Process.Start(si))
        {
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // 137 is 128 plus signal 9, the exit status of a process ended by SIGKILL.
            Assert.Equal(137, p.ExitCode); // the program ends by killing itself
            return output;
        }
    }

    /// <summary>
    /// An empty string when the output reports no upload.
    /// </summary>
    string UploadedBlob(string output) => Regex.Match(output, @"Uploaded (\S+)").Groups[1].Value;

    int BlobCount()
    {
        // The container is created first so that a store with no container yet counts zero blobs
        // instead of failing.
        store.Container.CreateIfNotExists();
        return store.Container.GetBlobs().Count();
    }

    [Fact]
    public void WithConsentThePackageLandsInTheBlobStore()
    {
        UserInfo("<UserEnabled>true</UserEnabled>");
        string blob = UploadedBlob(Run());
        Assert.NotEqual("", blob);

        // The blob is a zip holding Analytics.json, the user's Cfg/Global.xml, AppUsageStats.xml
        // with the run's date added, and a diagnostic text file.
        using (var zip = new ZipArchive(new MemoryStream(store.Container.GetBlobClient(blob).DownloadContent().Value.Content.ToArray())))
        {
            string json = new StreamReader(zip.GetEntry("Analytics.json").Open()).ReadToEnd();
            Assert.Contains("\"obviRoWareVersion\":\"" + Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Version", "") + "\"", json);
            Assert.Contains("\"Date\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\"", json);
            Assert.Equal("<Global/>", new StreamReader(zip.GetEntry("Cfg/Global.xml").Open()).ReadToEnd());
            string stats = new StreamReader(zip.GetEntry("AppUsageStats.xml").Open()).ReadToEnd();
            Assert.Contains("<ExeName>cad.exe</ExeName>", stats);
            Assert.Contains("<Date>" + DateTime.Today.ToString("yyyy-MM-dd") + "</Date>", stats);
            Assert.NotNull(zip.GetEntry("Diag/obviRoDiag.txt"));
        }
    }

    [Fact]
    public void WithoutConsentNothingIsUploaded()
    {
        int before = BlobCount();
        Assert.Contains("solneLio: Not enabled by the user", Run()); // installed default: no consent
        UserInfo("<UserEnabled>false</UserEnabled>");
        Assert.Contains("solneLio: Not enabled by the user", Run());
        Assert.Equal(before, BlobCount());
    }

    [Fact]
    public void WithinTheCollectionPeriodOnlyAnEnabledTriggerUploads()
    {
        // 29 days ago is inside the 30-day period, so a plain run and an OnCrash run upload
        // nothing, while OnInstall uploads anyway.
        UserInfo("<LastUploadDate>" + DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd") + "</LastUploadDate><UserEnabled>true</UserEnabled>");
        int before = BlobCount();
        Assert.Contains("solneLio: No upload due", Run());
        Assert.Contains("solneLio: No upload due", Run("OnCrash"));
        Assert.Equal(before, BlobCount());
        Assert.NotEqual("", UploadedBlob(Run("OnInstall")));
    }

    [Fact]
    public void LastUploadDateIsRecordedAfterAnUpload()
    {
        // Exactly 30 days ago counts as due. The upload then writes today's date, so the next
        // plain run is not due.
        UserInfo("<LastUploadDate>" + DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd") + "</LastUploadDate><UserEnabled>true</UserEnabled>");
        Assert.NotEqual("", UploadedBlob(Run()));
        Assert.Contains("<LastUploadDate>" + DateTime.Today.ToString("yyyy-MM-dd") + "</LastUploadDate>", File.ReadAllText(Path.Combine(userDir, "UserInfo.xml")));
        Assert.Contains("solneLio: No upload due", Run());
    }

    [Fact]
    public void EachRunIsLoggedUpToTheExitAndErrorsAreLogged()
    {
        File.WriteAllText(Path.Combine(userDir, "UserInfo.xml"), "<UserInfo><LogAppUsage><UserEnabled>true</UserEnabled></LogAppUsage></UserInfo>");
        Run();
        string log = File.ReadAllText(Path.Combine(userDir, "solneLio.log"));
        Assert.StartsWith("solneLio: Starting\nsolneLio: ", log);
        Assert.EndsWith("\nsolneLio: Exiting\n", log);
        Assert.DoesNotContain("should never be written", log);
        // Splitting a log that ends in a newline gives one more part than it has lines, so the
        // count of 3 means exactly three lines, starting and exiting included.
        Assert.Equal(3, log.Split('\n').Length - 1); // the missing SendTo3Dx is logged as the one error line
    }
}
