/*
 * Tests the XmlUserProfile editing calls directly on XML documents held in memory, built from
 * short fragments, with no dialog involved. Each fact builds its own profile through Profile, so
 * no test sees another's edits. Only the last fact touches the disk, under Env.Root. The
 * assertions read the document back by XPath through Texts, so they check the XML the editors
 * write: element order, attributes, and how references in device banks and radial menus follow an
 * action that is renamed or removed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using BriteZa.SmartUi;
using Xunit;

// The rules of the user's Cfg XML that the editors rest on (012 XmlUserProfile and
// ExtensionMethods.UserProfile): actions, macros and radial menus added, renamed and removed.
[Collection("telraNo")]
public class RuleTests
{
	/// <summary>
	/// Wraps body in an AppCfg root with a fixed CfgProperties ID. The body must be well-formed
	/// fragments, or LoadXml throws. An empty body gives a profile with no ButtonActions, Devices
	/// or Menus.
	/// </summary>
	static XmlUserProfile Profile(string body)
	{
		var profile = new XmlUserProfile();
		profile.LoadXml("<AppCfg><CfgProperties><ID>App_Test</ID></CfgProperties>" + body + "</AppCfg>");
		return profile;
	}

	/// <summary>
	/// Returns the inner text of every matching node in document order, so the array comparisons
	/// below depend on that order. An xpath with no match gives an empty array.
	/// </summary>
	static string[] Texts(XmlNode doc, string xpath) => doc.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.InnerText).ToArray();

	/// <summary>
	/// One device bank whose only button outputs the action Old. Together with Menu this gives
	/// exactly two Output/ActionID nodes, which is why the rename below expects two entries.
	/// </summary>
	const string Bank = "<Devices><Device><ID>D</ID><ButtonBank><ID>Default</ID>" +
		"<Button><Input><ActionID>V3DK_1</ActionID></Input><Output><ActionID>Old</ActionID></Output></Button></ButtonBank></Device></Devices>";
	/// <summary>
	/// A radial menu with one slot that also outputs Old, so renames and removals are checked in
	/// menus as well as in banks.
	/// </summary>
	const string Menu = "<Menus><Menu Type='Radial'><ID>M</ID><Name>Menu</Name>" +
		"<Button><Input><ActionID>MenuButton_1</ActionID></Input><Output><ActionID>Old</ActionID></Output></Button></Menu></Menus>";

	[Fact]
	public void ActionsAreAddedOnceRenamedAndRemovedWithTheirReferences()
	{
		XmlUserProfile profile = Profile(Bank + Menu);

		profile.AddAppCommandButtonAction("Cmd", "app:copy", "Copy", null);
		// The same ID is added twice. The test expects a single ButtonAction carrying the second
		// call's name, so adding acts as insert-or-update keyed on ID.
		profile.AddAppCommandButtonAction("Cmd", "app:copy", "Copy & Paste", null);
		XmlNode action = profile.SelectSingleNode("/AppCfg/ButtonActions/ButtonAction[@Type='AppCommand'][ID='Cmd']");
		Assert.Single(profile.SelectNodes("//ButtonAction"));
		Assert.Equal("Copy & Paste", action["Name"].InnerText);
		// The command id is expected as the action's last child element.
		Assert.Equal("AppCmdID", action.LastChild.Name);
		profile.AddShellExecuteButtonAction("Run", "/bin/tool", null, "Tool", null);
		Assert.NotNull(profile.SelectSingleNode("//ButtonAction[@Type='Exe'][ID='Run'][Executable='/bin/tool']/Arg"));

		// a rename retargets the device buttons and the radial menu slots
		Assert.True(profile.ReplaceButtonOutputAction("Old", "Cmd"));
		// Both the bank button and the menu slot now point at Cmd.
		Assert.Equal(new[] { "Cmd", "Cmd" }, Texts(profile, "//Output/ActionID"));

		// an action still in use stays; an unused one goes
		profile.RemoveButtonAction("Cmd");
		profile.RemoveButtonAction("Run");
		// Cmd survives because the bank and the menu still reference it, while Run had no
		// references.
		Assert.Equal(new[] { "Cmd" }, Texts(profile, "//ButtonAction/ID"));

		// removing the output drops the button, its emptied bank, and blanks the menu slot
		Assert.True(profile.RemoveButtonOutputAction("Cmd"));
		Assert.Null(profile.SelectSingleNode("//ButtonBank"));
		// The menu slot keeps its Button and Input, and only its output ActionID text becomes
		// empty, so the number of slots does not change.
		Assert.Equal(new[] { "" }, Texts(profile, "//Menu/Button/Output/ActionID"));
		// No Output references Cmd any more, so the replace reports false; the result tells
		// whether any reference was changed.
		Assert.False(profile.ReplaceButtonOutputAction("Cmd", "Other"));
	}

	[Fact]
	public void MacroIsRewrittenUnderItsIdAndLosesRemovedSteps()
	{
		XmlUserProfile profile = Profile("");
		// The four steps cover each SequenceItem kind. The text holds a '<' to check that it is
		// escaped rather than written as markup.
		var steps = new List<SequenceItem>
		{
			new ActionSequenceItem { ActionID = "Cmd" },
			new TextSequenceItem { Text = "a<b", Pause = 20 },
			new PauseSequenceItem { MilliSeconds = 300 },
			new ActionSequenceItem { ActionID = "Cmd", Pause = 5 }
		};

		profile.AddSequenceButtonAction("Macro_1", "First", null, steps, 10);
		// Saving again under Macro_1 replaces the first entry instead of adding a second one.
		profile.AddSequenceButtonAction("Macro_1", "Renamed", null, steps, 10);

		XmlNode macro = profile.SelectSingleNode("/AppCfg/ButtonActions/ButtonAction[@Type='Sequence'][ID='Macro_1']");
		Assert.Single(profile.SelectNodes("//ButtonAction"));
		Assert.Equal("Renamed", macro["Name"].InnerText);
		// The macro-wide pause of 10 goes on Sequence. A step's own Pause becomes an attribute
		// only when it is set. A PauseSequenceItem becomes a Pause element holding its
		// milliseconds, and a<b is escaped to a&lt;b.
		Assert.Equal("<Sequence Pause=\"10\"><ActionID>Cmd</ActionID><Text Pause=\"20\">a&lt;b</Text><Pause>300</Pause><ActionID Pause=\"5\">Cmd</ActionID></Sequence>",
			macro["Sequence"].OuterXml);
		Assert.True(profile.IsMenuOrSequenceButtonAction("Macro_1"));

		// Both ActionID steps that use Cmd are removed. The call returns true the first time and
		// false on the second, because none are left.
		Assert.True(profile.RemoveSequenceAction("Cmd"));
		Assert.Empty(macro.SelectNodes("Sequence/ActionID"));
		Assert.False(profile.RemoveSequenceAction("Cmd"));
	}

	[Fact]
	public void RadialMenuIsWrittenWithItsSlotsAndMenuAction()
	{
		XmlUserProfile profile = Profile(Menu);
		// Eight slots, A1 to A8, so an eight-button menu takes all of them and a four-button menu
		// only the first four.
		UIButtonData[] slots = Enumerable.Range(1, 8).Select(i => new UIButtonData { ActionID = "A" + i }).ToArray();

		// Called without the last argument, the menu is expected to come out with GesturesEnabled
		// true.
		profile.AddRadialMenuButtonAction("RM_1", "Views", null, slots, RadialMenuStyle.EightButton);
		XmlNode menu = profile.SelectSingleNode("//Menus/Menu[@Type='Radial'][ID='RM_1']");
		Assert.Equal(new[] { "RM_1", "Views", "true", "EightButton" }, new[] { "ID", "Name", "GesturesEnabled", "Style" }.Select(n => menu[n].InnerText));
		// Slot inputs are numbered MenuButton_1 to MenuButton_8 in order, and the outputs follow
		// the slots array.
		Assert.Equal(Enumerable.Range(1, 8).Select(i => "MenuButton_" + i), Texts(menu, "Button/Input/ActionID"));
		Assert.Equal(slots.Select(s => s.ActionID), Texts(menu, "Button/Output/ActionID"));

		// saved again as a four-slot menu under a new name: one menu, one action, renamed
		profile.AddRadialMenuButtonAction("RM_1", "Sketch", null, slots, RadialMenuStyle.FourButton, false);
		menu = profile.SelectSingleNode("//Menus/Menu[ID='RM_1']");
		// Only the first four slots are written; A5 to A8 are dropped rather than kept.
		Assert.Equal(new[] { "A1", "A2", "A3", "A4" }, Texts(menu, "Button/Output/ActionID"));
		Assert.Equal(new[] { "false", "FourButton" }, new[] { menu["GesturesEnabled"].InnerText, menu["Style"].InnerText });
		// The menu's ButtonAction is keyed as RadialMenu_ plus the menu ID and points back through
		// MenuID. Finding exactly one, with the new name, shows it was renamed in place.
		Assert.Equal(new[] { "Sketch" }, Texts(profile, "//ButtonAction[@Type='Menu'][ID='RadialMenu_RM_1'][MenuID='RM_1']/Name"));
		// Two Menu elements remain, the fixture's M and RM_1, so saving again did not add a second
		// RM_1.
		Assert.Equal(2, profile.SelectNodes("//Menus/Menu").Count);
	}

	[Fact]
	public void ProfileThatCannotBeWrittenOrReadIsNotPassedAsDone()
	{
		// a save into a folder that is gone fails after its tries, and says so
		Assert.Throws<DirectoryNotFoundException>(() => Profile("").Save(Path.Combine(Env.Root, "gone", "App.xml")));

		// a profile that another program holds open is passed over, not waited on for ever
		string held = Path.Combine(Directory.CreateDirectory(Path.Combine(Env.Root, "held")).FullName, "App.xml");
		File.WriteAllText(held, "<AppCfg><CfgProperties><ID>App_Test</ID></CfgProperties></AppCfg>");
		// FileShare.None makes every other open of the file fail while this stream is alive.
		using (new FileStream(held, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
		{
			// The lookup runs on a task so that one which kept retrying would only miss the
			// five-second wait instead of blocking the test run.
			Task<XmlUserProfile> find = Task.Run(() => XMLDocs.Find<XmlUserProfile>(Path.GetDirectoryName(held), "CfgProperties"));
			Assert.True(find.Wait(5000));
			// The locked file is skipped, and with no other profile in the folder Find returns
			// null.
			Assert.Null(find.Result);
		}
	}
}
