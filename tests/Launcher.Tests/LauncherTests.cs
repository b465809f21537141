/*
 * Drives the launcher's WinForms main window and its settings under Mono. Applets are read from a
 * seeded registry and XML files under Home. The constructor gives each test its own per-user
 * config folder and call log, puts the stubs/bin commands first on PATH, and creates the
 * backslash-named links that the code's literal paths resolve to; all of this must be in place
 * before a form is built. Helpers find the button panel and raise protected Control events by
 * reflection. Per-user choices land in the user folder while the file under Home keeps its
 * contents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using _obviRoHome;
using Microsoft.Win32;
using Xunit;

// The launcher's jobs through its main window, started as the README starts it: seeded registry,
// MONO_IOMAP=all, a culture, stubs/bin on PATH; each test has its own per-user folder.
public class LauncherTests
{
    /// <summary>
    /// Home is read once from this key and used as a plain prefix, e.g. Home + "obviRoHome".
    /// </summary>
    const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare";
    static readonly string Home = Registry.GetValue(Key, "Home Directory", "").ToString();
    /// <summary>
    /// xUnit builds the class anew for each test, so every test gets a fresh folder and per-user
    /// files do not carry over.
    /// </summary>
    readonly string userDir = Path.Combine(Path.GetTempPath(), "obviRoHome-" + Guid.NewGuid().ToString("N"));
    readonly string stubLog;

    public LauncherTests()
    {
        Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        Directory.CreateDirectory(userDir);
        stubLog = Path.Combine(userDir, "stub-calls.log");
        // Per-user settings go under userDir, where the ShowAtStartup test finds
        // dravaNo/obviRoWare/obviRoHome/obviRoHome.xml.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", userDir);
        Environment.SetEnvironmentVariable("STUB_LOG", stubLog);
        // Commands in stubs/bin shadow the real ones and write their arguments and working
        // directory to STUB_LOG.
        Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Home + "../stubs/bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
        // As in the README's start command: Mono's GDI+ and chdir take the "\" the code builds literally.
        // The commands go through a script file: Mono's path mapping turns a trailing "\" of an argument into "/".
        string script = Path.Combine(userDir, "links.sh");
        // Makes links whose names end in a backslash, matching the paths the launcher builds; -n
        // replaces an existing link instead of descending into it, so running this twice does no
        // harm.
        File.WriteAllText(script, "cd '" + Home + "' && ln -sfn obviRoHome 'obviRoHome\\' && ln -sfn obviRoHome/Images 'obviRoHome\\Images'\n");
        // Waits so the links exist before any form loads its images.
        Process.Start("sh", script).WaitForExit();
    }

    /// <summary>
    /// Applet buttons live in the single FlowLayoutPanel; Single throws if that layout changes.
    /// </summary>
    static List<_obviRoHomeButton> Buttons(Form form) =>
        form.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<_obviRoHomeButton>().ToList();

    static string[] Labels(Form form) => Buttons(form).Select(b => b.Applet.Label).ToArray();

    /// <summary>
    /// OnMouseEnter and the other handlers are protected, so they are invoked by reflection to act
    /// out the pointer.
    /// </summary>
    static void Raise(Control control, string method, EventArgs e) =>
        typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });

    /// <summary>
    /// The top-left pixel tells which of the normal, hover and pressed images is showing.
    /// </summary>
    static int Pixel(PictureBox box) => ((Bitmap)box.Image).GetPixel(0, 0).ToArgb();

    static readonly MouseEventArgs LeftClick = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);

    [Fact]
    public void ShowsEnabledAppletsWithHoverAndPressedImages()
    {
        using (var form = new _obviRoHomeForm())
        {
            // Only enabled applets get buttons, so Guide is absent until it is added.
            Assert.Equal(new[] { "Trainer", "Support" }, Labels(form));
            _obviRoHomeButton button = Buttons(form)[0];
            // Normal, then hover, then pressed, then hover again after release.
            Assert.Equal(Color.FromArgb(0xc0, 0xc0, 0xc0).ToArgb(), Pixel(button));
            Raise(button, "OnMouseEnter", EventArgs.Empty);
            Assert.Equal(Color.FromArgb(0xa0, 0xc0, 0xff).ToArgb(), Pixel(button));
            Raise(button, "OnMouseDown", LeftClick);
            Assert.Equal(Color.FromArgb(0x40, 0x60, 0xa0).ToArgb(), Pixel(button));
            Raise(button, "OnMouseUp", LeftClick);
            Assert.Equal(Color.FromArgb(0xa0, 0xc0, 0xff).ToArgb(), Pixel(button));
        }
    }

    [Fact]
    public void ClickStartsAppletCommandInHomeFolder()
    {
        using (var form = new _obviRoHomeForm())
        {
            // the right button only opens the context menu
            Raise(Buttons(form)[0], "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 0));
            // A left click starts the applet's command with Home + "obviRoHome" as its working
            // directory.
            Raise(Buttons(form)[0], "OnMouseClick", LeftClick);
        }
        // The command runs in its own process: wait up to ten seconds for the log to appear, then
        // one second more for its write to finish.
        for (int i = 0; i < 100 && !File.Exists(stubLog); i++) Thread.Sleep(100);
        Thread.Sleep(1000);
        Assert.Equal("obviRoHomeTrainer -start cwd=" + Home + "obviRoHome", File.ReadAllText(stubLog).Trim());
    }

    [Fact]
    public void UrlAndLocaleCommandsAreBuiltFromRegistry()
    {
        // Mono does not hand a URL or a document to a shell opener, so these commands are checked
        // as the button would start them.
        List<Applet> applets = new ControlXml().AppletList;
        // The Support URL carries the registry Version, while Guide's path and folder are Home
        // plus the UI culture set in the constructor.
        Assert.Equal("https://www.example.com/support?version=" + Registry.GetValue(Key, "Version", ""),
                     applets.Find(a => a.Label == "Support").Command);
        Applet guide = applets.Find(a => a.Label == "Guide");
        Assert.Equal(Home + "en-US\\obviRoHomeGuide.html", guide.Command);
        Assert.Equal(Home + "en-US\\", guide.WorkingDirectory);
    }

    [Fact]
    public void ContextMenuHidesAppletForThisUser()
    {
        using (var form = new _obviRoHomeForm())
        {
            ContextMenuStrip menu = Buttons(form)[1].ContextMenuStrip;
            // ToolStrip.OnItemClicked is protected; invoking it with the first item hides that
            // applet as a user's click would.
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items[0]) });
            Assert.Equal(new[] { "Trainer" }, Labels(form));
        }
        // A new ControlXml rereads the saved state, which shows the hide was written to the user's
        // file, while the file under Home still lists Support.xml.
        Assert.False(new ControlXml().AppletList.Find(a => a.Label == "Support").Enabled);
        Assert.Contains("<Name>Support.xml</Name>", File.ReadAllText(Home + "obviRoHome/obviRoHome.xml"));
    }

    [Fact]
    public void AddAppletBringsHiddenAppletBack()
    {
        var offered = new List<string>();
        using (var form = new _obviRoHomeForm())
        using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
        {
            form.Show();
            // The add dialog is modal, so PerformClick below blocks. Timer ticks still run in that
            // dialog's message loop: they find the dialog, pick Guide and press OK.
            timer.Tick += delegate
            {
                AddAppletForm dialog = Application.OpenForms.OfType<AddAppletForm>().FirstOrDefault();
                if (dialog == null) return;
                // Stopped before acting so a later tick cannot handle the dialog a second time.
                timer.Stop();
                var list = (ListBox)dialog.Controls["AppletListBox"];
                offered.AddRange(list.Items.Cast<string>());
                list.SelectedItem = "Guide";
                ((Button)dialog.Controls["OKButton"]).PerformClick();
            };
            timer.Start();
            form.Controls.OfType<Button>().Single().PerformClick();
            // Only hidden applets are offered, here just Guide.
            Assert.Equal(new[] { "Guide" }, offered);
            Assert.Equal(new[] { "Trainer", "Support", "Guide" }, Labels(form));
        }
        Assert.True(new ControlXml().AppletList.Find(a => a.Label == "Guide").Enabled);
    }

    [Fact]
    public void ShowAtStartupIsSavedPerUser()
    {
        using (var form = new _obviRoHomeForm())
        {
            CheckBox box = form.Controls.OfType<CheckBox>().Single();
            Assert.Equal("Show at startup", box.Text);
            Assert.True(box.Checked);
            // Unchecking saves to the per-user file, which now reads false, while the file under
            // Home keeps true.
            box.Checked = false;
        }
        Assert.False(new ControlXml().ShowAtStartup);
        Assert.True(File.Exists(Path.Combine(userDir, "dravaNo/obviRoWare/obviRoHome/obviRoHome.xml")));
        Assert.Contains("<ShowAtStartup>true</ShowAtStartup>", File.ReadAllText(Home + "obviRoHome/obviRoHome.xml"));
    }
}
