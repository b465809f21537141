/*
 * Three separate checks of BriteZa's XML helpers. The first checks XPathCustomFormatter's "V"
 * format, which turns a value into an XPath literal. The second checks
 * XmlProfile.DeriveFromProfile and RemoveAllSettings. The third checks that XmlFileWatcher raises
 * Changed with the reloaded document and the file path it came from.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using BriteZa;
using Xunit;

namespace Core.Tests
{
	public class XmlTests
	{
		[Fact]
		public void XPathValuesWithBothQuotesStillMatch()
		{
			var doc = new XmlDocument();
			// The first ID holds both ' and ", which no single XPath 1.0 string literal can
			// contain, because XPath 1.0 has no escape syntax.
			doc.LoadXml("<Menus><Menu><ID>Bob's \"best\"</ID></Menu><Menu><ID>plain</ID></Menu></Menus>");
			var formatter = new XPathCustomFormatter();

			Assert.NotNull(doc.SelectSingleNode(string.Format(formatter, "//Menu[ID={0:V}]", "Bob's \"best\"")));
			Assert.NotNull(doc.SelectSingleNode(string.Format(formatter, "//Menu[ID={0:V}]", "plain")));
			// A prefix of the stored value does not match, so the formatted literal is compared
			// against the whole value.
			Assert.Null(doc.SelectSingleNode(string.Format(formatter, "//Menu[ID={0:V}]", "Bob's")));
		}

		[Fact]
		public void DerivedUserProfileKeepsIdAndInheritsFromItsBase()
		{
			var global = new XmlProfile();
			global.LoadXml("<?xml version=\"1.0\"?><Global Default=\"true\" CfgFormatVersion=\"1\"><CfgProperties><ID>ID_Global_Cfg</ID><Name>Global</Name></CfgProperties><Settings><A>1</A></Settings></Global>");

			// The derived profile keeps the root name, CfgFormatVersion, ID and Name, is not
			// Default, points InheritsFromID at the base ID, and has an empty Settings element.
			XmlProfile user = XmlProfile.DeriveFromProfile(global);

			Assert.Equal("Global", user.DocumentElement.Name);
			Assert.Equal("1", user.DocumentElement.GetAttribute("CfgFormatVersion"));
			Assert.False(user.Default);
			Assert.Equal("ID_Global_Cfg", user.SelectSingleNode("/Global/CfgProperties[ID='ID_Global_Cfg']/InheritsFromID")?.InnerText);
			Assert.Equal("Global", user.SelectSingleNode("/Global/CfgProperties/Name").InnerText);
			Assert.Empty(user.SelectSingleNode("/Global/Settings").ChildNodes);

			// RemoveAllSettings keeps the Settings element itself and only removes its children.
			global.RemoveAllSettings();
			Assert.NotNull(global.SelectSingleNode("/Global/Settings"));
			Assert.Empty(global.SelectSingleNode("/Global/Settings").ChildNodes);
		}

		[Fact]
		public void WatcherHandsOnTheRewrittenFile()
		{
			string dir = Path.Combine(Path.GetTempPath(), "XmlWatch" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "Global.xml");
			File.WriteAllText(file, "<Global><Settings/></Global>");

			var changed = new ManualResetEventSlim();
			XmlProfile document = null;
			using (var watcher = new XmlFileWatcher<XmlProfile> { Path = dir, Filter = "Global.xml" })
			{
				// Events whose document lacks the new A element are ignored, so only the rewritten
				// content ends the wait.
				watcher.Changed += (s, e) => { if (e.Document?.SelectSingleNode("/Global/Settings/A") != null) { document = e.Document; changed.Set(); } };
				watcher.EnableRaisingEvents = true;
				File.WriteAllText(file, "<Global><Settings><A>2</A></Settings></Global>");

				Assert.True(changed.Wait(TimeSpan.FromSeconds(20)), "Changed was not raised");
			}
			// Path records the file the document was loaded from.
			Assert.Equal(file, document.Path);
		}
	}
}
