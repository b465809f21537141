/*
 * Edits a user profile held as an XML document: its button actions, device button banks, radial
 * menus, macro tables, control infos and author stamp. Action IDs are placed into XPath queries
 * through the profile's XPathCustomFormatter with the V format. Add methods create a missing
 * section, reuse an action found by ID, or parse a new one from an escaped XML string; the name
 * and image are then set through UpdateButtonActionUIData. Remove and replace methods find every
 * reference to an action in buttons, sequences, menus and control infos, and report whether any
 * matched. Both Save overloads first prune empty banks and devices and stamp author info, then
 * retry the write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Threading;
using System.Xml;

namespace BriteZa.SmartUi
{
	public class XmlUserProfile : XmlProfile
	{
		public XmlUserProfile()
			: base()
		{
		}
		
		/// <summary>
		/// A profile built from an existing declaration and root is never marked as a default
		/// profile.
		/// </summary>
		public XmlUserProfile(XmlNode xmlDeclaration, XmlElement documentElement, XmlNode cfgInfo = null)
			: base(xmlDeclaration, documentElement, cfgInfo)
		{
			this.Default = false;
		}
		
		public XmlUserProfile(XmlNode xmlDeclaration, XmlElement documentElement, string id, string @base, string name)
			: base(xmlDeclaration, documentElement, id, @base, name)
		{
			// A user profile must name the profile it is based on; a null or empty base throws
			// before Default is set.
			if (string.IsNullOrEmpty(@base))
				throw new ArgumentException("No base profile specified creating user profile");
			
			this.Default = false;
		}
		
		/// <summary>
		/// Builds a user profile over a base profile's root, using the ID under CfgProperties as
		/// both the new ID and the base. The base must have a CfgProperties element, and without an
		/// ID element the constructor throws.
		/// </summary>
		public static XmlUserProfile DeriveFromProfile(XmlProfile baseProfile)
		{
			XmlNode info = baseProfile.DocumentElement.SelectSingleNode("CfgProperties");
			
			string baseID = info.SelectSingleNode("ID")?.InnerText;
			string name = info.SelectSingleNode("Name")?.InnerText;

			var user = new XmlUserProfile(baseProfile.FirstChild, baseProfile.DocumentElement, baseID, baseID, name);

			return user;
		}

		/// <summary>
		/// Adds or refreshes an AppCommand action with the given ID; a null or empty ID does
		/// nothing. An action that already exists keeps its AppCmdID, and only its name and image
		/// change.
		/// </summary>
		public void AddAppCommandButtonAction(string actionID, string appCmdID, string actionLabel, MemoryStream image)
		{
			if (!string.IsNullOrEmpty(actionID))
			{
				XmlNode buttonActions = this.DocumentElement.SelectSingleNode("ButtonActions");
				if (buttonActions == null)
				{
					buttonActions = this.CreateNode(XmlNodeType.Element, "ButtonActions", null);
					this.DocumentElement.AppendChild(buttonActions);
				}
				// Looks only for AppCommand-type actions, so an action of another type with the
				// same ID does not count as a match.
				var actionFormat = string.Format(XPathCustomFormatter, "ButtonAction[@Type='AppCommand'][ID={0:V}]", actionID);
				var buttonAction = buttonActions.SelectSingleNode(actionFormat);
				if (buttonAction == null)
				{
					string xml = "<ButtonAction Type=\"AppCommand\">";
					// Values are escaped with SecurityElement.Escape so that characters such as <
					// or & in an ID or command cannot break the markup being parsed.
					xml += string.Format("<ID>{0}</ID><AppCmdID xml:space=\"preserve\">{1}</AppCmdID>", SecurityElement.Escape(actionID), SecurityElement.Escape(appCmdID));
					xml += "</ButtonAction>";
					// Whitespace is kept while reading so the xml:space="preserve" text of
					// AppCmdID survives parsing unchanged.
					var xmlReaderSettings = new XmlReaderSettings() { IgnoreWhitespace = false };
					using (var reader = XmlReader.Create(new StringReader(xml), xmlReaderSettings))
					{
						// ReadNode creates the element in this document, so it can be appended
						// without importing.
						buttonAction = ReadNode(reader);
						buttonActions.AppendChild(buttonAction);
					}
				}

				UpdateButtonActionUIData(buttonAction, actionLabel, image); // update the name and icon but not the action path as a user can change that

				// move the AppCmdID to the end so that it is the last child of the action
				var appCmdNode = buttonAction["AppCmdID"];
				buttonAction.RemoveChild(appCmdNode);
				buttonAction.AppendChild(appCmdNode);
			}
		}
		
		/// <summary>
		/// Adds or refreshes an Exe-type action; the executable and arguments are written only when
		/// the action is new, while the name and image are always updated.
		/// </summary>
		public void AddShellExecuteButtonAction(string actionID, string path, string args, string actionName, MemoryStream image)
		{
			if (!string.IsNullOrEmpty(actionID))
			{
				XmlNode buttonActions = this.DocumentElement.SelectSingleNode("ButtonActions");
				if (buttonActions == null)
				{
					buttonActions = this.CreateNode(XmlNodeType.Element, "ButtonActions", null);
					this.DocumentElement.AppendChild(buttonActions);
				}
				var actionFormat = string.Format(XPathCustomFormatter, "ButtonAction[@Type='Exe'][ID={0:V}]", actionID);
				var buttonAction = buttonActions.SelectSingleNode(actionFormat);
				if (buttonAction == null)
				{
					string xml = "<ButtonAction Type=\"Exe\">";
					xml += string.Format("<ID>{0}</ID><Executable>{1}</Executable>", SecurityElement.Escape(actionID), SecurityElement.Escape(path));
					// An empty or null argument string still writes an empty Arg element, so every
					// new Exe action has one.
					if (!string.IsNullOrEmpty(args))
						xml += string.Format("<Arg>{0}</Arg>", SecurityElement.Escape(args));
					else
						xml += "<Arg/>";
					xml += "</ButtonAction>";
					var xmlReaderSettings = new XmlReaderSettings() { IgnoreWhitespace = false };
					using (var reader = XmlReader.Create(new StringReader(xml), xmlReaderSettings))
					{
						buttonAction = ReadNode(reader);
						buttonActions.AppendChild(buttonAction);
					}
				}
				UpdateButtonActionUIData(buttonAction, actionName, image);
			}
		}

		/// <summary>
		/// Makes sure AuthorInfo holds DriverVersion, Created and LastChange. Created is stamped
		/// only when it is first made, while LastChange is restamped on every call.
		/// </summary>
		public void AddAuthorInfo()
		{
			var authorInfo = this.DocumentElement.SelectSingleNode("AuthorInfo");
			if (authorInfo == null)
			{
				authorInfo = this.CreateNode(XmlNodeType.Element, "AuthorInfo", null);
				this.DocumentElement.AppendChild(authorInfo);
			}
			var driverVersion = authorInfo.SelectSingleNode("DriverVersion");
			if (driverVersion == null)
			{
				driverVersion = this.CreateNode(XmlNodeType.Element, "DriverVersion", null);
				authorInfo.AppendChild(driverVersion);
			}
			// The driver version is copied from the service's state document when that path
			// exists; otherwise any previous value is left in place.
			var driverVersionInfoNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("_obviRoWinCoreInfo/Version");
			if (driverVersionInfoNode!= null)
			{
				driverVersion.InnerText = driverVersionInfoNode.InnerText;
			}
			
			var created = authorInfo.SelectSingleNode("Created");
			if (created == null)
			{
				created = this.CreateNode(XmlNodeType.Element, "Created", null);
				authorInfo.AppendChild(created);
				AddToolInfo(created);
			}
			var lastChange = authorInfo.SelectSingleNode("LastChange");
			if (lastChange == null)
			{
				lastChange = this.CreateNode(XmlNodeType.Element, "LastChange", null);
				// A new LastChange goes directly after Created, even when other children follow
				// it.
				authorInfo.InsertAfter(lastChange, created);
			}
			AddToolInfo(lastChange);
		}

		/// <summary>
		/// Fills or updates the Tool, Version, Date and User children of a Created or LastChange
		/// element, adding any that are missing.
		/// </summary>
		static void AddToolInfo(XmlNode node)
		{
			var tool = node.SelectSingleNode("Tool");
			if (tool == null)
			{
				tool = node.OwnerDocument.CreateNode(XmlNodeType.Element, "Tool", null);
				node.AppendChild(tool);
			}
			// Tool is the entry assembly's simple name.
			tool.InnerText = System.Reflection.Assembly.GetEntryAssembly().GetName().Name; // This is the name of the executable file.
			
			var version = node.SelectSingleNode("Version");
			if (version == null)
			{
				version = node.OwnerDocument.CreateNode(XmlNodeType.Element, "Version", null);
				node.AppendChild(version);
			}
			
			version.InnerText = "1.2.26329.184";
			
			var date = node.SelectSingleNode("Date");
			if (date == null)
			{
				date = node.OwnerDocument.CreateNode(XmlNodeType.Element, "Date", null);
				node.AppendChild(date);
			}

			// The date is taken in UTC.
			date.InnerText = DateTime.UtcNow.ToSystemTimeString();
			
			var user = node.SelectSingleNode("User");
			if (user == null)
			{
				user = node.OwnerDocument.CreateNode(XmlNodeType.Element, "User", null);
				node.AppendChild(user);
			}
			// The user ID from the user info document is preferred; the Windows user name is used
			// only when that node is absent.
			var userIdNode = XMLDocs.SelectSingleUserInfoNode("/UserInfo/User/ID");
			if (userIdNode == null)
			{
				user.InnerText = Environment.UserName;
			}
			else
			{
				user.InnerText = userIdNode.InnerText;
			}
		}

		/// <summary>
		/// Replace all of the actions of the given ID with the new action ID
		/// </summary>
		public bool ReplaceButtonOutputAction(string oldId, string newId)
		{
			// Button outputs and radial menu entries are both checked, and true is returned if
			// either had a match.
			bool foundSomething = false;
			
			var buttonOutNodes = this.DocumentElement.SelectNodes(
					string.Format(this.XPathCustomFormatter, "Devices/Device/ButtonBank/Button[Output/ActionID={0:V}]", oldId));
			if (buttonOutNodes != null)
			{
				foundSomething = buttonOutNodes.Count > 0;
				foreach (XmlNode buttonOutNode in buttonOutNodes)
				{
					// With a new ID the button is kept and repointed; with a null or empty one the
					// whole Button element is removed from its bank.
					if (!string.IsNullOrEmpty(newId))
					{
						buttonOutNode["Output"]["ActionID"].InnerText = newId;
					}
					else
					{
						//remove it if no new id is provided
						buttonOutNode.ParentNode.RemoveChild(buttonOutNode);
					}
				}
			}

			// now look for them in the radial menus
			var radialNodes = this.DocumentElement.SelectNodes(
				string.Format(this.XPathCustomFormatter, "Menus/Menu/Button/Output[ActionID={0:V}]/ActionID", oldId));
			if (radialNodes != null)
			{
				foundSomething |= radialNodes.Count > 0;
				foreach (XmlNode radialNode in radialNodes)
				{
					if (!string.IsNullOrEmpty(newId))
					{
						// Radial menu entries are never removed here; only the text of their
						// ActionID is replaced or blanked.
						radialNode.InnerText = newId;
					}
					else
					{
						//remove it if no new id is provided
						radialNode.InnerText = string.Empty;
					}
				}
			}
			
			return foundSomething;
		}

		/// <summary>
		/// Removes every direct child of the root except AppInfo and CfgProperties.
		/// </summary>
		public void RemoveAllSettings()
		{
			using (var nodes = this.DocumentElement?.SelectNodes("*[not(self::AppInfo) and not(self::CfgProperties)]"))
			{
				if (nodes != null)
				{
					foreach (XmlNode setting in nodes)
					{
						this.DocumentElement.RemoveChild(setting);
					}
				}
			}
		}
		
		/// <summary>
		/// Removes every reference to an action, not the action itself: bound buttons go, sequence
		/// steps go, and radial menu entries are blanked. Returns true if any reference was found.
		/// </summary>
		public bool RemoveButtonOutputAction(string action)
		{
			// find all of the references to this action before deleting it
			// buttons
			bool foundSomething = false;

			var buttonNodes = this.DocumentElement.SelectNodes(
					string.Format(this.XPathCustomFormatter, "Devices/Device/ButtonBank/Button[Output/ActionID={0:V}]", action));
			if (buttonNodes != null)
			{
				foundSomething = buttonNodes.Count > 0;
				// remove the button and the button bank if it has no buttons left
				foreach (XmlNode buttonNode in buttonNodes)
				{
					var buttonBank = buttonNode.ParentNode;
					buttonBank.RemoveChild(buttonNode);
					// A bank left with no Button element is removed as well.
					if (buttonBank["Button"] == null)
						buttonBank.ParentNode.RemoveChild(buttonBank);
				}
			}

			// sequences
			var sequenceActionNodes = this.DocumentElement.SelectNodes(
				string.Format(this.XPathCustomFormatter, "ButtonActions/ButtonAction/Sequence/ActionID[.={0:V}]", action));
			if (sequenceActionNodes != null)
			{
				foundSomething |= sequenceActionNodes.Count > 0;
				foreach (XmlNode sequenceAction in sequenceActionNodes)
				{
					sequenceAction.ParentNode.RemoveChild(sequenceAction);
				}
			}

			// radial menus
			var radialNodes = this.DocumentElement.SelectNodes(
				string.Format(this.XPathCustomFormatter, "Menus/Menu/Button/Output[ActionID={0:V}]/ActionID", action));
			if (radialNodes != null)
			{
				foundSomething |= radialNodes.Count > 0;
				foreach (XmlNode radialNode in radialNodes)
				{
					radialNode.InnerText = string.Empty;
				}
			}

			return foundSomething;
		}
		
		/// <summary>
		/// Points every control info bound to the action at the Driver_DevNull action with the
		/// STR_DRIVER_DEVNULL name. Returns true if any matched.
		/// </summary>
		public bool ReplaceControlInfoActionID(string actionID)
		{
			bool foundSomething = false;

			// replace actions for any control infos using this action with DevNull driver action
			XmlNodeList currNodes = this.DocumentElement.SelectNodes(
				string.Format(this.XPathCustomFormatter, "ControlInfos/ControlInfo[ActionID={0:V}]", actionID));
			if (currNodes != null)
			{
				foundSomething |= currNodes.Count > 0;
				foreach (XmlNode currNode in currNodes)
				{
					currNode["Name"].InnerText = "STR_DRIVER_DEVNULL";
					currNode["ActionID"].InnerText = "Driver_DevNull";
				}
			}

			return foundSomething;
		}

		/// <summary>
		/// Builds a new profile over this one's declaration and root with the cloned configuration
		/// fragment, which is emptied once the constructor has used it.
		/// </summary>
		public XmlUserProfile Clone()
		{
			XmlDocumentFragment cfgInfo = CloneCfgInfo();
			var clone = new XmlUserProfile(this.FirstChild, this.DocumentElement, cfgInfo);
			cfgInfo.RemoveAll();
			return clone;
		}
		
		public bool HasButtonActions()
		{
			// always support these features
			return true;
		}
		
		/// <summary>
		/// Appends an imported copy of each non-empty ButtonActions, Menus and MacroTable section
		/// of the other profile, even when this profile already has such a section. Button banks
		/// are merged per device, and a bank whose ID already exists on the matching device is
		/// skipped.
		/// </summary>
		public void CopyButtonActions(XmlUserProfile other)
		{
			// for each button action, add if not exists
			XmlNodeList sourceNodes = other.DocumentElement.SelectNodes("ButtonActions");
			foreach (XmlNode actionsBank in sourceNodes)
			{
				if (actionsBank.HasChildNodes)
					this.DocumentElement.AppendChild(this.ImportNode(actionsBank, true));
			}

			// for each menu, add if not exists
			sourceNodes = other.DocumentElement.SelectNodes("Menus");
			foreach (XmlNode menusBank in sourceNodes)
			{
				if (menusBank.HasChildNodes)
					this.DocumentElement.AppendChild(this.ImportNode(menusBank, true));
			}

			// for each MacroTable, add if not exists
			sourceNodes = other.DocumentElement.SelectNodes("MacroTable");
			foreach (XmlNode macroTable in sourceNodes)
			{
				if (macroTable.HasChildNodes)
					this.DocumentElement.AppendChild(this.ImportNode(macroTable, true));
			}

			// for each device button bank, add if not exists
			sourceNodes = other.DocumentElement.SelectNodes("Devices/Device/ButtonBank");
			if (sourceNodes.Count > 0)
			{
				// Each source bank's device and the bank itself must have an ID child, because
				// both are read without null checks.
				XmlNode devices = this.DocumentElement.SelectSingleNode("Devices");
				if (devices == null)
				{
					// add device section
					devices = this.DocumentElement.AppendChild(this.CreateNode(
						XmlNodeType.Element, "Devices", null));
				}
				foreach (XmlNode bank in sourceNodes)
				{
					if (bank.HasChildNodes)
					{
						var otherDeviceID = bank.ParentNode.SelectSingleNode("ID");

						// does this device exist in the local document?
						var device = DocumentElement.SelectSingleNode(
							string.Format(XPathCustomFormatter, "Devices/Device[ID={0:V}]", otherDeviceID.InnerText));
						if (device == null)
						{
							device = devices.AppendChild(this.CreateNode(
								XmlNodeType.Element, "Device", null));
							device.AppendChild(ImportNode(otherDeviceID, true));
						}
						else {
							// we need to write the new button bank before the sub-device banks
							devices.PrependChild(device);
						}

						// does the bank exist in the local document?
						var otherBankID = bank.SelectSingleNode("ID");

						var retNode = device.SelectSingleNode(
							string.Format(XPathCustomFormatter, "ButtonBank[ID={0:V}]", otherBankID.InnerText));
						if (retNode == null)
						{
							device.AppendChild(this.ImportNode(bank, true));
						}
					}
				}
				// If every source bank was empty, a Devices section made above is left empty and
				// is removed again here.
				if (!devices.HasChildNodes)
				{
					devices.ParentNode.RemoveChild(devices);
				}
			}
		}
		
		/// <summary>
		/// Deletes all device button banks and every Menus, ButtonActions and MacroTable section,
		/// so the profile keeps no button mappings.
		/// </summary>
		public void RemoveAllButtonActions()
		{
			//try removing all instances of device button banks, menus, buttonactions 
			//and any other contents that may affect us
			var buttonNodes = this.DocumentElement.SelectNodes("Devices/Device/ButtonBank");
			foreach (XmlNode node in buttonNodes)
			{
				node.ParentNode.RemoveChild(node);
			}

			buttonNodes = this.DocumentElement.SelectNodes("Menus");
			foreach (XmlNode node in buttonNodes)
			{
				node.ParentNode.RemoveChild(node);
			}

			buttonNodes = this.DocumentElement.SelectNodes("ButtonActions");
			foreach (XmlNode node in buttonNodes)
			{
				node.ParentNode.RemoveChild(node);
			}

			buttonNodes = this.DocumentElement.SelectNodes("MacroTable");
			foreach (XmlNode node in buttonNodes)
			{
				node.ParentNode.RemoveChild(node);
			}
		}

		/// <summary>
		/// Removes a non-sequence action by ID only if nothing still uses it. The checks cover
		/// button outputs, control infos, menu button outputs and any existing menu named by the
		/// action's MenuID.
		/// </summary>
		public void RemoveButtonAction(string action)
		{
			var retNode = this.DocumentElement.SelectSingleNode(
				string.Format(this.XPathCustomFormatter, "ButtonActions/ButtonAction[not(@Type='Sequence')][ID={0:V}]", action));
			if (retNode != null)
			{
				// don't remove if button actions still referenced
				if (this.DocumentElement.SelectSingleNode(
					string.Format(this.XPathCustomFormatter, "Devices/Device/ButtonBank/Button/Output[ActionID={0:V}]", action)) != null
				|| this.DocumentElement.SelectSingleNode(
					string.Format(this.XPathCustomFormatter, "ControlInfos/ControlInfo[ActionID={0:V}]", action)) != null
				|| this.DocumentElement.SelectSingleNode(
					string.Format(this.XPathCustomFormatter, "Menus/Menu/Button/Output[ActionID={0:V}]", action)) != null)
				{
					return;
				}
				// don't remove if radial menus still referenced
				var menuID = retNode.SelectSingleNode("MenuID")?.InnerText;
				if (!string.IsNullOrEmpty(menuID))
				{
					if (this.DocumentElement.SelectSingleNode(
						string.Format(this.XPathCustomFormatter, "Menus/Menu[ID={0:V}]", menuID)) != null)
					{
						return;
					}
				}
				retNode.Prune();
			}
		}

		/// <summary>
		/// Tries every action that has an ID; RemoveButtonAction keeps those still referenced, and
		/// sequence actions are never matched by its query.
		/// </summary>
		public void RemoveOrphanedButtonActions()
		{
			var actionNodes = this.DocumentElement.SelectNodes("ButtonActions/ButtonAction[ID]");
			foreach (XmlNode actionNode in actionNodes)
			{
				this.RemoveButtonAction(actionNode["ID"].InnerText);
			}
		}

		/// <summary>
		/// Cleanup and author stamping run once, then the write is tried up to 10 times, 50 ms
		/// apart, while IOException occurs. The tenth failure reaches the caller.
		/// </summary>
		public override void Save(string filename) 
		{
			PreSaveCleanup();
			for (int i = 0; i < 10; i++)
			{
				try
				{
					base.Save(filename);
				}
				catch (System.IO.IOException e) when (i < 9)
				{
					Log.Message($"IOException: {e.Message} Sleeping for 50ms and trying again.", true);
					// try again in a while
					Thread.Sleep(50);
					continue;
				}
				break;
			}
		}

		/// <summary>
		/// Same cleanup and retry as the file-name overload, but writing to an XmlWriter.
		/// </summary>
		public override void Save(XmlWriter w)
		{
			PreSaveCleanup();
			for (int i = 0; i < 10; i++)
			{
				try
				{
					base.Save(w);
				}
				catch (System.IO.IOException e) when (i < 9)
				{
					Log.Message($"IOException: {e.Message} Sleeping for 50ms and trying again.", true);
					// try again in a while
					Thread.Sleep(50);
					continue;
				}
				break;
			}
		}

		/// <summary>
		/// Removes banks that hold only their ID, or only an ID and a Name. For example, a bank
		/// with just ID and Name children has a count of 2 and is removed.
		/// </summary>
		public void RemoveEmptyButtonBanks()
		{
			var nodes = this.DocumentElement.SelectNodes("Devices/Device/ButtonBank[ID]");
			if (nodes != null)
			{
				foreach (XmlNode node in nodes)
				{
					var count = node.ChildNodes.Count;
					// Counts all child nodes, including comments or text, so a bank with any other
					// content is kept.
					if (count == 1 || (count == 2 && node["Name"] != null))
					{
						node.ParentNode.RemoveChild(node);
					}
				}
			}
		}
		/// <summary>
		/// Control banks are removed only when their ID is their single child; a Name does not make
		/// them count as empty.
		/// </summary>
		public void RemoveEmptyControlBanks()
		{
			var nodes = this.DocumentElement.SelectNodes("Devices/Device/ControlBanks/ControlBank[ID]");
			if (nodes != null)
			{
				foreach (XmlNode node in nodes)
				{
					var count = node.ChildNodes.Count;
					if (count == 1)
					{
						node.ParentNode.RemoveChild(node);
					}
				}
			}
		}

		/// <summary>
		/// Removes devices that hold only an ID, or an ID and a Name, then any Devices section left
		/// with no children.
		/// </summary>
		public void RemoveEmptyDevices()
		{
			var nodes = this.DocumentElement.SelectNodes("Devices/Device[ID]");
			if (nodes != null)
			{
				foreach (XmlNode node in nodes)
				{
					var count = node.ChildNodes.Count;
					if (count == 1 || (count == 2 && node["Name"] != null))
					{
						node.ParentNode.RemoveChild(node);
					}
				}
			}

			nodes = this.DocumentElement.SelectNodes("Devices");
			if (nodes != null)
			{
				foreach (XmlNode node in nodes)
				{
					if (!node.HasChildNodes)
					{
						node.ParentNode.RemoveChild(node);
					}
				}
			}
		}

		/// <summary>
		/// Updates the name and image of an action of any type found by ID; an unknown ID changes
		/// nothing.
		/// </summary>
		public void UpdateButtonActionUIData(string actionID, string actionName, MemoryStream image)
		{
			var actionNode = this.DocumentElement.SelectSingleNode(
				string.Format(this.XPathCustomFormatter, "ButtonActions/ButtonAction[ID={0:V}]", actionID));
			if (actionNode != null)
			{
				UpdateButtonActionUIData(actionNode, actionName, image);
			}
		}

		/// <summary>
		/// Returns the translated names of the sequence actions that contain the action as a step,
		/// or null rather than an empty list when none do. Each matching sequence needs a Name
		/// element.
		/// </summary>
		public List<String> FindMacroUsage(string actionId)
		{
			List<String> sequences = null;

			// Find all of the macros that include this action.
			var sequencesWithAction = string.Format(this.XPathCustomFormatter,
				"ButtonActions/ButtonAction[@Type='Sequence'][Sequence/ActionID={0:V}]", actionId);
			var sequenceNodes = this.DocumentElement.SelectNodes(sequencesWithAction);
			if ((sequenceNodes?.Count ?? 0) > 0)
			{
				sequences = new List<string>();
				foreach (XmlNode sequenceNode in sequenceNodes)
				{
					sequences.Add(EmbeddedResources.Translate(sequenceNode["Name"].InnerText));
				}
			}

			return sequences;
		}

		/// <summary>
		/// Returns the translated names of radial menus with a button bound to the action, or null
		/// when there are none.
		/// </summary>
		public List<String> FindRadialMenuUsage(string actionId)
		{
			List<String> menuNames = null;

			// Find all of the radial menus that include this action.
			var menusWithAction = string.Format(this.XPathCustomFormatter,
				"Menus/Menu[@Type='Radial'][Button/Output/ActionID={0:V}]", actionId);
			var menuNodes = this.DocumentElement.SelectNodes(menusWithAction);
			if ((menuNodes?.Count ?? 0) > 0)
			{
				menuNames = new List<string>();
				foreach (XmlNode menuNode in menuNodes)
				{
					menuNames.Add(EmbeddedResources.Translate(menuNode["Name"].InnerText));
				}
			}

			return menuNames;
		}

		/// <summary>
		/// Prunes the action's step from every Sequence-type action and returns whether any step
		/// was found. This query uses the static XMLDocs formatter instead of the instance one.
		/// </summary>
		public bool RemoveSequenceAction(string actionId)
		{
			bool foundSequence = false;

			// Find all of the macros that include this action.
			var sequencesWithAction = string.Format(XMLDocs.XPathCustomFormatter,
				"ButtonActions/ButtonAction[@Type='Sequence']/Sequence/ActionID[.={0:V}]", actionId);
			var sequenceNodes = this.DocumentElement.SelectNodes(sequencesWithAction);
			if ((sequenceNodes?.Count ?? 0) > 0)
			{
				foundSequence = true;
				// remove them
				foreach (XmlNode actionNode in sequenceNodes)
				{
					actionNode.Prune();
				}
			}

			return foundSequence;
		}

		/// <summary>
		/// Sets the action's Name only when a non-empty name is given, and its Image only when an
		/// image stream is given.
		/// </summary>
		void UpdateButtonActionUIData(XmlNode actionNode, string actionName, MemoryStream image)
		{
			if (!string.IsNullOrEmpty(actionName))
			{
				var nameNode = actionNode["Name"];
				if (nameNode == null)
				{
					nameNode = CreateElement("Name");
					actionNode.AppendChild(nameNode);
				}
				nameNode.InnerText = actionName;
			}

			if (image != null)
			{
				var imageNode = actionNode["Image"];
				// The image bytes are written as base64 on a single line, since
				// Base64FormattingOptions.None adds no line breaks.
				var xml = string.Format(
					"<Image Type=\"Data\"><Data encoding=\"base64\">{0}</Data></Image>",
					Convert.ToBase64String(image.ToArray(), Base64FormattingOptions.None));
				var xmlReaderSettings = new XmlReaderSettings() { IgnoreWhitespace = false };
				using (var reader = XmlReader.Create(new StringReader(xml), xmlReaderSettings))
				{
					var newNode = ReadNode(reader);
					// Replacing an existing Image keeps it in the same place among the action's
					// children; a new one is appended at the end.
					if (imageNode != null)
					{
						actionNode.ReplaceChild(newNode, imageNode);
					}
					else
					{
						actionNode.AppendChild(newNode);
					}
				}
			}
		}

		/// <summary>
		/// Banks are pruned before devices so a device that became empty through bank removal is
		/// removed in the same pass, and author info is stamped last.
		/// </summary>
		private void PreSaveCleanup()
		{
			RemoveEmptyButtonBanks();
			RemoveEmptyControlBanks();
			RemoveEmptyDevices();

			AddAuthorInfo();
		}
	}
}
