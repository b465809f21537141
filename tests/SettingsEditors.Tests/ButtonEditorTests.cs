/*
 * Opens the settings program's button editors, and the dialogs they lead to, as plain forms. It
 * drives them by calling their private handlers through Env and checks what ends up in the user's
 * DefaultApplication.xml or in App.ViewModel. Env.Pump lets the forms process messages after they
 * are shown and until a flyout lists an action. The class is in the telraNo collection, so xUnit
 * does not run it in parallel with others in that collection. This matters because all of them
 * change the shared view model, profile and profile file.
 */
using System.Linq;
using System.Windows.Forms;
using BriteZa.SmartUi;
using Xunit;

// The button editors the main panel opens (MainPanel.cs:632 ButtonConfig_Click) and the dialogs
// they open. The dialogs shown through Form_ExStyle.ShowModal (a WPF frame Mono does not pump)
// are shown here without the frame, and driven through their own handlers.
[Collection("telraNo")]
public class ButtonEditorTests
{
	/// <summary>
	/// XPath format string whose {0} is the current bank ID; it selects the output action of input
	/// V3DK_2, which the tests that edit button index 1 read back.
	/// </summary>
	const string Button2 = "/AppCfg/Devices/Device[ID='ID_ProductID_C62E']/ButtonBank[ID='{0}']/Button[Input/ActionID='V3DK_2']/Output/ActionID";

	/// <summary>
	/// Reads the editor's ButtonData member by reflection.
	/// </summary>
	static UIButtonData[] Buttons(object editor) => (UIButtonData[])Env.Get(editor, "ButtonData");

	static ButtonConfig OpenButtonConfig()
	{
		// The editor takes the view model's current configuration, and 1500 ms of pumping lets it
		// load its buttons before a test clicks.
		var editor = new ButtonConfig { Configuration = App.ViewModel.ButtonConfigType };
		editor.Show();
		Env.Pump(1500);
		return editor;
	}

	// the click on the arrow at the right of a button opens the command flyout for it
	static void OpenFlyout(BaseEditor editor, int button)
	{
		FlyoutButton b = Buttons(editor)[button].CommandButton;
		Env.Call(editor, "CommandButton_Click", b, new MouseEventArgs(MouseButtons.Left, 1, b.Width - 5, 5, 0));
	}

	// as a click on the action in the flyout, once the flyout lists it
	internal static void Pick(CommandEditorBase editor, string action, NodeSelectedEventArgs.NodeAction what = NodeSelectedEventArgs.NodeAction.None)
	{
		CommandTreeView tree = editor.CommandsFlyout.TreeView;
		// Pumps for up to 5 s until the tree lists the action, so the selection below never gets a
		// null node.
		Env.Pump(5000, () => tree.FindNode(action) != null);
		// NodeAction.None selects the action for the button; the deletion test passes Delete
		// instead.
		tree.OnNodeSelected(new NodeSelectedEventArgs(tree.FindNode(action), what));
	}

	[Fact]
	public void ButtonConfigAssignsTheActionPickedInTheFlyout()
	{
		string bank;
		using (ButtonConfig editor = OpenButtonConfig())
		{
			OpenFlyout(editor, 1);
			Assert.True(editor.CommandsFlyout.Visible);
			// The bank is read while the editor is still open and is then used in the XPath after
			// the editor is disposed.
			bank = (string)Env.Get(editor, "ButtonBank");
			Pick(editor, "Macro_Hello");
		}
		// The file is read after the editor is disposed, and it must hold the picked action.
		Assert.Equal("Macro_Hello", Env.Text("DefaultApplication.xml", string.Format(Button2, bank)));
	}

	[Fact]
	public void PickingAnActionWhileStateTrackingIsOffKeepsProfileEventsOn()
	{
		using (ButtonConfig editor = OpenButtonConfig())
		{
			App.Profile.EnableRaisingEvents = true;
			// With events on and state tracking off, picking must leave EnableRaisingEvents on;
			// finally turns tracking back on for the tests that follow.
			ServiceState.File.TrackState = false;
			try
			{
				OpenFlyout(editor, 1);
				Pick(editor, "Macro_Hello");
				Assert.True(App.Profile.EnableRaisingEvents);
			}
			finally { ServiceState.File.TrackState = true; }
		}
	}

	[Fact]
	public void ShortcutTypedOnAButtonBecomesAMacroOfIt()
	{
		string bank;
		using (ButtonConfig editor = OpenButtonConfig())
		{
			bank = (string)Env.Get(editor, "ButtonBank");
			FlyoutButton b = Buttons(editor)[1].CommandButton;
			// A click at x = 5, away from the arrow, comes before the keys that go to the editor's
			// shortcutEditor.
			Env.Call(editor, "CommandButton_Click", b, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			var shortcut = (ShortcutEditor)Env.Get(editor, "shortcutEditor");
			Env.Call(shortcut, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));
			Env.Call(shortcut, "OnKeyUp", new KeyEventArgs(Keys.Control | Keys.C));
			Env.Pump(300);
		}
		string id = Env.Text("DefaultApplication.xml", string.Format(Button2, bank));
		// The macro created from the shortcut has the ID Ctrl+C, and its key stroke holds the
		// texts Control and 6.
		Assert.Equal("Ctrl+C", id);
		Assert.Equal(new[] { "Control", "6" }, Env.User("DefaultApplication.xml")
			.SelectNodes($"//MacroTable/MacroEntry[ID='{id}']/KeyStroke/*//text()").Cast<System.Xml.XmlNode>().Select(n => n.Value));
	}

	// names a new macro, types the keys into it and saves it, as the person at the editor does
	static DialogResult RecordMacro(string name, params Keys[] keys)
	{
		// The macro editor shares the flyout of an open ButtonConfig, and both are disposed when
		// the helper returns.
		using (ButtonConfig owner = OpenButtonConfig())
		using (var editor = new MacroEditor { CommandsFlyout = owner.CommandsFlyout })
		{
			editor.Show();
			Env.Pump(300);
			// The name box's Enter handler runs before the text is set, in the order focus and
			// then typing would give.
			Env.Call(editor, "macroName_Enter", editor.macroName, System.EventArgs.Empty);
			editor.macroName.Text = name;
			foreach (Keys key in keys)
			{
				// Each key is sent down and then up, which records a press followed by a release.
				Env.Call(editor, "textBox1_KeyDown", editor, new KeyEventArgs(key));
				Env.Call(editor, "textBox1_KeyUp", editor, new KeyEventArgs(key));
			}
			// Save is clicked by invoking the SaveMacro button's OnClick; the resulting
			// DialogResult is what the helper returns.
			Env.Call(Env.Get(editor, "SaveMacro"), "OnClick", System.EventArgs.Empty);
			return editor.DialogResult;
		}
	}

	[Fact]
	public void NewMacroIsRecordedAndSaved()
	{
		// Two Z taps must save with OK.
		Assert.Equal(DialogResult.OK, RecordMacro("Undo twice", Keys.Z, Keys.Z));
		// a press after a release makes a sequence; Z is HID usage 1D
		Assert.Equal(new[] { "KeyPress", "KeyRelease", "KeyPress", "KeyRelease" }, Env.User("DefaultApplication.xml")
			.SelectNodes("//MacroTable/MacroEntry[ID='Undo twice']/Sequence/*[text()='1D']").Cast<System.Xml.XmlNode>().Select(n => n.Name));
	}

	[Fact]
	public void SavedMacroOpensAgainWithItsKeys()
	{
		// The name holds '&' and a blank; both must survive as the macro's ID.
		RecordMacro("Pause & go", Keys.Pause);
		// Pause is HID usage 48; the flyout's edit entry opens the macro by its name (CommandEditorBase.cs:324)
		Assert.Equal("48", Env.Text("DefaultApplication.xml", "//MacroTable/MacroEntry[ID='Pause & go']/KeyStroke/Key"));
		// Built with an existing name, the editor loads that macro, and its body shows a Press
		// text followed by a Release text for the key.
		using (var editor = new MacroEditor("Pause & go"))
			Assert.Equal(string.Format(EmbeddedResources.GetString("Press"), "Pause") + string.Format(EmbeddedResources.GetString("Release"), "Pause"),
				((Label)Env.Get(editor, "macroBody")).Text);
	}

	[Fact]
	public void NewRadialMenuIsSavedWithItsSlots()
	{
		using (ButtonConfig owner = OpenButtonConfig())
		{
			// as the flyout's "new radial menu" entry does (CommandEditorBase.cs:499)
			CommandFlyoutForm flyout = owner.CommandsFlyout;
			// The owner's reference is cleared before the flyout is handed over, so only the
			// radial menu editor holds it.
			owner.CommandsFlyout = null;
			using (var editor = new RadialMenuEditor { CommandsFlyout = flyout })
			{
				// its name box (FlatTextBox) paints with WPF colours, so the editor is not shown
				Env.Call(editor, "OnLoad", System.EventArgs.Empty);
				((TextBox)Env.Get(editor, "menuName")).Text = "Views";
				// Button index 2 is the slot checked as MenuButton_3 below.
				FlyoutButton slot = Buttons(editor)[2].CommandButton;
				// FlyoutActive is set before the click handler runs, as the flyout-open state it
				// checks.
				slot.FlyoutActive = true;
				Env.Call(editor, "FlyoutButton_Click", slot, System.EventArgs.Empty);
				Pick(editor, "Macro_Hello");
				Env.Call(editor, "Save_Click", editor, System.EventArgs.Empty);
				Assert.Equal(DialogResult.OK, editor.DialogResult);
			}
		}
		var user = Env.User("DefaultApplication.xml");
		// The menu is found by its name; its generated ID is then used to find the matching
		// action.
		System.Xml.XmlNode menu = user.SelectSingleNode("//Menus/Menu[@Type='Radial'][Name='Views']");
		Assert.Equal("Macro_Hello", menu.SelectSingleNode("Button[Input/ActionID='MenuButton_3']/Output/ActionID").InnerText);
		// Saving also adds a Menu button action pointing at the new menu's ID.
		Assert.NotNull(user.SelectSingleNode($"//ButtonActions/ButtonAction[@Type='Menu'][MenuID='{menu["ID"].InnerText}']"));
	}

	[Fact]
	public void AddedButtonBankTakesTheNextAssignment()
	{
		using (var dialog = new AddButtonBank { ApplicationName = App.ViewModel.ApplicationName })
		{
			dialog.Show();
			// Each box gets its Enter handler before its text, as focus followed by typing would
			// do.
			foreach (var (box, text) in new[] { ("IdText", "Sketch bank"), ("NameText", "Sketch") })
			{
				var field = (TextBox)Env.Get(dialog, box);
				Env.Call(dialog, box + "_Enter", field, System.EventArgs.Empty);
				field.Text = text;
			}
			Env.Call(Env.Get(dialog, "OKButton"), "OnClick", System.EventArgs.Empty);
			Assert.Equal(DialogResult.OK, dialog.DialogResult);
			// as BaseEditor.ButtonBankFlyout_BankSelected does with the result
			App.ViewModel.AddButtonBank(dialog.ButtonBankID, dialog.ButtonBankName);
		}
		try
		{
			using (ButtonConfig editor = OpenButtonConfig())
			{
				OpenFlyout(editor, 1);
				Pick(editor, "Macro_Hello");
			}
			// The bank typed as "Sketch bank" is expected in the path without its blank.
			Assert.Equal("Macro_Hello", Env.Text("DefaultApplication.xml", string.Format(Button2, "Sketchbank")));
		}
		finally
		{
			// Switches back to the Default bank so later tests edit the bank they expect.
			App.ViewModel.ButtonBank = "Default";
		}
	}

	[Fact]
	public void DeletedProgramStartLeavesTheProfile()
	{
		// The program-start action is saved before the editor opens, so the flyout lists it.
		XMLDocs.UserAppcfg.AddShellExecuteButtonAction("Exe_Editor", "/usr/bin/editor", null, "Editor", null);
		XMLDocs.SaveUserAppcfgDocument();
		using (ButtonConfig editor = OpenButtonConfig())
		{
			// Picking with Delete opens a confirmation dialog that holds the thread. This timer's
			// ticks still run inside that dialog's loop and click its DeleteBtn.
			var confirm = new Timer { Interval = 200 };
			confirm.Tick += (s, e) =>
			{
				foreach (var panel in Application.OpenForms.OfType<DeleteButtonActionPanel>().ToList())
					Env.Call(Env.Get(panel, "DeleteBtn"), "OnClick", System.EventArgs.Empty);
			};
			confirm.Start();
			Pick(editor, "Exe_Editor", NodeSelectedEventArgs.NodeAction.Delete);
			confirm.Stop();
			// The action is gone from the flyout's tree.
			Assert.Null(editor.CommandsFlyout.TreeView.FindNode("Exe_Editor"));
		}
		// Neither the action's definition nor any button output referring to it may remain in the
		// profile.
		Assert.Null(Env.User("DefaultApplication.xml").SelectSingleNode("//ButtonAction[ID='Exe_Editor'] | //Output[ActionID='Exe_Editor']"));
	}

	[Fact]
	public void NumpadEditorStoresTheDecimalSeparator()
	{
		using (var editor = new NumpadButtonEditor { Configuration = App.ViewModel.ButtonConfigType })
		{
			editor.Show();
			Env.Pump(500);
			((RadioButton)Env.Get(editor, "CommaDecimalSeparator")).Checked = true;
			// Checking Comma writes the setting at once, while the editor is still open.
			Assert.Equal("Comma", Env.Text("DefaultApplication.xml", "//Settings/NumPadDotButton"));
			((RadioButton)Env.Get(editor, "DefaultDecimalSeparator")).Checked = true;
		}
		// Switching back to the default separator sets the view model to SystemDefault.
		Assert.Equal(NumericDecimalSeparator.SystemDefault, App.ViewModel.DecimalSeparator);
	}
}
