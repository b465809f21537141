/*
 * Builds a fake driver environment under a per-run temporary root, then reads it through
 * FocusAppProfile and ProfileManager. The static constructor points XDG_CONFIG_HOME and
 * XDG_DATA_HOME at that root before any test in the class runs. It writes a base config, two
 * application configs and a state file that names App_Modeler as active. FocusAppProfile selects
 * data by ProductID. The first test rewrites the state file and waits for ProfileChanged to carry
 * the new profile.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BriteZa;
using Xunit;

namespace Core.Tests
{
	/// <summary>
	/// The driver's profile server (stand-in) serves the profiles written here: the user's Cfg
	/// folder and the driver state file live under a temporary XDG home for this process.
	/// </summary>
	public class ProfileTests
	{
		/// <summary>
		/// The GUID keeps each run's files apart from earlier runs and from other processes.
		/// </summary>
		static readonly string Root = Path.Combine(Path.GetTempPath(), "CoreTests" + Guid.NewGuid().ToString("N"));
		static readonly string Cfg = Path.Combine(Root, "config", "dravaNo", "obviRoWare", "Cfg");
		static readonly string State = Path.Combine(Root, "data", "dravaNo", "obviRoWare", "obviRoServiceState.xml");
		/// <summary>
		/// Base64 of the SVG from ImageTests, used as both the application icon and a button image.
		/// </summary>
		static readonly string Icon = Convert.ToBase64String(Encoding.UTF8.GetBytes(ImageTests.Svg));

		static ProfileTests()
		{
			// Environment variables are process-wide, so every test in this process sees this
			// temporary home.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
			Directory.CreateDirectory(Cfg);
			Directory.CreateDirectory(Path.GetDirectoryName(State));
			// Base.xml links the device entry to ProductID c62b; no other product ID is listed,
			// which is why c631 finds no profile.
			File.WriteAllText(Path.Combine(Cfg, "Base.xml"),
				"<BaseCfg><CfgProperties><ID>ID_Base_Cfg</ID></CfgProperties><Devices><Device><ID>SpaceMouse Pro</ID><ProductID>c62b</ProductID></Device></Devices></BaseCfg>");
			WriteAppCfg("App_Modeler", "Modeler", "Fit");
			WriteAppCfg("App_Viewer", "Viewer", "Top");
			WriteState("App_Modeler", 42);
		}

		/// <summary>
		/// Maps inputs V3DK_1 and V3DK_2 to Action_1 and Action_2. Only Action_1 takes the given
		/// name and has an image, while Action_2 is always named "Menu" with no image.
		/// </summary>
		static void WriteAppCfg(string id, string name, string action)
		{
			File.WriteAllText(Path.Combine(Cfg, id + ".xml"),
				$"<AppCfg><CfgProperties><ID>{id}</ID><Name>{name}</Name></CfgProperties><AppInfo><Image Type=\"Data\"><Data encoding=\"base64\">{Icon}</Data></Image></AppInfo>" +
				"<Devices><Device><ID>SpaceMouse Pro</ID><ButtonBank><ID>Default</ID>" +
				"<Button><Input><ActionID>V3DK_1</ActionID></Input><Output><ActionID>Action_1</ActionID></Output></Button>" +
				"<Button><Input><ActionID>V3DK_2</ActionID></Input><Output><ActionID>Action_2</ActionID></Output></Button>" +
				"</ButtonBank></Device></Devices><ButtonActions>" +
				$"<ButtonAction><ID>Action_1</ID><Name>{action}</Name><Image Type=\"Data\"><Data encoding=\"base64\">{Icon}</Data></Image></ButtonAction>" +
				"<ButtonAction><ID>Action_2</ID><Name>Menu</Name></ButtonAction></ButtonActions></AppCfg>");
		}

		/// <summary>
		/// Names the active config, its hash code and the current button bank "Default", which
		/// matches the bank ID in the app configs.
		/// </summary>
		static void WriteState(string appcfg, int hash)
		{
			File.WriteAllText(State,
				$"<DriverState><DeviceTypeList><Device><ID>SpaceMouse Pro</ID><CfgProperties><ID>{appcfg}</ID></CfgProperties>" +
				$"<AppInfo><HashCode>{hash}</HashCode><CurrentButtonBank>Default</CurrentButtonBank></AppInfo></Device></DeviceTypeList></DriverState>");
		}

		[Fact]
		public void FocusAppProfileReadsTheActiveProfileAndFollowsItsChanges()
		{
			var changed = new ManualResetEventSlim();
			using (var profile = new FocusAppProfile { ProductID = "c62b" })
			{
				ProfileData data = profile.Data;
				// The asserts show that InfoLine comes from the config's Name, Name from its ID,
				// and HashCode from the state file.
				Assert.Equal("Modeler", data.InfoLine);
				Assert.Equal(42, data.HashCode);
				Assert.Equal("App_Modeler", data.Name);
				Assert.Equal("Fit", data.GetText("V3DK_1"));
				Assert.Equal("Menu", data.GetText("V3DK_2"));
				// An input with no button mapping gives an empty string, not null.
				Assert.Equal(string.Empty, data.GetText("V3DK_3"));
				using (var image = data.GetImage("V3DK_1", new SizeF(16, 16))) { Assert.Equal(new Size(16, 16), image.Size); }
				// An action without an Image element gives a null image.
				Assert.Null(data.GetImage("V3DK_2", new SizeF(16, 16)));
				using (var icon = data.GetAppImage(new SizeF(24, 24))) { Assert.Equal(new Size(24, 24), icon.Size); }

				// Only an event carrying the Viewer profile sets the signal, so any other
				// ProfileChanged raise does not end the wait.
				profile.ProfileChanged += (s, e) => { if (e.Data?.InfoLine == "Viewer") { changed.Set(); } };
				// Events are enabled before the state file is rewritten, so the rewrite is
				// observed.
				profile.EnableRaisingEvents = true;
				WriteState("App_Viewer", 43);

				// Waits up to 20 seconds before failing, because the change arrives
				// asynchronously.
				Assert.True(changed.Wait(TimeSpan.FromSeconds(20)), "ProfileChanged was not raised");
				Assert.Equal("Top", profile.Data.GetText("V3DK_1"));
				Assert.Equal(43, profile.Data.HashCode);
			}
		}

		[Fact]
		public void ProductWithoutActiveProfileHasNoData()
		{
			using (var profile = new FocusAppProfile { ProductID = "c631" })
			{
				// No device in Base.xml has ProductID c631, so there is no active profile and Data
				// is null.
				Assert.Null(profile.Data);
			}
		}

		[Fact]
		public void ProfileManagerListsTheApplicationConfigurations()
		{
			using (var manager = new ProfileManager())
			{
				// The installed profiles of <Home Directory>/Cfg come after the user's.
				Assert.Equal(new[] { "App_Modeler", "App_Viewer" }, manager.Appcfgs.Take(2).ToArray());
			}
		}
	}
}
