/*
 * Writes MenuCfg.xml files to temporary paths and reads them through MenuCfg and MenuCfgObserver.
 * The tests check the current menu's style, gesture flag, slices and device context. Assigning
 * Reader is what triggers the read, and MenuCfgChanged fires during that assignment, so results
 * are checked right after it. MenuFile writes two radial menus, Edit with eight slices and View
 * with two inputs, plus one sequence action and one menu action.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using BriteZa.RadialMenus;
using Xunit;

public class MenuCfgTests
{
	/// <summary>
	/// A minimal SVG, stored base64 in the file and compared with the decoded image stream.
	/// </summary>
	const string Icon = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"1\" height=\"1\"/>";

	/// <summary>
	/// A MenuCfg.xml whose menus and actions are written the way the settings program writes
	/// them into a profile (Menus/Menu[@Type='Radial'], ButtonActions/ButtonAction).
	/// </summary>
	static string MenuFile(string current, int context = 42)
	{
		string icon = Convert.ToBase64String(Encoding.UTF8.GetBytes(Icon));
		var xml = new StringBuilder($"<MenuCfg><DeviceContext>{context}</DeviceContext><CurrentMenu>{current}</CurrentMenu><Menus>");
		xml.Append($"<Menu Type=\"Radial\"><ID>Edit</ID><Name>Edit</Name><Image Type=\"Data\"><Data encoding=\"base64\">{icon}</Data></Image><GesturesEnabled>false</GesturesEnabled><Style>EightButton</Style>");
		for (int i = 0; i < 8; i++)
		{
			// Only slices 1 and 2 get an action; the other six have an empty ActionID.
			xml.Append($"<Button><Input><ActionID>MenuButton_{i + 1}</ActionID></Input><Output><ActionID>{(i == 0 ? "Seq_Copy" : i == 1 ? "Driver_Fit" : "")}</ActionID></Output></Button>");
		}
		xml.Append("</Menu><Menu Type=\"Radial\"><ID>View</ID><Name>View</Name>");
		xml.Append("<Button><Input><ActionID>MenuButton_1</ActionID></Input><Output><ActionID>Seq_Copy</ActionID></Output></Button>");
		// V3DK_MENU is not a menu-button input, so the reader has to skip it.
		xml.Append("<Button><Input><ActionID>V3DK_MENU</ActionID></Input><Output><ActionID>Driver_Fit</ActionID></Output></Button></Menu></Menus><ButtonActions>");
		// The name is escaped as &amp; in XML and reads back as "Copy & paste".
		xml.Append($"<ButtonAction Type=\"Sequence\"><ID>Seq_Copy</ID><Name>Copy &amp; paste</Name><Image Type=\"Data\"><Data encoding=\"base64\">{icon}</Data></Image><Sequence Pause=\"0\"><Text>x</Text></Sequence></ButtonAction>");
		xml.Append("<ButtonAction Type=\"Menu\"><ID>RadialMenu_Edit</ID><Name>Edit</Name><MenuID>Edit</MenuID></ButtonAction></ButtonActions></MenuCfg>");
		string path = Path.GetTempFileName();
		File.WriteAllText(path, xml.ToString());
		return path;
	}

	[Fact]
	public void ReleaseReadsTheCurrentMenuWithItsSlicesAndContext()
	{
		var cfg = new MenuCfg();
		MenuCfgChangedEventArgs changed = null;
		cfg.MenuCfgChanged += (s, e) => changed = e;
		cfg.Reader = new XmlMenuCfgReader(MenuFile("Edit"));

		// changed is already set here, because the Reader setter raises the event before
		// returning.
		Assert.Same(cfg, changed.MenuCfg);
		Assert.Equal(42, cfg.DeviceContext);
		MenuData menu = cfg.ActiveMenu;
		Assert.Equal(MenuStyle.EightButton, menu.Layout.Style);
		Assert.False(menu.Gestures);
		Assert.Equal(8, menu.Buttons.Count);
		Assert.Equal("Seq_Copy", menu.Buttons[VButton.MenuButton_1].ActionID);
		Assert.Equal("Copy & paste", menu.Buttons[VButton.MenuButton_1].Text);
		// Decoding the image stream must give back the original SVG text.
		Assert.Equal(Icon, new StreamReader(menu.Buttons[VButton.MenuButton_1].ImageStream).ReadToEnd());
		// An action the file does not describe is labelled by its ID; an empty slice stays empty.
		Assert.Equal("Driver_Fit", menu.Buttons[VButton.MenuButton_2].Text);
		Assert.Null(menu.Buttons[VButton.MenuButton_2].ImageStream);
		// The empty ActionID on slice 8 gives an empty Text.
		Assert.Equal("", menu.Buttons[VButton.MenuButton_8].Text);
	}

	[Fact]
	public void MenuWithoutStyleOrGesturesIsAFourButtonGestureMenuAndForeignInputsAreSkipped()
	{
		var cfg = new MenuCfg { Reader = new XmlMenuCfgReader(MenuFile("View")) };

		// View has neither Style nor GesturesEnabled, and the reader then gives FourButton with
		// gestures on.
		Assert.Equal(MenuStyle.FourButton, cfg.ActiveMenu.Layout.Style);
		Assert.True(cfg.ActiveMenu.Gestures);
		// Of View's two inputs only MenuButton_1 is kept.
		Assert.Equal(VButton.MenuButton_1, Assert.Single(cfg.ActiveMenu.Buttons.Keys));
	}

	[Fact]
	public void UnknownCurrentMenuShowsNothingAndAMissingFileKeepsTheLastData()
	{
		var cfg = new MenuCfg { Reader = new XmlMenuCfgReader(MenuFile("Gone")) };
		// CurrentMenu names no menu, so ActiveMenu is null while both menus are still read into
		// Data.
		Assert.Null(cfg.ActiveMenu);
		Assert.Equal(2, cfg.Data.Count);

		MenuCfgData last = cfg.Data;
		// Setting a Reader on a missing file neither throws nor replaces Data; only an explicit
		// Read throws.
		cfg.Reader = new XmlMenuCfgReader(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));
		Assert.Same(last, cfg.Data);
		Assert.Throws<FileNotFoundException>(() => cfg.Read());
	}

	[Fact]
	public void WrittenMenuFileUpdatesTheObservedConfiguration()
	{
		// The Cfg folder lies under a temporary local application data folder for this process.
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "RadialMenusTests" + Guid.NewGuid().ToString("N"), "data"));
		Directory.CreateDirectory(Environment.GetEnvironmentVariable("XDG_DATA_HOME"));
		var observer = new MenuCfgObserver();
		string dir = null;
		// GetDir returns the Cfg folder through its ref argument, and the test needs true back.
		Assert.True(MenuCfg.GetDir(ref dir, false));
		string file = Path.Combine(dir, "MenuCfg.xml");
		File.Copy(MenuFile("Edit"), file);
		observer.Reader = new XmlMenuCfgReader(file);
		Assert.Equal(MenuStyle.EightButton, observer.ActiveMenu.Layout.Style);

		var changed = new ManualResetEventSlim();
		// Only the event carrying context 7 counts, so an event from the first file cannot satisfy
		// the wait.
		observer.MenuCfgChanged += (s, e) => { if (e.MenuCfg.DeviceContext == 7) changed.Set(); };
		// The file is overwritten in place; the observer must notice the change without any Read
		// call.
		File.Copy(MenuFile("View", 7), file, true);

		Assert.True(changed.Wait(10000));
		Assert.Equal(MenuStyle.FourButton, observer.ActiveMenu.Layout.Style);
	}
}
