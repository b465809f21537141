/*
 * Builds the command tree that a flyout tree view shows, turning XML profiles, the base
 * configuration, application command sets, file associations and running processes into category
 * and command nodes. AddCommandsFromProfiles drives the main path: UI/ButtonFlyouts sections are
 * merged from the base document and each profile, then profile deletions are applied, then
 * old-style ButtonActions and MacroTable entries fill any gaps, and finally the add-new entries
 * for macros and radial menus are added. The ButtonActionTypeInfo table is the shared map from an
 * action type to the ID and caption of its top-level category, and every get-or-create category
 * helper reads it. Node names act as keys throughout, so lookups, duplicate checks and
 * replacements all compare Name. The add-new entries carry dialog delegates that create a node,
 * insert it into its category and re-sort it.
 */
namespace BriteZa.SmartUi
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using System.Xml;
	using BriteZa;
	using BriteZa.Win32;

	internal static class ButtonActionCollection
	{
		#region Data Members & Class Constructor

		/// <summary>
		/// Each constant is both the Name of an add-new node and the resource key for its text; the
		/// AddNew*Node methods check for this Name, so a category holds at most one such node.
		/// </summary>
		private const string AddNewMacroName = "NewMacro";
		private const string AddStartApplicationName = "NewApplication";
		private const string AddNewRadialMenuName = "NewRadialMenu";

		/// <summary>
		/// Maps a ButtonAction Type attribute to the top-level category it is filed under. Several
		/// types share one category ID: "V3DCMD", "S3DM" and "Driver" all land in "UI_obviRo", and
		/// "Applications" and "DefaultApps" both resolve to "UI_Applications", so the default-apps
		/// and running-apps helpers fill the same node. Entries with null Text show the application
		/// name instead of a fixed resource string.
		/// </summary>
		private static readonly Dictionary<string, CategoryInfo> ButtonActionTypeInfo = new Dictionary<string, CategoryInfo>
		{
			{"AppCommand", new CategoryInfo{ ID = "UI_AppCommand", Text = null }},
			{"App", new CategoryInfo{ ID = "UI_AppDll", Text = null }},
			{"DLL", new CategoryInfo{ ID = "UI_AppDll", Text = null }},
			{"V3DCMD", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"S3DM", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"MotionMacro", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"AxisFilter", new CategoryInfo{ ID = "UI_obviRo_MotionFilters", Text = "STR_UI_OBVIRO_MOTIONFILTERS" }},
			{"Mouse", new CategoryInfo{ ID = "UI_Mouse", Text = "STR_UI_MOUSE" }},
			{"Keyboard", new CategoryInfo{ ID = "UI_Keyboard", Text = "STR_UI_KEYBOARD" }},
			{"Macro", new CategoryInfo{ ID = "UI_Macros", Text = "STR_UI_MACROS" }},
			{"Driver_Other", new CategoryInfo{ ID = "UI_obviRo_Utilities", Text = "STR_UI_OBVIRO_UTILITIES" }},
			{"Driver", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"ButtonBank", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"AxisBank", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"ApplicationBank", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"Menu", new CategoryInfo{ ID = "UI_RadialMenus", Text = "STR_UI_RADIALMENUS" }},
			{"Exe", new CategoryInfo{ ID = "UI_Applications", Text = "STR_UI_APPLICATIONS" }},
			{"Joystick", new CategoryInfo{ ID = "UI_Joystick", Text = "STR_UI_JOYSTICK" }},
			{"Applications", new CategoryInfo{ ID = "UI_Applications", Text = "STR_UI_APPLICATIONS" }},
			{"DefaultApps", new CategoryInfo { ID = "UI_Applications", Text = "STR_UI_APPLICATIONS" } },
			{"DriverFunction", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"ShellExecuteEx", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"ProtocolHandler", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"Association", new CategoryInfo{ ID = "UI_obviRo", Text = "STR_UI_OBVIRO" }},
			{"Sequence", new CategoryInfo{ ID = "UI_Macros", Text = "STR_UI_MACROS" }},
		};

		/// <summary>
		/// Pairs a category node Name with the resource key for its caption.
		/// </summary>
		private sealed class CategoryInfo
		{
			public string ID { get; set; }
			private string text;

			/// <summary>
			/// Translates on every read rather than once, so the caption follows the current
			/// ApplicationName. Null or empty text falls back to the translated application name,
			/// which is how the "AppCommand", "App" and "DLL" categories are titled.
			/// </summary>
			public string Text
			{
				get
				{ return String.IsNullOrEmpty(this.text) ? EmbeddedResources.Translate( App.ViewModel.ApplicationName) : EmbeddedResources.Translate( this.text); }
				set { this.text = value; }
			}
		}

		#endregion

		/// <summary>
		/// The add-new entries are added after the profile pass, each only if its Name is absent
		/// from its category. With no XmlProfiles only those entries are added, and the base
		/// configuration is not read at all.
		/// </summary>
		public static void AddCommandsFromProfiles(this CommandTreeView treeView)
		{
			var scb = treeView.Nodes;
			if (treeView.XmlProfiles != null)
				AddCommandsFromProfiles(scb, (List<XmlProfile>)treeView.XmlProfiles);
			AddNewMacroNode(scb);
			AddNewRadialMenuNode(scb);
		}

		/// <summary>
		/// Fills the shared Applications category from file associations. An association with an
		/// Application path becomes an ExeCommandNode keyed by ExeCommandNode.ID of that path; one
		/// with only an AppUserModelID becomes a WindowsAppCommandNode keyed by that ID; one with
		/// neither is skipped. An entry whose key is already in the category is skipped, so
		/// repeating the call with the same list adds nothing. Each entry has its own try block: a
		/// Win32Exception is logged, any other exception drops just that entry.
		/// </summary>
		public static void AddDefaultApplications(this ITreeView treeView, List<Association> associations)
		{
			try
			{
				// Always add...
				treeView.Nodes.AddNewApplicationNode();

				// but then return if empty list...
				if (associations == null || associations.Count == 0)
					return;

				// and, finally, process the list...
				var category = treeView.Nodes.GetDefaultAppsCategoryNode();
				foreach (var association in associations)
				{
					// Add exe in No Process Mode
					try
					{
						var associationName = association.FriendlyName;
						if (!String.IsNullOrEmpty(association.Application))
						{
							string applicationId = ExeCommandNode.ID(association.Application);
							if (
								category.Find(delegate(CustomTreeNode x)
								{
									return x.Name == applicationId;
								}) != null)
								continue;

							var commandNode = new ExeCommandNode
							{
								Name = applicationId,
								Text = associationName,
								Path = association.Application,
								DescriptionText = association.Application,
								SiImage = SiImage.FromFile(association.Application, 0),
								ReadOnly = true
							};

							category.Add(commandNode);
						}
						else
						if (!String.IsNullOrEmpty(association.AppUserModelID))
						{
							string applicationId = association.AppUserModelID;
							if (
								category.Find(delegate(CustomTreeNode x)
								{
									return x.Name == applicationId;
								}) != null)
								continue;

							var commandNode = new WindowsAppCommandNode
							{
								Name = applicationId,
								Text = associationName,
								DescriptionText = association.AppUserModelID,
								SiImage = SiImage.FromFile(association.AppIconReference, 0),
								AppUserModelID = association.AppUserModelID,
								ReadOnly = true
							};

							category.Add(commandNode);
						}
					}
					catch (Win32Exception e)
					{
						Log.Message(e.Message, true);
					}
					catch (Exception)
					{
					}
				}
				// Sorting happens once after every entry is in, not per insert.
				category.Sort();
			}
			catch (Win32Exception e)
			{
				Log.Message(e.Message, true);
			}
		}

		/// <summary>
		/// Lists processes that own a main window and adds each one's executable to the
		/// Applications category, skipping executables already present by ExeCommandNode.ID. Only
		/// the process enumeration runs on the thread pool; node creation happens after the await.
		/// Unlike AddDefaultApplications, this does not sort the category.
		/// </summary>
		public static async Task AddRunningApplicationsAsync(this ITreeView treeView)
		{
			try
			{
				var list = await Task.Run(() => Process.GetProcesses().Where(x => x.MainWindowHandle != IntPtr.Zero).ToList());
				if (list == null || list.Count == 0)
					return;

				var category = treeView.Nodes.GetApplicationsCategoryNode();
				foreach (var process in list)
				{
					try
					{
						// Reading MainModule throws Win32Exception for processes this one cannot
						// inspect; that is logged and the loop moves on to the next process.
						string applicationId = ExeCommandNode.ID(process.MainModule.FileName);
						if (
							category.Find(delegate(CustomTreeNode x)
							{
								return x.Name == applicationId;
							}) != null)
							continue;

						var fileVersion = FileVersionInfo.GetVersionInfo(process.MainModule.FileName);
						string appName = fileVersion.FileDescription;
						// A missing FileDescription, or one that is really a file name (contains
						// ".exe" or ".EXE"), falls back to the process name, e.g. a description
						// "tool.exe" for process "tool" shows as "tool".
						if (String.IsNullOrEmpty(appName) || appName.Contains(".exe") || appName.Contains(".EXE"))
							appName = process.ProcessName;
						var icon = Icon.ExtractAssociatedIcon(process.MainModule.FileName).ToBitmap();
						category.Add(
							new ExeCommandNode
							{
								Name = applicationId,
								Text = appName,
								Path = process.MainModule.FileName,
								DescriptionText = process.MainWindowTitle,
								SiImage = SiImage.FromImage(icon),
								ReadOnly = true
							});
					}
					catch (Win32Exception e)
					{
						Log.Message(e.Message, true);
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Win32Exception e)
			{
				Log.Message(e.Message, true);
			}
		}

		/// <summary>
		/// Drops the whole application-command category ("UI_AppCommand") from the top level,
		/// undoing AddCommandsFromApplication; nothing happens when it is absent.
		/// </summary>
		public static void RemoveCommandsFromApplication(this ITreeView treeView)
		{
			var appCategory = ButtonActionTypeInfo["AppCommand"];
			var category = treeView.Nodes[appCategory.ID] as CategoryNode;
			if (category != null)
				treeView.Nodes.Remove(category);
		}

		/// <summary>
		/// Adds the commands of one button bank under a top-level category titled with the
		/// application name. The new-style source is the AppCommandsExt ActionSet whose ID equals
		/// buttonBank, plus the shared "BriteZaCommonButtonActions" set; the old-style source,
		/// ButtonActions of Type AppCommand in the main documents, is gathered only when
		/// AppCommandsExt has no root element and used only when no ActionSet was found. Nothing is
		/// created when both sources are empty.
		/// </summary>
		public static void AddCommandsFromApplication(this ITreeView treeView, string buttonBank)
		{
			// FIRST find new-style AppCommand/ActionSet node
			if (String.IsNullOrEmpty(buttonBank))
				return;

			var buttonActionList = new List<XmlNode>();
			if (XMLDocs.AppCommandsExt?.DocumentElement == null)
				buttonActionList.AddRange(XMLDocs.SelectNodes( "/AppCfg/ButtonActions/ButtonAction[@Type='AppCommand']"));

			var actionSetList = new List<XmlNode>();
			
			var actionSetNode = XMLDocs.AppCommandsExt?.DocumentElement?.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "//AppCommands/ActionSet[ID={0:V}]", buttonBank));
			if (actionSetNode != null)
				actionSetList.Add(actionSetNode);

			// Skipping the common set when it is itself the requested bank keeps it from entering
			// actionSetList twice.
			if (buttonBank != "BriteZaCommonButtonActions")
			{
				actionSetNode = XMLDocs.AppCommandsExt?.DocumentElement?.SelectSingleNode("//AppCommands/ActionSet[ID='BriteZaCommonButtonActions']");
				if (actionSetNode != null && actionSetNode != null)
					actionSetList.Add(actionSetNode);
			}

			if (actionSetList.Count == 0 && buttonActionList.Count == 0)
				return;

			var appCategory = ButtonActionTypeInfo["AppCommand"];
			var collection = treeView.Nodes;
			var category = collection[appCategory.ID] as CategoryNode;
			if (category == null)
			{
				// Created on first use and reused afterwards, so repeated calls merge into the
				// same node; RemoveCommandsFromApplication is what clears it.
				category = new CategoryNode {Name = appCategory.ID, Text = App.ViewModel.ApplicationName};
				collection.Add(category);
			}
			if (actionSetList.Count  > 0)
			{
				// Counts distinct Category IDs across all chosen ActionSets to pick the layout.
				// Exactly one distinct ID means its contents go straight into the top category
				// with no extra level, e.g. two sets that both use only ID "Edit" give one flat
				// list. Two or more IDs each get their own sub-category node, shared when the same
				// ID appears in both sets.
				var distinctCategoryIds = new List<string>();
				foreach (var entry in actionSetList)
				{
					var allCategories = entry.SelectNodes("Category/ID");
					foreach (XmlNode xmlNode in allCategories)
					{
						if (!distinctCategoryIds.Contains(xmlNode.InnerText))
							distinctCategoryIds.Add(xmlNode.InnerText);
					}
				}

				var distinctCount = distinctCategoryIds.Count;
				foreach (var entry in actionSetList)
				{
					foreach (XmlNode childNode in entry.ChildNodes)
					{
						// Only Category elements with children count as categories; ButtonAction
						// elements directly under the ActionSet are added to the top category
						// itself, and any other child is ignored.
						if (childNode.Name == "Category" && childNode.HasChildNodes)
						{
							if (distinctCount == 1)
								category.FillCategoryExt(childNode);
							else
							{
								var nextCategoryNode = category[childNode["ID"].InnerText] as CategoryNode;
								if (nextCategoryNode == null)
								{
									nextCategoryNode = new CategoryNode { Name = childNode["ID"].InnerText, Text = childNode["Name"].InnerText };
									category.Add(nextCategoryNode);
								}
								nextCategoryNode.FillCategoryExt(childNode);
							}
						}
						else if (childNode.Name == "ButtonAction")
							category.AddButtonActionExt(childNode);
					}
				}
			}
			else
			{
				// Old-style action list for backwards compatibility
				foreach (XmlNode buttonAction in buttonActionList)
					category.AddButtonActionExt(buttonAction);
			}
		}

		/// <summary>
		/// Resolves a button action's icon by trying, in order: a cached AppImagesExt image matched
		/// on AppCmdID; the action's own Image element, either through a Source reference resolved
		/// with ResolveCurie or as inline image data; the Image of the Menu whose ID matches
		/// MenuID; and the shell icon registered for its Assoc or Protocol value. Once an Image
		/// element exists, the menu and shell steps are not tried even if it yields nothing.
		/// Returns null for a null action or when no step gives an image.
		/// </summary>
		public static SiImage GetButtonActionImage(XmlNode buttonAction)
		{
			if (buttonAction == null)
				return null;

			SiImage image = null;

			// Check cached icons for app commands first.
			var appCmdId = buttonAction["AppCmdID"]?.InnerText;
			if (!string.IsNullOrEmpty(appCmdId))
			{
				// Any NullReferenceException while reading the cache is ignored and the lookup
				// moves on to the action's own elements.
				try
				{
					if (XMLDocs.AppImagesExt?.DocumentElement != null)
					{
						image = SiImage.FromXPath(XMLDocs.AppImagesExt.DocumentElement, string.Format(XMLDocs.XPathCustomFormatter, "AppImages/AppImage[AppCmdID={0:V}]/Image", appCmdId));
						if (image != null)
							return image;
					}
				}
				catch (NullReferenceException)
				{
				}
			}

			var imageElement = buttonAction["Image"];
			if (imageElement != null)
			{
				try
				{
					// Image in any format
					var sourceElement = imageElement.SelectSingleNode("Source");
					if (sourceElement != null)
					{
						var uri = ExtensionMethods.ResolveCurie(sourceElement);
						image = SiImage.FromUri(uri);
					}
					// XML Resource, but still an Image
					else
					{
						try
						{
							image = SiImage.FromXPath(imageElement, ".");
						}
						catch (NullReferenceException)
						{
						}
					}
				}
				catch (NullReferenceException)
				{
					// Reached when reading a Source-based Image throws NullReferenceException; the
					// message names the source document and the element's text, and image stays
					// null.
					Log.MessageAsync("Syntax error in " + buttonAction.BaseURI + (imageElement.InnerText != null ? ": " + imageElement.InnerText : string.Empty));
				}
			}
			else
			{
				var menuNode = buttonAction["MenuID"];
				if (menuNode != null)
				{
					// If this is a Menu use the image from its MenuDefinition element.
					string xpath = string.Format(XMLDocs.XPathCustomFormatter, "/*/Menus/Menu[ID={0:V}]/Image", menuNode.InnerText);
					imageElement = (XmlElement)XMLDocs.SelectSingleNode( xpath);
					if (imageElement != null)
					{
						image = SiImage.FromXPath(imageElement, ".");
					}
				}
				else
				{
					// Use the icon for a registered Protocol. I don't think that 
					// we need to check for Association extension as the Protocol
					// icon will be different for association extensions vs. handlers.
					var actionElement = buttonAction["Assoc"] ?? buttonAction["Protocol"];
					// An action with no Image, MenuID, Assoc or Protocol has no image source left.
					if (actionElement == null)
						return null;

					var assocString = actionElement.InnerText;

					// The buffer holds 512 characters and size passes that capacity in;
					// AssocQueryString writes a length back into size, so it is reset before the
					// second call. AppIconReference is tried first and DefaultIcon only when that
					// fails; if both fail no image is returned.
					var iconLocation = new StringBuilder(512);
					uint size = (uint)iconLocation.Capacity;
					var result = Shlwapi.AssocQueryString(AssocF.NoTruncate | AssocF.RemapRunDll, AssocStr.AppIconReference, assocString, "open", iconLocation, ref size);
					if (result != ErrorCode.Success)
					{
						size = (uint)iconLocation.Capacity;
						result = Shlwapi.AssocQueryString(AssocF.NoTruncate | AssocF.RemapRunDll, AssocStr.DefaultIcon, assocString, "open", iconLocation, ref size);
						if (result != ErrorCode.Success)
							return null;
					}

					string file = iconLocation.ToString();
					image = SiImage.FromFile(file, 0);
				}
			}

			return image;
		}

		/// <summary>
		/// Returns the Name text of the ActionSet whose ID is buttonBank; null when AppCommandsExt
		/// is not loaded, the set does not exist or it has no Name.
		/// </summary>
		public static string GetButtonBankName(string buttonBank)
		{
			return XMLDocs.AppCommandsExt?.DocumentElement?.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "//AppCommands/ActionSet[ID={0:V}]/Name", buttonBank))?.InnerText;
		}

		#region Ortho Commands Helpers

		/// <summary>
		/// Adds the full definition behind a flyout ButtonAction reference, which carries only an
		/// ID. The definition is found in the loaded documents' ButtonActions by that ID; because
		/// the XPath selects its Name child, a definition without a Name counts as absent and
		/// nothing is added.
		/// </summary>
		private static void AddButtonActionFromUISection(this CustomTreeNodeCollection collection, XmlNode buttonActionNode, bool readOnly)
		{
			// We only want to add actions for button actions that exist
			// in the ButtonActions element.
			var xpath = string.Format(XMLDocs.XPathCustomFormatter, "//ButtonActions/ButtonAction[ID={0:V}]/Name", buttonActionNode["ID"].InnerText);
			var definition = XMLDocs.SelectSingleNode(xpath);
			if (definition == null)
				return;
			AddButtonAction(collection, definition.ParentNode, readOnly);
		}

		// Supports the operation "delete" in a user button profile
		private static void DeleteButtonActionFromUISection(this CustomTreeNodeCollection collection, XmlNode buttonActionNode, bool readOnly)
		{

			// Operation is compared in lower case, so "Delete" and "DELETE" also match; a
			// reference with no Operation, or any other value, changes nothing. The definition is
			// looked up the same way as when adding, so an ID without a named definition is not
			// removed.
			var operation = buttonActionNode.Attributes["Operation"] != null ? buttonActionNode.Attributes["Operation"].Value.ToLower() : String.Empty;
			if (operation == "delete")
			{
				var xpath = string.Format(XMLDocs.XPathCustomFormatter, "//ButtonActions/ButtonAction[ID={0:V}]/Name", buttonActionNode["ID"].InnerText);
				var definition = XMLDocs.SelectSingleNode(xpath);
				if (definition == null)
					return;
				DeleteButtonAction(collection, definition.ParentNode, readOnly);
			}
		}
		/// <summary>
		/// Builds the tree node for a ButtonAction definition and puts it in the collection,
		/// replacing any node of the same Name. The node class follows Type: Menu gives a
		/// RadialMenuNode, Macro and Sequence a MacroNode (a plain CommandNode when read-only), Exe
		/// an ExeCommandNode, and anything else, including no Type, a CommandNode. Read-only nodes
		/// get no Profile; editable ones point at the owning XmlUserProfile, which is null when the
		/// owner document is another kind.
		/// </summary>
		private static void AddButtonAction(CustomTreeNodeCollection collection, XmlNode buttonAction, bool readOnly)
		{
			var type = buttonAction.Attributes["Type"]?.InnerText;
			var nameNode = buttonAction["Name"];

			// Menus are allowed without a Name element
			if (nameNode == null)
			{
				// Only Menu may lack a Name, since its caption comes from the menu definition;
				// every other type needs Name for its text.
				if (String.IsNullOrEmpty(type) || type != "Menu")
					return;
			}
		
			CustomTreeNode treeNode = null;
			if (!String.IsNullOrEmpty(type))
			{
				if (type == "Menu")
				{
					// The menu definition is searched with the action's own profile passed in, and
					// a Menu action whose MenuID matches no definition is dropped. Its image falls
					// back to the definition's image when the action yields none.
					var xpath = string.Format(XMLDocs.XPathCustomFormatter, "//Menus/Menu[ID={0:V}]", buttonAction["MenuID"].InnerText);
					var definition = XMLDocs.SelectSingleNode(buttonAction.OwnerDocument as XmlProfile, xpath);
					if (definition == null)
						return;
					treeNode = new RadialMenuNode
					{
						MenuID = definition["ID"].InnerText,
						Name = buttonAction["ID"].InnerText,
						Text = EmbeddedResources.Translate(definition["Name"]?.InnerText),
						ReadOnly = readOnly,
						Profile = readOnly ? null : buttonAction.OwnerDocument as XmlUserProfile,
						SiImage = GetButtonActionImage(buttonAction) ?? GetButtonActionImage(definition)
					};
				}
				else if (type == "Macro" || type == "Sequence")
				{
					if (readOnly)
						treeNode = new CommandNode
						{
							Name = buttonAction["ID"].InnerText,
							Text = EmbeddedResources.Translate(nameNode.InnerText),
							ReadOnly = true,
							SiImage = GetButtonActionImage(buttonAction)
						};
					else
						treeNode = new MacroNode
						{
							Name = buttonAction["ID"].InnerText,
							Text = EmbeddedResources.Translate(nameNode.InnerText),
							ReadOnly = false,
							Profile = buttonAction.OwnerDocument as XmlUserProfile,
							SiImage = GetButtonActionImage(buttonAction)
						};
				}
				else if (type == "Exe")
				{
					// Exe nodes are never table-editable; they can be deleted only when they come
					// from a writable profile.
					treeNode =
						new ExeCommandNode
						{
							Name = buttonAction["ID"].InnerText,
							Text = EmbeddedResources.Translate(nameNode.InnerText),
							Path = buttonAction["Executable"]?.InnerText,
							ReadOnly = readOnly,

							// Allow table editing and delete for profile bank
							Editable = false,
							Deletable = readOnly ? false : true,
							Profile = readOnly ? null : buttonAction.OwnerDocument as XmlUserProfile,
							SiImage = GetButtonActionImage(buttonAction)
						};
				}
			}

			if (treeNode == null)
				treeNode = new CommandNode
				{
					Name = buttonAction["ID"].InnerText,
					Text = EmbeddedResources.Translate(nameNode.InnerText),
					ReadOnly = readOnly,
					Profile = readOnly ? null : buttonAction.OwnerDocument as XmlUserProfile,
					SiImage = GetButtonActionImage(buttonAction)
				};

			// Removing the old node and appending the new one moves a redefined action to the end
			// of the collection; inside the reversed passes of the UI-section methods that end
			// becomes the front once the collection is reversed back.
			int existingIndex = collection.FindIndex(delegate(CustomTreeNode x)
			{
				return x.Name == treeNode.Name;
			});
			if (existingIndex > -1)
			{
				collection.RemoveAt(existingIndex);
			}
			collection.Add(treeNode);

		}

		// Supports deleting a button in a profile button bank
		private static void DeleteButtonAction(CustomTreeNodeCollection collection, XmlNode buttonAction, bool readOnly)
		{
			var type = buttonAction.Attributes["Type"]?.InnerText;
			var nameNode = buttonAction["Name"];
			
			// Menus are allowed without a Name element
			if (nameNode == null)
			{
				if (String.IsNullOrEmpty(type) || type != "Menu")
					return;
			}
			
			CustomTreeNode treeNode = null;
			// The node built here is used only for its Name, which is the definition's ID; removal
			// matches on that alone, so readOnly and the other properties do not affect what is
			// removed. When no node has that Name nothing is removed.
			treeNode = new CommandNode
			{
				Name = buttonAction["ID"].InnerText,
				Text = EmbeddedResources.Translate(nameNode?.InnerText),
				ReadOnly =  readOnly,
				Profile =readOnly ? null : buttonAction.OwnerDocument as XmlUserProfile,
				SiImage = GetButtonActionImage(buttonAction)
			};

			int existingButtonActionIndex = collection.FindIndex(delegate (CustomTreeNode x)
			{
				return x.Name == treeNode.Name;
			});
			if (existingButtonActionIndex > -1)
			{
				collection.RemoveAt(existingButtonActionIndex);
			}
		}
		
		/// <summary>
		/// Adds or refreshes an application command node under category. Its Name is "AppCommand_"
		/// plus AppCmdID with spaces trimmed from both ends, while CommandId keeps the untrimmed
		/// text; e.g. AppCmdID " Save " gives Name "AppCommand_Save" and CommandId " Save ". A node
		/// found by that Name keeps its Text, but its image and description are overwritten on
		/// every call, the description becoming null when there is no Description element.
		/// </summary>
		private static void AddButtonActionExt(this CategoryNode category, XmlNode buttonActionNode)
		{
			var appCommandId = "AppCommand_" + buttonActionNode["AppCmdID"].InnerText.Trim(' ');
			var node = category.Find(delegate(CustomTreeNode x)
			{
				return x.Name == appCommandId;
			});
			if (node == null)
			{
				node = new ApplicationCommandNode
				{
					CommandId = buttonActionNode["AppCmdID"].InnerText,
					Name = appCommandId,
					Text = buttonActionNode["Name"].InnerText
				};
				category.Add(node);
			}
			node.SiImage = GetButtonActionImage(buttonActionNode);
			node.DescriptionText = buttonActionNode["Description"]?.InnerText;
		}

        /// <summary>
        /// Turns a MacroTable entry into a node and appends it without a duplicate check; the
        /// caller does that. The caption falls back to the ID when Name is missing, a
        /// NullReferenceException while reading Image leaves the node without an image, and
        /// read-only entries become plain CommandNodes instead of editable MacroNodes.
        /// </summary>
        private static void AddMacroEntry(CustomTreeNodeCollection collection, XmlNode macroEntry, bool readOnly)
		{
			CustomTreeNode treeNode;
			var id = macroEntry["ID"].InnerText;
			var name = macroEntry["Name"]?.InnerText ?? id;
			SiImage image = null;
			try
			{
				image = SiImage.FromXPath(macroEntry["Image"], ".");
			}
			catch (NullReferenceException)
			{
			}
			if (readOnly)
			{
				treeNode = new CommandNode
				{
					Name = id,
					Text = name,
					ReadOnly = true,
					SiImage = image
				};
			}
			else
			{
				treeNode = new MacroNode
				{
					Name = id,
					Text = name,
					ReadOnly = readOnly,
					Profile = macroEntry.OwnerDocument as XmlUserProfile,
					SiImage = image
				};
			}
			collection.Add(treeNode);
		}

		/// <summary>
		/// For each ButtonAction child, removes the node in category whose Name equals that child's
		/// ID; nested Category elements are not visited.
		/// </summary>
		private static void RemoveButtonActionsInUISection(this CategoryNode category, XmlNode categoryNode)
		{
			foreach (XmlNode buttonActionNode in categoryNode.ChildNodes)
			{
				if (buttonActionNode.Name == "ButtonAction")
				{
					category.Remove(category[buttonActionNode["ID"].InnerText]);
				}
			}
		}
		/// <summary>
		/// Recursively copies an ActionSet Category into category. A nested Category with children
		/// is flattened into the current node when its parent element has exactly three child
		/// nodes, e.g. ID, Name and that one nested Category; otherwise it becomes a sub-node keyed
		/// by its ID, reused if one exists. ButtonAction children go through AddButtonActionExt, so
		/// repeated fills refresh rather than duplicate them.
		/// </summary>
		private static void FillCategoryExt(this CategoryNode category, XmlNode categoryNode)
		{
            foreach (XmlNode childNode in categoryNode.ChildNodes)
			{
				if (childNode.Name == "Category" && childNode.HasChildNodes)
				{
					if (categoryNode.ChildNodes.Count == 3)
                        FillCategoryExt(category, childNode);
					else
					{
						var categoryNodeExt = category[childNode["ID"].InnerText] as CategoryNode;
						if (categoryNodeExt == null)
						{
							categoryNodeExt = new CategoryNode { Name = childNode["ID"].InnerText, Text = childNode["Name"].InnerText };
							category.Add(categoryNodeExt);
						}
						categoryNodeExt.FillCategoryExt(childNode);
					}
				}
				else if (childNode.Name == "ButtonAction")
					category.AddButtonActionExt(childNode);
			}
		}

		/// <summary>
		/// Applies a flyout Category's children to an existing category node with the same
		/// reverse-walk, reverse-collection pattern as AddCommandsFromUISection, so entries newly
		/// added here appear ahead of those already in the category, in document order.
		/// </summary>
		private static void FillCategoryFromUISection(this CategoryNode category, XmlNode categoryNode, bool readOnly)
		{
			using (var childNodes = categoryNode.ChildNodes)
			{
				if (childNodes?.Count > 0)
				{
					var collection = (CustomTreeNodeCollection)category;
					try
					{
						collection.Reverse();
						for (int i = childNodes.Count - 1; i > -1; i--)
						{
							var childNode = childNodes[i];
							if (childNode.Name == "Category")
								ProcessCategoryInUISection(collection, childNode, readOnly);
							else if (childNode.Name == "ButtonAction")
								AddButtonActionFromUISection(collection, childNode, readOnly);
						}
					}
					finally
					{
						collection.Reverse();
					}
				}
			}
		}
		/// <summary>
		/// Counterpart of FillCategoryFromUISection for the delete pass: nested Categories go to
		/// DeleteCategoryInUISection and ButtonActions to DeleteButtonActionFromUISection, which
		/// acts only on references marked Operation="delete".
		/// </summary>
		private static void DeleteCategoryFromUISection(this CategoryNode category, XmlNode categoryNode, bool readOnly)
		{
			using (var childNodes = categoryNode.ChildNodes)
			{
				if (childNodes?.Count > 0)
				{
					var collection = (CustomTreeNodeCollection)category;
					try
					{
						collection.Reverse();
						for (int i = childNodes.Count - 1; i > -1; i--)
						{
						var childNode = childNodes[i];
						if (childNode.Name == "Category")
							DeleteCategoryInUISection(collection, childNode, readOnly);
						else if (childNode.Name == "ButtonAction")
							DeleteButtonActionFromUISection(collection, childNode, readOnly);
					}
					}
				finally
				{
					collection.Reverse();
				}
				}
			}
		}


		/// <summary>
		/// Applies one flyout Category element to collection by its Operation attribute,
		/// lower-cased and defaulting to "merge". merge fills the existing category or creates it;
		/// delete removes the whole category when the element lists no ButtonAction, otherwise only
		/// the listed actions, then drops the category if that empties it; replace discards any
		/// existing category and rebuilds it from this element alone. A delete for a missing
		/// category and any unknown operation do nothing.
		/// </summary>
		private static void ProcessCategoryInUISection(this CustomTreeNodeCollection collection, XmlNode childNode, bool isReadOnly)
		{
			var id = childNode["ID"].InnerText;
			var operation = childNode.Attributes["Operation"] != null ? childNode.Attributes["Operation"].Value.ToLower() : "merge";
			// Sort stays a lower-cased string, default "true", and is handed to the node unparsed.
			var sort = childNode.Attributes["Sort"] != null ? childNode.Attributes["Sort"].Value.ToLower() : "true";
			var category = collection[id] as CategoryNode;
			switch (operation)
			{
				case "merge":
					if (category == null)
					{
						category = new CategoryNode
						{
							Name = id,
							Text = EmbeddedResources.Translate(childNode["Name"].InnerText),
							SortCommand = sort
						};
						collection.Add(category);
					}
					category.FillCategoryFromUISection(childNode, isReadOnly);
					break;

				case "delete" when category != null:
					if (childNode["ButtonAction"] == null)
					{
						collection.Remove(category);
					}
					else
					{
						category.RemoveButtonActionsInUISection(childNode);
						if (category.Count == 0)
							collection.Remove(category);
					}
					break;
				case "replace":
					if (category != null)
						collection.Remove(category);
				
					// The replacement is appended, which within the reversed pass places it at the
					// front after the final reverse, not in the old category's slot.
					category = new CategoryNode
					{
						Name = id,
						Text = EmbeddedResources.Translate(childNode["Name"].InnerText),
						SortCommand = sort
					};
					collection.Add(category);
					category.FillCategoryFromUISection(childNode, isReadOnly);
					break;
			}
		}

		// Supports Operation="Delete" in the profile
		private static void DeleteCategoryInUISection(this CustomTreeNodeCollection collection, XmlNode childNode, bool isReadOnly)
		{
			// Called in the delete pass for every Category element whatever its Operation;
			// deletion itself happens only for ButtonAction references marked delete. A category
			// missing from collection gets a fresh node that is never added, so the deletions run
			// against an empty node and leave the tree unchanged.
			var id = childNode["ID"].InnerText;
			var category = collection[id] as CategoryNode;
			string sort = "false";
			if (category == null)
			{
				category = new CategoryNode
				{
					Name = id,
					Text = EmbeddedResources.Translate(childNode["Name"].InnerText),
					SortCommand = sort
				};
			}
			category.DeleteCategoryFromUISection(childNode, isReadOnly);

		}

		#endregion

		#region Commands Helpers
		/// <summary>
		/// Runs three passes. First the base configuration, then each profile from last to first,
		/// is merged; because each pass places what it adds ahead of what is already present,
		/// entries added by profileList[0] end up frontmost and base entries last unless a later
		/// pass moves them. Then every profile's delete references are applied in list order, and
		/// only after that are old-style ButtonActions and MacroTable entries added, so those
		/// deletes cannot remove them and they only fill in IDs not yet present.
		/// </summary>
		private static void AddCommandsFromProfiles(this CustomTreeNodeCollection collection,List<XmlProfile> profileList)
		{
			collection.AddCommandsFromUISection(XMLDocs.BaseCfg);
			foreach (var profile in profileList.Reverse<XmlProfile>())
			{
				collection.AddCommandsFromUISection(profile);
			}

			// Post-Process pass Deletes
			foreach (var profile in profileList)
			{
				collection.DeleteCommandsFromUISection(profile);
			}

			// Postpross pass for "Old" style ButtonAction commands
			foreach (var profile in profileList)
			{
				collection.AddCommandsFromButtonActions(profile);
			}
		}

		// The "Operation" and "ReadOnly" attributes are applied as follows:
		// the default.xml file is parsed first, but the read-only attribute may be set to false in these files;
		// then both AppCfg commandlist files are parsed completely, applying the operations (merge, delete, replace)
		private static void AddCommandsFromUISection(this CustomTreeNodeCollection collection, XmlDocument doc)
		{
			// readOnly comes from the root element's Default attribute, false when it is missing;
			// bool.Parse accepts only "true" or "false" in any letter case, so any other value
			// throws FormatException.
			AddCommandsFromUISection(collection, doc, bool.Parse(doc?.DocumentElement?.Attributes["Default"]?.InnerText ?? bool.FalseString));
		}

		/// <summary>
		/// Does nothing without a root element or a UI/ButtonFlyouts element. Category children are
		/// applied by their operation and ButtonAction references are resolved against the
		/// ButtonActions definitions; other children are ignored.
		/// </summary>
		private static void AddCommandsFromUISection(this CustomTreeNodeCollection collection, XmlDocument doc, bool readOnly)
		{
			if (doc.DocumentElement == null)
				return;
			var buttonFlyoutsElement = doc.DocumentElement.SelectSingleNode("UI/ButtonFlyouts");
			if (buttonFlyoutsElement == null)
				return;

			using (var childNodes = buttonFlyoutsElement.ChildNodes)
			{
				if (childNodes?.Count > 0)
				{
					try
					{
						// Reversing before and after, while walking children last to first, makes
						// appends act as prepends: with existing nodes [A, B] and children x, y,
						// the collection goes to [B, A], then [B, A, y, x], and finally [x, y, A,
						// B]. The finally block restores the orientation even if a child throws.
						collection.Reverse();
						for (int i = childNodes.Count - 1; i > -1; i--)
						{
							var childNode = childNodes[i];
							if (childNode.Name == "Category")
								ProcessCategoryInUISection(collection, childNode, readOnly);
							else if (childNode.Name == "ButtonAction")
								AddButtonActionFromUISection(collection, childNode, readOnly);
						}
					}
					finally
					{
						collection.Reverse();
					}
				}
			}
		}

		// Supports the operation Delete for user profiles
		private static void DeleteCommandsFromUISection(this CustomTreeNodeCollection collection, XmlDocument doc)
		{
			// Same Default-attribute rule as the add pass, so a document gets the same read-only
			// flag in both passes.
			DeleteCommandsFromUISection(collection, doc, bool.Parse(doc?.DocumentElement?.Attributes["Default"]?.InnerText ?? bool.FalseString));
		}

		// Supports the operation Delete for user profiles
		private static void DeleteCommandsFromUISection(this CustomTreeNodeCollection collection, XmlDocument doc, bool readOnly)
		{
			// Walks the same ButtonFlyouts tree as the add pass but only removes; the double
			// reverse leaves the order of the remaining nodes unchanged.
			if (doc.DocumentElement == null)
				return;
			var buttonFlyoutsElement = doc.DocumentElement.SelectSingleNode("UI/ButtonFlyouts");
			if (buttonFlyoutsElement == null)
				return;

			using (var childNodes = buttonFlyoutsElement.ChildNodes)
			{
				if (childNodes?.Count > 0)
				{
					try
					{
						collection.Reverse();
						for (int i = childNodes.Count - 1; i > -1; i--)
						{
							var childNode = childNodes[i];
							if (childNode.Name == "Category")
								DeleteCategoryInUISection(collection, childNode, readOnly);
							else if (childNode.Name == "ButtonAction")
								DeleteButtonActionFromUISection(collection, childNode, readOnly);
						}
					}
					finally
					{
						collection.Reverse();
					}
				}
			}
		}

		private static void AddCommandsFromButtonActions(this CustomTreeNodeCollection collection, XmlDocument doc)
		{
			AddCommandsFromButtonActions(collection, doc, bool.Parse(doc?.DocumentElement?.Attributes["Default"]?.InnerText ?? bool.FalseString));
		}

		/// <summary>
		/// Fills gaps from a document's old-style ButtonActions and MacroTable. A ButtonAction
		/// whose ID collection.Find already locates is skipped, and AppCommand, App and DLL types
		/// are left out here; AddCommandsFromApplication is what adds application commands.
		/// </summary>
		private static void AddCommandsFromButtonActions(this CustomTreeNodeCollection collection, XmlDocument doc, bool readOnly)
		{
			// Add Button Actions by matching them from the Commands Table.
			var buttonActionNodes = doc.DocumentElement?.SelectNodes("ButtonActions/ButtonAction").Cast<XmlNode>();
			if (buttonActionNodes != null)
			{
				// Some operations will require some recursion, so use a foreach so that we can pass them to a worker method.
				foreach (var buttonAction in buttonActionNodes)
				{
					var buttonActionId = buttonAction["ID"].InnerText;
					var command = collection.Find(buttonActionId);
					if (command == null)
					{
						// Type must be present on any action not yet in the tree, since its
						// InnerText is read without a null check. Types missing from
						// ButtonActionTypeInfo use the type string as both category Name and
						// caption, e.g. Type "Foo" is filed under a top-level category named and
						// titled "Foo".
						var type = buttonAction.Attributes["Type"].InnerText;
						if (type == "AppCommand" || type == "App" || type == "DLL") // These require digging deeper
							continue;

						string id, text;
						if (ButtonActionTypeInfo.ContainsKey(type))
						{
							id = ButtonActionTypeInfo[type].ID;
							text = ButtonActionTypeInfo[type].Text;
						}
						else
						{
							id = text = type;
						}

						// These are all at the top
						var existingCategory = collection.Find(id) as CategoryNode;
						if (existingCategory == null)
						{
							existingCategory = new CategoryNode {Name = id, Text = text};
							collection.Add(existingCategory);
						}
						AddButtonAction(existingCategory, buttonAction, readOnly);
					}
				}
			}

			// Add Macros
			var macroEntryNodes = doc.DocumentElement?.SelectNodes("MacroTable/MacroEntry").Cast<XmlNode>();
			if (macroEntryNodes != null)
			{
				// An entry whose ID already names a node in the Macros category is skipped, so
				// with profiles visited in list order the first document to define a macro wins.
				var macroCategory = collection.GetMacrosCategoryNode();
				foreach (var macroEntry in macroEntryNodes)
				{
					var macroId = macroEntry["ID"].InnerText;
					if (
						macroCategory.Find(delegate(CustomTreeNode x)
						{
							return x.Name == macroId;
						}) != null)
						continue;
					AddMacroEntry(macroCategory, macroEntry, readOnly);
				}
			}

		}
		#endregion

		#region Collection and Node Manipulation
		/// <summary>
		/// Default applications share the Applications category, matching the table where
		/// "DefaultApps" and "Applications" carry the same ID.
		/// </summary>
		private static CategoryNode GetDefaultAppsCategoryNode(this CustomTreeNodeCollection collection)
		{
			return GetApplicationsCategoryNode(collection);
		}

		/// <summary>
		/// Get-or-create for the top-level Applications category; the Menus and Macros helpers
		/// follow the same pattern with their own table entries.
		/// </summary>
		private static CategoryNode GetApplicationsCategoryNode(this CustomTreeNodeCollection collection)
		{
			var categoryInfo = ButtonActionTypeInfo["Applications"];
			var node = collection[categoryInfo.ID] as CategoryNode;
			if (node == null)
			{
				node = new CategoryNode {Name = categoryInfo.ID, Text = categoryInfo.Text};
				collection.Add(node);
			}
			return node;
		}

		/// <summary>
		/// Adds the New Macro entry once; choosing it runs NewMacroDialog.
		/// </summary>
		private static void AddNewMacroNode(this CustomTreeNodeCollection collection)
		{
			var category = collection.GetMacrosCategoryNode();
			if (category[AddNewMacroName] == null)
			{
				category.Add(new NewCommandNode
				{
					Name = AddNewMacroName,
					Text = EmbeddedResources.GetString( AddNewMacroName),
					New = NewMacroDialog
				});
			}
		}

		private static CategoryNode GetMacrosCategoryNode(this CustomTreeNodeCollection collection)
		{
			var categoryInfo = ButtonActionTypeInfo["Macro"];
			var node = collection[categoryInfo.ID] as CategoryNode;
			if (node == null)
			{
				node = new CategoryNode {Name = categoryInfo.ID, Text = categoryInfo.Text};
				collection.Add(node);
			}
			return node;
		}

		private static void AddNewApplicationNode(this CustomTreeNodeCollection collection)
		{
			// The node needed to be created slightly differently than the 
			// simple node for adding macros.
			var category = collection.GetApplicationsCategoryNode();
			// The entry is added only once per category, recognised by its Name.
			if (category[AddStartApplicationName] == null)
			{
				category.Add(new NewCommandNode
				{
					Name = AddStartApplicationName,
					Text = EmbeddedResources.GetString( AddStartApplicationName),
					New = NewStartApplicationDialog
				});
			}
		}

		private static void AddNewRadialMenuNode(this CustomTreeNodeCollection collection)
		{
			// The node needed to be created slightly differently than the 
			// simple node for adding macros.
			var category = collection.GetMenusCategoryNode();
			if (category[AddNewRadialMenuName] == null)
			{
				category.Add(new NewCommandNode
				{
					Name = AddNewRadialMenuName,
					Text = EmbeddedResources.GetString( AddNewRadialMenuName),
					New = NewRadialMenuDialog
				});
			}
		}

		private static CategoryNode GetMenusCategoryNode(this CustomTreeNodeCollection collection)
		{
			var categoryInfo = ButtonActionTypeInfo["Menu"];
			var node = collection[categoryInfo.ID] as CategoryNode;
			if (node == null)
			{
				node = new CategoryNode { Name = categoryInfo.ID, Text = categoryInfo.Text };
				collection.Add(node);
			}
			return node;
		}

		/// <summary>
		/// Lets the user pick an executable and returns its node. If the Applications category
		/// already holds a node for that file, keyed by ExeCommandNode.ID, that node is returned
		/// and nothing is added; otherwise a deletable node bound to the user-buttons profile is
		/// built and inserted. Cancelling returns null.
		/// </summary>
		private static CustomTreeNode NewStartApplicationDialog(Form owner, CommandFlyoutForm flyout)
		{
			CustomTreeNode treeNode = null;
			using (OpenFileDialog form = new OpenFileDialog
			 {
				 CheckFileExists = true,
				 InitialDirectory = @"C:\Program Files",
				 SupportMultiDottedExtensions = true,
				 Title = EmbeddedResources.GetString( "AddApplication")
			})
			{
				form.CustomPlaces.Add(@"C:\Program Files");
				if (form.ShowDialog(owner) == DialogResult.OK)
				{
					// check for existing
					string applicationId = ExeCommandNode.ID(form.FileName);
					var category = flyout.TreeView.Nodes.GetApplicationsCategoryNode();
					treeNode = category.Find(
						 delegate(CustomTreeNode x)
						 {
							 return x.Name == applicationId;
						 }) as ExeCommandNode;

					if (treeNode == null)
					{
						var fileVersion = FileVersionInfo.GetVersionInfo(form.FileName);
						string appName = fileVersion.FileDescription;
						// Same caption rule as for running processes, except the fallback is the
						// file name without its extension.
						if (String.IsNullOrEmpty(appName) || appName.Contains(".exe") || appName.Contains(".EXE"))
							appName = Path.GetFileNameWithoutExtension(form.FileName);
						var icon = Icon.ExtractAssociatedIcon(form.FileName).ToBitmap();
						treeNode =
							new ExeCommandNode
							{
								Name = applicationId,
								Text = appName,
								Path = form.FileName,
								DescriptionText = form.FileName,
								SiImage = SiImage.FromImage(icon),
								ReadOnly = false,
								Editable = false,
								Deletable = true,
								Profile = flyout.TreeView.XmlProfiles.UserButtons
							} as CustomTreeNode;

						// position the new item at the end of the list minus "Add Start Application"
						int position = category.Count > 0 ? category.Count-1 : 0;
						// Inserting at Count - 1 puts the node just before the current last item,
						// e.g. at index 4 when the category holds five nodes; an empty category
						// uses 0. Sort runs right after, so the final place is whatever
						// CategoryNode.Sort decides.
						category.Insert(position, treeNode);
						category.Sort();
					}
				}
			}
			return treeNode;
		}

		/// <summary>
		/// Shows the macro editor modally and, on OK, builds an editable MacroNode from the
		/// editor's ID, name and image, files it under Macros and re-sorts. Any exception is
		/// swallowed, and the method returns whatever node it had built by then, null if none.
		/// </summary>
		private static CustomTreeNode NewMacroDialog(Form owner, CommandFlyoutForm flyout)
		{
			CustomTreeNode treeNode = null;
			try
			{
				using (var form = new MacroEditor {CommandsFlyout = flyout})
				{
					var result = form.ShowModal(owner);
					if (result == DialogResult.OK)
					{
						treeNode = new MacroNode
						{
							Name = form.MacroId,
							Profile = flyout.TreeView.XmlProfiles.UserButtons,
							ReadOnly = false,
							SiImage = form.MacroImage,
							Text = form.MacroName
						};

						var category = flyout.TreeView.Nodes.GetMacrosCategoryNode();

						// position the new item at the end of the list minus "Add New Macro"
						int position = category.Count > 0 ? category.Count - 1 : 0;
						category.Insert(position, treeNode);
						category.Sort();
					}
				}
			}
			catch { }
			return treeNode;
		}

		/// <summary>
		/// Works like NewMacroDialog, but the node comes ready-made from the editor's MenuNode, and
		/// the editor's Location is set 30 pixels right of and below the owner's.
		/// </summary>
		private static CustomTreeNode NewRadialMenuDialog(Form owner, CommandFlyoutForm flyout)
		{
			CustomTreeNode treeNode = null;
			try
			{
				using (RadialMenuEditor form = new RadialMenuEditor {CommandsFlyout = flyout, Location = owner.Location + new Size(30, 30)})
				{
					var result = form.ShowModal(owner);
					if (result == DialogResult.OK)
					{
						treeNode = form.MenuNode;

						var category = flyout.TreeView.Nodes.GetMenusCategoryNode();

						// position the new item at the end of the list minus "Add New Radial Menu"
						int position = category.Count > 0 ? category.Count - 1 : 0;
						category.Insert(position, treeNode);
						category.Sort();

					}
				}
			}
			catch { }
			return treeNode;
		}
		#endregion
	}
}
