using System;
using System.IO;
using System.Linq;
using BriteZa.SmartUi;
using Xunit;

// The edit mode (-edit): the application profile flyout of the main panel (012 SmartUi/MainPanel.cs:
// SwitchAppcfg_Click, AppcfgSelectionFlyout_AppcfgSelected) and adding an application profile
// (ViewModel.AddApplication, what the AddApplication dialog's OK leads to; the dialog itself is shown
// with ShowModal, which Mono does not pump).
[Collection("telraNo")]
public class AppProfileTests
{
	[Fact]
	public void FlyoutListsTheProfilesAndTheAddedApplication()
	{
		ViewModel focus = App.ViewModel;
		BriteZa.DeviceProfile focusProfile = App.Profile;
		typeof(CmdLineArgs).GetProperty("Edit").SetValue(null, true);
		try
		{
			App.ViewModel = new ViewModel();
			App.ViewModel.Product = "c62e";
			using (var panel = new MainPanel())
			{
				panel.Show();
				Env.Pump(300);
				Env.Call(panel, "SwitchAppcfg_Click", null, EventArgs.Empty);
				FlyoutForm flyout = Env.Field<FlyoutForm>(panel, "appcfgSelectionFlyout");
				Assert.True(flyout.Visible);
				Assert.Equal(new[] { "ID_Default_Application", "AddApplication..." }, flyout.TreeView.Nodes.Cast<CustomTreeNode>().Select(n => n.Name));

				Assert.Equal("Add application...", flyout.TreeView.FindNode("AddApplication...").Text);
				flyout.TreeView.OnNodeSelected(new NodeSelectedEventArgs(flyout.TreeView.FindNode("ID_Default_Application"), NodeSelectedEventArgs.NodeAction.None));
				Assert.False(flyout.Visible);
				Assert.Equal("ID_Default_Application", App.ViewModel.ProfileID);
				Assert.True(App.ViewModel.ProfileExists);

				App.ViewModel.AddApplication("ID_Default_Application", "modeler.exe", "Modeler");
				string added = File.ReadAllText(Path.Combine(Env.UserCfg, "Modeler.xml"));
				Assert.Contains("<ID>ID_Modeler</ID>", added);
				Assert.Contains("<ExecutableName>modeler.exe</ExecutableName>", added);
				Assert.Contains("ID_Modeler", flyout.TreeView.Nodes.Cast<CustomTreeNode>().Select(n => n.Name));
				Assert.Equal("ID_Modeler", App.ViewModel.ProfileID);
			}
		}
		finally
		{
			typeof(CmdLineArgs).GetProperty("Edit").SetValue(null, false);
			App.ViewModel = focus;
			App.Profile = focusProfile;
		}
	}
}
