/*
 * Extension methods that edit an XmlUserProfile's XML document in place. They build sequence and
 * radial-menu button actions under ButtonActions and Menus, and control infos and control banks
 * under ControlInfos and Devices. Each add method first finds any existing node with the same ID
 * through an XPath filter built with a custom formatter and removes it, then writes replacement
 * markup as strings, parses it with profile.ReadNode and appends it. AddControlBank calls
 * AddControlInfo for each button, and AddControlInfo asks IsMenuOrSequenceButtonAction which Name
 * form to write. Only UpgradeRadialMenu saves the profile; the other methods leave saving to the
 * caller.
 */
#pragma warning disable 1591

using System.Linq;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SettingsEditors.Tests")]

namespace BriteZa.SmartUi
{
	public static partial class ExtensionMethods
	{
		/// <summary>
		/// Replaces the Sequence button action whose ID is actionID with one rebuilt from
		/// sequenceItems, appended last under ButtonActions. Nothing at all happens when actionID
		/// is null or empty, not even creating ButtonActions.
		/// </summary>
		internal static void AddSequenceButtonAction(this XmlUserProfile profile, string actionID, string actionName, SiImage image, System.Collections.Generic.List<SequenceItem> sequenceItems, int sequencePause)
		{
			// Remove any existing sequnce button action if present.
			if (!string.IsNullOrEmpty(actionID))
			{
				var actionsNode = profile.DocumentElement.SelectSingleNode(@"ButtonActions");
				if (actionsNode == null)
				{
					actionsNode = profile.CreateNode(System.Xml.XmlNodeType.Element, @"ButtonActions", null);
					profile.DocumentElement.AppendChild(actionsNode);
				}
                
				// The ID is put into the filter through profile.XPathCustomFormatter with the V
				// specifier rather than spliced in directly.
				var actionNode = actionsNode.SelectSingleNode(string.Format(profile.XPathCustomFormatter, @"ButtonAction[@Type='Sequence'][ID={0:V}]", actionID));
				if (actionNode != null)
				{
					actionNode.ParentNode.RemoveChild(actionNode);
				}

				// Progess the sequence items into xml
				System.Text.StringBuilder xml = new System.Text.StringBuilder();
				xml.Append(@"<ButtonAction Type=""Sequence"">");
				xml.AppendFormat(@"<ID>{0}</ID>", System.Security.SecurityElement.Escape(actionID));
				xml.AppendFormat(@"<Name>{0}</Name>", System.Security.SecurityElement.Escape(actionName));
				// The sequence-level Pause attribute is always written, even when it is zero.
				xml.AppendFormat(@"<Sequence Pause=""{0}"">", sequencePause.ToString());
				// Items that are not action, text or pause items are dropped without any output.
				foreach (var item in sequenceItems)
				{
					if (item is ActionSequenceItem actionItem)
					{
						// A per-item Pause attribute is written only for a positive value; zero or
						// negative gives the bare element.
						if (actionItem.Pause > 0)
						{
							xml.AppendFormat(@"<ActionID Pause=""{0}"">{1}</ActionID>", actionItem.Pause.ToString(), System.Security.SecurityElement.Escape(actionItem.ActionID));
						}
						else
						{
							xml.AppendFormat(@"<ActionID>{0}</ActionID>", System.Security.SecurityElement.Escape(actionItem.ActionID));
						}
					}
					else if (item is TextSequenceItem txtItem)
					{
						if (txtItem.Pause > 0)
						{
							xml.AppendFormat(@"<Text Pause=""{0}"">{1}</Text>", txtItem.Pause.ToString(), System.Security.SecurityElement.Escape(txtItem.Text));
						}
						else
						{
							xml.AppendFormat(@"<Text>{0}</Text>", System.Security.SecurityElement.Escape(txtItem.Text));
						}
					}
					else if (item is PauseSequenceItem pauseItem)
					{
						// A pause item carries only its milliseconds as element text, never an
						// attribute.
						xml.AppendFormat(@"<Pause>{0}</Pause>", pauseItem.MilliSeconds.ToString());
					}
				}
				xml.Append(@"</Sequence>");
				xml.Append(@"</ButtonAction>");

				var sequenceReaderSettings = new System.Xml.XmlReaderSettings
				{
					IgnoreWhitespace = false
				};
				// ReadNode turns the string into a node owned by profile, which is required before
				// it can be appended to the profile's tree.
				using (var sequenceReader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml.ToString()), sequenceReaderSettings))
				{
					actionNode = profile.ReadNode(sequenceReader);
					actionsNode.AppendChild(actionNode);
				}

				// The image, when ToXPath returns a node, is placed right after Name so it sits
				// before Sequence; Name always exists because the markup above writes it.
				var imgNode = image?.ToXPath(actionNode, "./Image");

				if (imgNode != null)
				{
					var nameNode = actionNode["Name"];
					actionNode.InsertAfter(imgNode, nameNode);
				}
			}
		}

		//Radial menus
		internal static void AddRadialMenuButtonAction(this XmlUserProfile profile, string menuID, string menuName, SiImage image, UIButtonData[] buttons, RadialMenuStyle style, bool gestures = true)
		{
			// The double slash searches the whole document, so a Menus element anywhere counts,
			// while a new one is appended directly under the root.
			var menusNode = profile.DocumentElement.SelectSingleNode(@"//Menus");
			if (menusNode == null)
			{
				menusNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(@"<Menus></Menus>")));
				profile.DocumentElement.AppendChild(menusNode);
			}
            
			var menuNode = menusNode.SelectSingleNode(string.Format(profile.XPathCustomFormatter, @"Menu[@Type='Radial'][ID={0:V}]", menuID));
			if (menuNode != null)
			{
				menuNode.ParentNode.RemoveChild(menuNode);
			}

			// Name is escaped but the ID is inserted as is; Style is written as the enum member's
			// name.
			var menuString = string.Format("<Menu Type=\"Radial\"><ID>{0}</ID><Name>{1:V}</Name><GesturesEnabled>{2}</GesturesEnabled><Style>{3}</Style></Menu>",
				menuID, System.Security.SecurityElement.Escape(menuName), gestures.ToXmlString(), style);

			menuNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(menuString)));
			menusNode.AppendChild(menuNode);

			var imgNode = image?.ToXPath(menuNode, "./Image");

			if (imgNode != null)
			{
				var nameNode = menuNode["Name"];
				menuNode.InsertAfter(imgNode, nameNode);
			}

			// EightButton yields 8 buttons and any other style 4, so buttons must hold at least
			// that many entries or indexing throws. For i = 0 the input ActionID is MenuButton_1
			// and the output is buttons[0].ActionID.
			int buttonCount = style == RadialMenuStyle.EightButton ? 8 : 4;
			for (int i = 0; i < buttonCount; i++)
			{
				var menuButtonString = "<Button>"
					+ $"<Input><ActionID>MenuButton_{i + 1}</ActionID></Input>"
					+ $"<Output><ActionID>{buttons[i].ActionID}</ActionID></Output>"
					+ "</Button>";

				var menuButtonNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(menuButtonString)));
				menuNode.AppendChild(menuButtonNode);
			}

			// A Menu-type action already linked through MenuID is kept and only its Name
			// refreshed, so references to that action's ID stay valid.
			string xpathFilter = string.Format(XMLDocs.XPathCustomFormatter, "/*/ButtonActions/ButtonAction[@Type='Menu'][MenuID={0:V}]", menuID);
			var menuActionNode = profile.DocumentElement.SelectSingleNode(xpathFilter);
			if (menuActionNode != null)
			{
				var nameNode = menuActionNode["Name"];
				if (nameNode == null)
				{
					nameNode = (System.Xml.XmlElement)profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(@"<Name></Name>")));
					menuActionNode.AppendChild(nameNode);
				}

				// Setting InnerText escapes the name, so menuName is not escaped by hand here.
				nameNode.InnerText = menuName;
			}
			else
			{ // If an action is not already there create one
				var actionsNode = profile.DocumentElement.SelectSingleNode($"/*/ButtonActions");
				if (actionsNode == null)
				{
					actionsNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(@"<ButtonActions></ButtonActions>")));
					profile.DocumentElement.AppendChild(actionsNode);
				}
				// The new action's ID is the menu ID with a RadialMenu_ prefix, e.g. menuID M1
				// gives RadialMenu_M1.
				string menuActionXMl = $"<ButtonAction Type=\"Menu\"><ID>RadialMenu_{menuID}</ID><Name>{System.Security.SecurityElement.Escape(menuName)}</Name><MenuID>{menuID}</MenuID></ButtonAction>";
				menuActionNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(menuActionXMl)));
				actionsNode.AppendChild(menuActionNode);
			}

		}

		/// <summary>
		/// Adds GesturesEnabled (true) and Style (FourButton) to an existing menu that lacks them,
		/// and saves only when something was added. An empty ID or an unmatched menu returns
		/// without change.
		/// </summary>
		internal static void UpgradeRadialMenu(this XmlUserProfile profile, string menuID)
		{
			if (string.IsNullOrEmpty(menuID)) return;
			var menuFilter = string.Format(XMLDocs.XPathCustomFormatter, @"//Menus/Menu[ID={0:V}]", menuID);
			var menuNode = profile.SelectSingleNode(menuFilter);
			if (menuNode == null) return;

			bool save = false;

			//add Gestures
			var aNode = menuNode["GesturesEnabled"];
			if (aNode == null)
			{
				save = true;
				aNode = (System.Xml.XmlElement)profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader("<GesturesEnabled>true</GesturesEnabled>")));
				// GesturesEnabled goes after Image, else Name, else ID; if none exists the null
				// reference makes InsertAfter place it first.
				var afternode = menuNode["Image"] ?? menuNode["Name"] ?? menuNode["ID"];
				menuNode.InsertAfter(aNode, afternode);
			}

			aNode = menuNode["Style"];
			if (aNode == null)
			{
				save = true;
				aNode = (System.Xml.XmlElement)profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader("<Style>FourButton</Style>")));
				// GesturesEnabled is guaranteed to exist here because the previous step adds it
				// when missing, so Style lands directly after it.
				menuNode.InsertAfter(aNode, menuNode["GesturesEnabled"]);
			}

			if (save) profile.Save();
		}

		/// <summary>
		/// True when a Menu or Sequence button action has this ID; the path is relative to the root
		/// element, so only ButtonActions directly under it is searched.
		/// </summary>
		internal static bool IsMenuOrSequenceButtonAction(this XmlUserProfile profile, string actionID)
		{
			var xpathFilter = string.Format(profile.XPathCustomFormatter, "ButtonActions/ButtonAction[@Type='Menu' or @Type='Sequence'][ID={0:V}]", actionID);
			return profile.DocumentElement.SelectSingleNode(xpathFilter) != null;
		}

		/// <summary>
		/// Rebuilds the ControlInfo with ID infoID from scratch, removing any previous one, and
		/// links it to infoActionID.
		/// </summary>
		internal static void AddControlInfo(this XmlUserProfile profile, string infoID, string infoName, string infoActionID)
		{
			var controlInfosNode = profile.DocumentElement.SelectSingleNode("//ControlInfos");
			if (controlInfosNode == null)
			{
				controlInfosNode = profile.CreateNode(System.Xml.XmlNodeType.Element, @"ControlInfos", null);
				profile.DocumentElement.AppendChild(controlInfosNode);
			}

			var controlInfoFilter = string.Format(profile.XPathCustomFormatter, @"//ControlInfos/ControlInfo[ID={0:V}]", infoID);
			var controlInfoNode = controlInfosNode.SelectSingleNode(controlInfoFilter);
			if (controlInfoNode != null)
			{
				controlInfoNode.ParentNode.RemoveChild(controlInfoNode);
			}

			controlInfoNode = profile.CreateNode(System.Xml.XmlNodeType.Element, @"ControlInfo", null);
			// The xsi:type attribute is created in the XML Schema instance namespace so it
			// serializes with the xsi prefix.
			var typeAttribute = profile.CreateAttribute("xsi", "type", @"http://www.w3.org/2001/XMLSchema-instance");
			typeAttribute.Value = @"ControlInfo";
			controlInfoNode.Attributes.Append(typeAttribute);
			controlInfosNode.AppendChild(controlInfoNode);

			var string1 = $@"<ID>{infoID}</ID>";
			var controlInfoIDNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(string1)));
			controlInfoNode.AppendChild(controlInfoIDNode);

			// For menu and sequence actions the name is left empty with Source set to action
			// instead of copying infoName; the lookup must therefore run after those actions
			// exist.
			var nameStr = IsMenuOrSequenceButtonAction(profile, infoActionID) ? $@"<Name Source=""action""/>" : $@"<Name>{System.Security.SecurityElement.Escape(infoName)}</Name>";
			var controlInfoNameNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(nameStr)));
			controlInfoNode.AppendChild(controlInfoNameNode);

			// Every control info gets the same fixed Source and a 1 by 1 span.
			var string3 = @"<Source>qrc:/qt/qml/src/content/Controls/ButtonAction/ButtonAction.qml</Source>";
			var controlInfSourceNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(string3)));
			controlInfoNode.AppendChild(controlInfSourceNode);

			string string4 = @"<RowSpan>1</RowSpan>";
			var controlInfRowSpanNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(string4)));
			controlInfoNode.AppendChild(controlInfRowSpanNode);

			string string5 = @"<ColumnSpan>1</ColumnSpan>";
			var controlInfColumnSpanNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(string5)));
			controlInfoNode.AppendChild(controlInfColumnSpanNode);

			string string6 = $@"<ActionID>{infoActionID}</ActionID>";
			var controlInfoActionNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(string6)));
			controlInfoNode.AppendChild(controlInfoActionNode);
		}

		/// <summary>
		/// Removes the ControlInfo with this ID only while no Device control bank still lists a
		/// Control with the same ID, since infos can be referenced from several banks.
		/// </summary>
		internal static void RemoveControlInfo(this XmlUserProfile profile, string infoID)
		{
			var controlInfoFilter = string.Format(profile.XPathCustomFormatter, @"ControlInfos/ControlInfo[ID={0:V}]", infoID);
			var controlInfoNode = profile.DocumentElement.SelectSingleNode(controlInfoFilter);
			if (controlInfoNode != null)
			{
				var controlFilter = string.Format(profile.XPathCustomFormatter, @"Devices/Device/ControlBank/Control[ID={0:V}]", infoID);
				if (profile.DocumentElement.SelectSingleNode(controlFilter) != null)
				{
					return;
				}

				controlInfoNode.Prune();
			}
		}

		internal static void AddControlBank(this XmlUserProfile profile, string deviceID, string controlBank, bool isShared, UIButtonData[] buttons)
		{
			var devicesNode = profile.DocumentElement.SelectSingleNode("//Devices");
			if (devicesNode == null)
			{
				devicesNode = profile.CreateNode(System.Xml.XmlNodeType.Element, @"Devices", null);
				profile.DocumentElement.AppendChild(devicesNode);
			}

			// An unknown device gets a new node from CreateDeviceNode, appended under Devices.
			var deviceNode = profile.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{deviceID}']");
			if (deviceNode == null)
			{
				deviceNode = profile.CreateDeviceNode(deviceID);
				devicesNode.AppendChild(deviceNode);
			}

			var controlBankFilter = string.Format(XMLDocs.XPathCustomFormatter, @"ControlBank[ID={0:V}]", controlBank);
			var controlBankNode = deviceNode.SelectSingleNode(controlBankFilter);
			// Removing an existing bank with the same ID also drops its control infos no longer
			// referenced, before the buttons below add theirs again.
			if (controlBankNode != null)
			{
				profile.RemoveControlBankNode(controlBankNode);
			}

            // The bank named Default gets a Default attribute and the STR_DEFAULT_BUTTONBANK name;
            // any other bank uses its ID as both ID and Name.
            string createControlBank = controlBank == "Default"
				? "<ControlBank Default=\"true\"><ID>Default</ID><Name>STR_DEFAULT_BUTTONBANK</Name></ControlBank>"
                : string.Format("<ControlBank><ID>{0}</ID><Name>{0}</Name></ControlBank>", controlBank);
			string string1 = $"{createControlBank}";
			controlBankNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(string1)));
			deviceNode.AppendChild(controlBankNode);

			string string3 = @"<Enabled>true</Enabled>";
			var enabledNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(string3)));
			controlBankNode.AppendChild(enabledNode);

			string string4 = $@"<Shared>{isShared.ToXmlString()}</Shared>";
			var sharedNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(string4)));
			controlBankNode.AppendChild(sharedNode);

			// Buttons with a null or empty ActionID are skipped. Action Copy gives info ID
			// TouchCenter_Copy; two buttons with the same action share one rebuilt ControlInfo but
			// each add its own Control entry.
			foreach (var button in buttons)
			{
				var actionID = button.ActionID;
				if (!string.IsNullOrEmpty(actionID))
				{
					var infoID = "TouchCenter_" + actionID;
					var infoName = button.Text;
					profile.AddControlInfo(infoID, infoName, actionID);

					var controlINodeString = $@"<Control><ID>{infoID}</ID></Control>";
					var controlINode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(controlINodeString)));
					controlBankNode.AppendChild(controlINode);

					string rowSpan = @"<RowSpan>1</RowSpan>";
					var rowSpanNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(rowSpan)));
					controlINode.AppendChild(rowSpanNode);

					//currently always pup 1 in case of control banks placement and conversion
					string colSpan = $"<ColumnSpan>1</ColumnSpan>";
					var colSpanNode = profile.ReadNode(System.Xml.XmlReader.Create(new System.IO.StringReader(colSpan)));
					controlINode.AppendChild(colSpanNode);
				}
			}
		}

		internal static void RemoveControlBankNode(this XmlUserProfile profile, System.Xml.XmlNode controlBankNode)
		{
			// The control IDs are gathered from the bank before it is pruned.
			var controlNodes = controlBankNode.SelectNodes("Control/ID").Cast<System.Xml.XmlNode>();
			controlBankNode.Prune();
			// RemoveControlInfo keeps any info whose ID still appears in a Device control, so
			// these checks run only after the bank has been pruned.
			foreach (var controlNode in controlNodes)
			{
				// ControlInfos may be shared across devices and device banks, only remove if 
				// not used elsewhere.
				profile.RemoveControlInfo(controlNode.InnerText);
			}
		}
	}
}
