/*
 * Serves as the shared base for editors that let a user pick a command from a flyout tree and bind
 * it to a button. It also edits, deletes and creates macros, radial menus and commands in the
 * user's XML profile. The editor builds its own flyout but can be given another; the
 * CommandsFlyout setter moves the NodeSelected subscription and form ownership along with the
 * instance. Selections arrive in CommandsFlyout_NodeSelected, which dispatches by action, writes
 * to UserButtonsDoc or the node's own profile, saves, and hands the chosen action to the subclass
 * through AssignButtonAction. Each confirmed deletion ends with a background scan of every profile
 * file in the user profile directory to drop references to the removed name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Subclasses supply AssignButtonAction and GetCurrentActionID; everything else, from the
    /// flyout wiring to profile edits, lives here.
    /// </summary>
    internal abstract class CommandEditorBase : SingleBorderPanel
    {
        /// <summary>
        /// Flyout created by the constructor. OnFormClosing closes it whatever CommandsFlyout holds
        /// at that point, so a flyout swapped in later does not keep this one alive.
        /// </summary>
        readonly CommandFlyoutForm internalFlyout;

        protected CommandEditorBase()
        {
            // Configuration here reads this editor's own property, which still holds the default
            // ConfigurationType during construction, so the flyout starts with a profile list
            // built for that default.
            internalFlyout = new CommandFlyoutForm()
            {
                Configuration = Configuration
            };
            // Assigning through the setter rather than the field subscribes NodeSelected and makes
            // this editor the flyout's owner.
            CommandsFlyout = internalFlyout;
        }

        ConfigurationType _configuration;
        public ConfigurationType Configuration
        {
            get
            {
                return _configuration;
            }
            internal set
            {
                // Equal values are ignored, so reassigning the same configuration neither refills
                // the flyout nor raises a change notification.
                if (_configuration != value)
                {
                    _configuration = value;
                    // The flyout is refilled only when its own configuration differs.
                    // FillFlyoutForm sets the flyout's Configuration itself, so a flyout already
                    // switched elsewhere is not reloaded.
                    if (CommandsFlyout.Configuration != value)
                    {
                        CommandsFlyout.FillFlyoutForm(value, ActionSet);
                    }
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Passed to the flyout on a configuration change. Left empty, FillFlyoutForm keeps the
        /// flyout's cached action set, or uses "Default" when none is cached.
        /// </summary>
        protected string ActionSet { get; set; } = string.Empty;

        CommandFlyoutForm _commandsFlyout;
        public virtual CommandFlyoutForm CommandsFlyout
        {
            get
            {
                return _commandsFlyout;
            }
            set
            {
                // The object cast makes this a reference comparison, so assigning the same
                // instance again changes nothing and does not attach the handler a second time.
                if ((object)_commandsFlyout != value)
                {
                    // The outgoing flyout is detached first so its selections stop reaching this
                    // editor and it is no longer owned by this form. Setting null is how the
                    // handler temporarily disconnects the tree during modal edits.
                    if (_commandsFlyout != null)
                    {
                        _commandsFlyout.TreeView.NodeSelected -= CommandsFlyout_NodeSelected;
                        _commandsFlyout.Owner = null;
                    }
                    _commandsFlyout = value;
                    if (_commandsFlyout != null)
                    {
                        _commandsFlyout.TreeView.NodeSelected += CommandsFlyout_NodeSelected;
                        _commandsFlyout.Owner = this;
                        // A change notification is raised only when a non-null flyout is attached;
                        // clearing it is silent.
                        OnPropertyChanged();
                    }
                }
            }
        }

        XmlUserProfile _userButtons = null;
        internal XmlUserProfile UserButtonsDoc
        {
            get
            {
                // With no explicitly set document, this falls back to the user-buttons profile of
                // the flyout's current inheritance list, so it follows whichever flyout and
                // configuration are active.
                return _userButtons ?? CommandsFlyout.TreeView.XmlProfiles.UserButtons;
            }
            // ReSharper disable once ConvertToAutoPropertyWithPrivateSetter
            private protected set
            {
                _userButtons = value;
            }
        }

        public void Close(DialogResult result)
        {
            // The result is set before closing so a caller showing this form modally receives it.
            DialogResult = result;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing through the setter unsubscribes NodeSelected and drops ownership, so a
                // flyout that outlives this editor stops calling back into it.
                CommandsFlyout = null;
            }
            base.Dispose(disposing);
        }

        protected void CloseCommandsFlyout()
        {
            // Only a visible flyout is hidden, and it is kept alive for reuse.
            if (CommandsFlyout?.Visible == true)
            {
                CommandsFlyout.Hide();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // A cancelled close leaves the flyout as it is.
            if (e.Cancel)
            {
                return;
            }
            // The current flyout may come from elsewhere, so it is only hidden and released from
            // ownership here; only the internal flyout is closed.
            if (CommandsFlyout != null)
            {
                CommandsFlyout.Hide();
                CommandsFlyout.Owner = null;
            }
            // dispose internal flyout forms here
            internalFlyout.Close();
        }

        protected void RemoveButtonAction(string id)
        {
            // Null or empty IDs are ignored.
            if (!string.IsNullOrEmpty(id))
            {
                UserButtonsDoc.RemoveButtonAction(id);
            }
        }

        /// <summary>
        /// Each editor implements this to bind the chosen action to its button. It is called after
        /// a None selection and after a shortcut is saved.
        /// </summary>
        protected abstract void AssignButtonAction(AssignButtonActionArgs data);

        /// <summary>
        /// The returned ID is compared with a newly selected node's name so an action that is
        /// already bound is not reassigned.
        /// </summary>
        protected abstract string GetCurrentActionID();

        protected void SaveShortcut(ShortcutEditor editor)
        {
            // Nothing is written without an editor and a captured shortcut.
            if (editor == null)
            {
                return;
            }
            if (editor.Shortcut == null)
            {
                return;
            }
            var macroName = editor.Text;
            // The name is XML-escaped because it is embedded in markup as text. KeyStroke starts
            // empty and is filled below.
            var newMacroXml = $"<MacroEntry><ID>{SecurityElement.Escape(macroName)}</ID><KeyStroke></KeyStroke></MacroEntry>";
            // The search for MacroTable matches anywhere in the document, but a missing table is
            // created directly under the root element.
            var macroTable = UserButtonsDoc.DocumentElement.SelectSingleNode("//MacroTable");
            if (macroTable == null)
            {
                macroTable = UserButtonsDoc.CreateNode(XmlNodeType.Element, "MacroTable", null);
                UserButtonsDoc.DocumentElement.AppendChild(macroTable);
            }
            // An entry with the same ID is replaced rather than duplicated, so saving twice under
            // one name leaves a single MacroEntry.
            var existingMacroNode = UserButtonsDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "//MacroTable/MacroEntry[ID={0:V}]", macroName));
            // ReadNode creates the parsed node in UserButtonsDoc's context, which is what allows
            // it to be inserted into that document.
            var macroNode = UserButtonsDoc.ReadNode(XmlReader.Create(new StringReader(newMacroXml)));
            if (existingMacroNode != null)
            {
                macroTable.ReplaceChild(macroNode, existingMacroNode);
            }
            else
            {
                macroTable.AppendChild(macroNode);
            }

            var e = editor.Shortcut;
            // A modifier flag is dropped when the pressed key is that modifier itself. Pressing
            // Control alone gives a bare Key with no Modifiers element, while Ctrl+Shift+A gives
            // Control and Shift modifiers plus the key.
            var ctrl = e.Control && e.KeyCode != Keys.ControlKey;
            var alt = e.Alt && e.KeyCode != Keys.Menu;
            var shift = e.Shift && e.KeyCode != Keys.ShiftKey;
            var win = e.WinKeyModifier() && e.KeyCode != Keys.LWin;
            // The Modifiers element exists only when at least one modifier remains. Its Modifier
            // children always follow the order Control, Alt, Shift, Windows.
            if (ctrl || alt || shift || win)
            {
                var modifiers = UserButtonsDoc.CreateNode(XmlNodeType.Element, "Modifiers", null);
                macroNode["KeyStroke"].AppendChild(modifiers);
                if (ctrl)
                {
                    var control = UserButtonsDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                    control.InnerText = "Control";
                    modifiers.AppendChild(control);
                }

                if (alt)
                {
                    var altKey = UserButtonsDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                    altKey.InnerText = "Alt";
                    modifiers.AppendChild(altKey);
                }

                if (shift)
                {
                    var shiftKey = UserButtonsDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                    shiftKey.InnerText = "Shift";
                    modifiers.AppendChild(shiftKey);
                }

                if (win)
                {
                    var winKey = UserButtonsDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                    winKey.InnerText = "Windows";
                    modifiers.AppendChild(winKey);
                }
            }
            var key = UserButtonsDoc.CreateNode(XmlNodeType.Element, "Key", null);
            // The virtual-key code is converted to a HID usage ID and written as uppercase
            // hexadecimal with no prefix; for example, a usage of 30 is stored as 1E.
            key.InnerText = string.Format("{0:X}", HIDUsageTable.VKToHIDUsageID((uint)e.KeyCode));
            macroNode["KeyStroke"].AppendChild(key);

            // update the "Macros" category node of the command editor treeview in the flyout form
            var macros = CommandsFlyout.TreeView.Nodes["UI_Macros"] as CategoryNode;
            // The macro is added to the UI_Macros category only when the category's indexer finds
            // nothing for the editor text. The category is then re-sorted and expanded to show the
            // new macro.
            if (macros[editor.Text] == null)
            {
                macros.Add(new MacroNode
                {
                    Name = macroName,
                    Text = editor.Text,
                    ReadOnly = false,
                    Editable = false,
                    Profile = UserButtonsDoc
                });
                macros.Sort();
                macros.Expand();
            }

            // The new macro is bound to this editor's button, with the editor text used as both
            // label and description.
            AssignButtonAction(new AssignButtonActionArgs()
            {
                ActionID = macroName,
                Text = editor.Text,
                Image = editor.Image,
                DescriptionText = editor.Text
            });
        }

        /// <summary>
        /// Handles every flyout selection. Edit opens a modal editor for macros or radial menus.
        /// Delete confirms and removes macros, radial menus or commands. New creates a node and
        /// then treats it as selected. None assigns the node's action to the button.
        /// </summary>
        void CommandsFlyout_NodeSelected(object sender, NodeSelectedEventArgs e)
        {
            // disabling profile change detection: this is a bit drastic as it prevents the
            // display from being updated if the software needs repainting (e.g resizing)
            // but it's the only quick way to detect changes in profiles by the user
            var profileEvents = App.Profile.EnableRaisingEvents;
            // The earlier setting is captured first and restored in the outer finally, so an
            // exception or early return in any branch still puts change detection back as it was.
            App.Profile.EnableRaisingEvents = false;
            // also disable page editor change detection while this is happening
            // compatibility of page click and page editor may need review when this is the case
            var trackState = ServiceState.File.TrackState;
            ServiceState.File.TrackState = false;

            // close flyout
            CommandsFlyout.Hide();
            try
            {
                switch (e.State)
                {
                    case NodeSelectedEventArgs.NodeAction.Edit:
                        // The node being edited is hidden while its editor is open and shown again
                        // in the finally below.
                        e.Node.Hidden = true;
                        // oldFlyout normally holds the flyout to reattach afterwards. In one
                        // radial-menu case it is replaced by a temporary flyout, and this flag
                        // makes the finally dispose that one instead.
                        bool flyoutShouldBeDisposed = false;
                        var oldFlyout = CommandsFlyout;
                        try
                        {
                            // edit macro
                            if (e.Node is MacroNode macroNode)
                            {
                                // disable use of command flyout, master node may have moved from common config
                                // to application config during edit
                                CommandsFlyout = null;
                                try
                                {
                                    // The modal editor gets the detached flyout, so the tree stays
                                    // usable inside it while this editor's selection handler is
                                    // disconnected.
                                    using (var editor = new MacroEditor(macroNode.Name) { CommandsFlyout = oldFlyout })
                                    {
                                        var result = editor.ShowModal(this);
                                        if (result == DialogResult.OK)
                                        {
                                            // The node's image and text are updated only on OK.
                                            macroNode.SiImage = editor.MacroImage;
                                            macroNode.Text = editor.MacroName;
                                            var macros = oldFlyout.TreeView.Nodes["UI_Macros"] as CategoryNode;
                                            // still sorting here even if the user elects not to save afterwards
                                            // because the category may have tree node "aliases" at a higher level
                                            macros.Sort();
                                        }
                                    }
                                }
                                catch (NotSupportedException)
                                {
                                    // this happens if the user edits the macro from the default application configuration
                                    // which won't have an action routing populated for this macro
                                    var warningPanel = new WarningPanel(WarningPanel.WarningPanelButtons.OK)
                                    {
                                        Title = EmbeddedResources.GetString("Error"),
                                        Text = EmbeddedResources.GetString("FunctionNotAvailableUseTheNewMacroEditor")
                                    };
                                    warningPanel.ShowModal(this);
                                }
                                // Returning here still runs the finally that unhides the node and
                                // reattaches oldFlyout.
                                return;
                            }
                            // edit radial menu
                            if (e.Node is RadialMenuNode rmNode)
                            {
                                // if node's profile is not mutable, but committing the radial menu in "Application"
                                // also allows us to keep the original association: a kind of "move up the stack"
                                // can't do that from the default application, just save to common configuration
                                if (rmNode.Profile != UserButtonsDoc && CommandsFlyout.Configuration == ConfigurationType.Application)
                                {
                                    // A menu from a profile other than UserButtonsDoc under the
                                    // Application configuration is edited against a fresh
                                    // Common-configuration flyout loaded with the Default action
                                    // set. The current flyout stays attached in this path.
                                    flyoutShouldBeDisposed = true;
                                    oldFlyout = new CommandFlyoutForm() { Configuration = ConfigurationType.Common };
                                    oldFlyout.FillFlyoutForm(ConfigurationType.Common, "Default"); // loads base configuration
                                }
                                else
                                {
                                    // In every other case the current flyout is detached while the
                                    // menu editor uses it.
                                    CommandsFlyout = null;
                                }
                                using (var editor = new RadialMenuEditor())
                                {
                                    editor.MenuNode = rmNode;
                                    editor.CommandsFlyout = oldFlyout;
                                    // The editor opens 30 pixels right of and below this form's
                                    // location.
                                    editor.Location = Location + new Size(30, 30);
                                    var result = editor.ShowModal(this);
                                    if (result == DialogResult.OK)
                                    {
                                        var menus = oldFlyout.TreeView.Nodes["UI_RadialMenus"] as CategoryNode;
                                        // still sorting here even if the user elects not to save afterwards
                                        // because the category may have tree node "aliases" at a higher level
                                        menus.Sort();
                                    }
                                }
                            }
                        }
                        finally
                        {
                            e.Node.Hidden = false;
                            if (flyoutShouldBeDisposed)
                            {
                                // Only the temporary Common flyout is disposed. CommandsFlyout was
                                // never detached in that path, so nothing needs reattaching.
                                oldFlyout.Dispose();
                            }
                            else
                            {
                                // Reattaching restores the NodeSelected subscription removed
                                // above. For nodes that are neither macros nor radial menus this
                                // assigns the same instance again, which the setter ignores.
                                CommandsFlyout = oldFlyout;
                            }
                        }
                        return;

                    case NodeSelectedEventArgs.NodeAction.Delete:
                        // delete macro
                        if (e.Node is MacroNode macroToRemove)
                        {
                            // The usage search runs on a worker thread but is waited on, so the UI
                            // thread blocks until Result is available for the message.
                            var usageSearchTask = Task.Run(() => XMLDocs.FindMacroUsage(macroToRemove.Name));
                            usageSearchTask.Wait();
                            var message = new StringBuilder();
                            // Each item that uses this macro is listed on its own dash line before
                            // the confirmation question; with no usage, only the question appears.
                            if (!usageSearchTask.Result.IsEmpty)
                            {
                                message.Append(EmbeddedResources.GetString("ThisMacroIsUsedByTheFollowingMacros"));
                                message.AppendLine();
                                foreach (var item in usageSearchTask.Result)
                                {
                                    message.AppendFormat("- {0}\n", item);
                                }
                            }
                            message.AppendLine();
                            message.Append(EmbeddedResources.GetString("DoYouReallyWantToDeleteThisMacro"));
                            using (var mp = new MessagePanel(MessagePanel.Buttons.OKCancel, MessagePanel.Icon.Warning)
                            {
                                OK = EmbeddedResources.GetString("Yes"),
                                Cancel = EmbeddedResources.GetString("No"),
                                Caption = EmbeddedResources.GetString("DeleteMacro"),
                                Text = message.ToString()
                            })
                            {
                                var dlgResult = mp.ShowDialog(this);
                                // The macro is removed only on OK, which this panel labels Yes.
                                if (dlgResult == DialogResult.OK)
                                    RemoveMacro(macroToRemove);
                            }
                        }
                        else if (e.Node is RadialMenuNode rmNode)
                        {
                            // Same flow as for macros, listing the items found for this menu's
                            // name before asking to delete it.
                            var usageSearchTask = Task.Run(() => XMLDocs.FindMacroOrMenuUsageOf(rmNode.Name));
                            usageSearchTask.Wait();
                            var message = new StringBuilder();
                            if (!usageSearchTask.Result.IsEmpty)
                            {
                                message.Append(EmbeddedResources.GetString("ThisRadialMenuIsUsedByTheFollowingRadialMenus"));
                                message.AppendLine();
                                foreach (var item in usageSearchTask.Result)
                                {
                                    message.AppendFormat("- {0}\n", item);
                                }
                            }
                            message.AppendLine();
                            message.Append(EmbeddedResources.GetString("DoYouReallyWantToDeleteThisRadialMenu"));
                            using (var mp = new MessagePanel(MessagePanel.Buttons.OKCancel, MessagePanel.Icon.Warning)
                            {
                                OK = EmbeddedResources.GetString("Yes"),
                                Cancel = EmbeddedResources.GetString("No"),
                                Caption = EmbeddedResources.GetString("Delete"),
                                Text = message.ToString()
                            })
                            {
                                var dlgResult = mp.ShowDialog(this);
                                if (dlgResult == DialogResult.OK)
                                    RemoveRadialMenu(rmNode);
                            }
                        }
                        else if (e.Node is CommandAttributeNode command)
                        {
                            // just get permission before deleting
                            var dbp = new DeleteButtonActionPanel("SureDeleteCommand")
                            {
                                ActionName = { Text = command.Text }
                            };
                            // Nothing changes unless the confirmation panel returns OK.
                            var dlgResult = dbp.ShowDialog(this);
                            if (dlgResult == DialogResult.OK)
                            {
                                // The tree node is removed first, then the ButtonAction with a
                                // matching ID in the command's own profile, then outputs referring
                                // to the name. The profile is saved before the other profile files
                                // are scanned.
                                command.Remove();
                                // now find the referenced nodes to delete
                                var profile = command.Profile;
                                var ba = string.Format(XMLDocs.XPathCustomFormatter, "ButtonActions/ButtonAction[ID={0:V}]", command.Name);
                                var baNode = profile.DocumentElement.SelectSingleNode(ba);
                                if (baNode != null)
                                    baNode.Prune();
                                profile.RemoveButtonOutputAction(command.Name);
                                profile.Save();
                                var name = command.Name; // close enough to closure on the value, this doesn't run on UI thread
                                // this is the only time we are fine with a UI lag
                                Task.Run(() =>
                                {
                                    // Runs without being awaited and removes references to the
                                    // deleted name from every profile file in the user profile
                                    // directory.
                                    RemoveButtonOutputAction(name);
                                });
                            }
                        }
                        return;

                    case NodeSelectedEventArgs.NodeAction.New:
                        {
                            CustomTreeNode newNode = null;
                            // The flyout is kept locally so it can be passed to New and restored
                            // in finally even if New throws.
                            var owningFlyout = CommandsFlyout;
                            // avoid node selection confusion while creating the new node (which may display a modal form)
                            CommandsFlyout = null;
                            try
                            {
                                // New receives this editor and the detached flyout. A null result
                                // means nothing was created and skips the follow-up below.
                                newNode = (e.Node as NewCommandNode).New(this, owningFlyout);
                            }
                            finally
                            {
                                CommandsFlyout = owningFlyout;
                            }

                            if (newNode != null)
                            {
                                // A created node is fed back through this handler as a None
                                // selection, so it is assigned to the button as if the user had
                                // picked it. The nested call captures the already-disabled flags,
                                // and the outer finally restores the originals.
                                CommandsFlyout_NodeSelected(sender, new NodeSelectedEventArgs(newNode, NodeSelectedEventArgs.NodeAction.None));
                            }
                            return;
                        }
                    case NodeSelectedEventArgs.NodeAction.None:
                        {
                            // This is an exact type check: plain CategoryNode headings are
                            // ignored, while subclasses of CategoryNode fall through and can be
                            // assigned.
                            if (e.Node.GetType() == typeof(CategoryNode))  // ignore embedded categories
                            {
                                return;
                            }

                            var previouslyDefinedAction = GetCurrentActionID();
                            // If the node's action is already bound, nothing is written or
                            // reassigned.
                            if (previouslyDefinedAction != e.Node.Name) // don't re-save the previous action
                            {
                                // handle app commands and launchable applications
                                if (e.Node.State == NodeState.AppExtCommand ||
                                    e.Node.State == NodeState.Executable ||
                                    e.Node.State == NodeState.WindowsApp)
                                {
                                    // App commands and launchable programs first get a new
                                    // ButtonAction in UserButtonsDoc, carrying a PNG icon. Other
                                    // states go straight to the assignment below.
                                    var siImage = e.Node.SiImage;
                                    // No stream is created when there is no image, so the add
                                    // methods receive null as the image.
                                    using (var stream = siImage?.Image == null ? null : new MemoryStream())
                                    {
                                        if (stream != null)
                                        {
                                            // need to set desired size before saving
                                            var sz = siImage.DesiredSize;
                                            // The icon is rendered at 24x24 for storage, and the
                                            // previous desired size is restored so the node's own
                                            // display size is unchanged.
                                            siImage.DesiredSize = new Size(24, 24);
                                            siImage.Image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                                            siImage.DesiredSize = sz;
                                        }

                                        switch (e.Node.State)
                                        {
                                            case NodeState.AppExtCommand:
                                                {
                                                    var appCommandNode = e.Node as ApplicationCommandNode;
                                                    // The add helpers skip nodes whose name is null or
                                                    // empty.
                                                    AddAppCommandButtonAction(appCommandNode.Name, appCommandNode.CommandId, appCommandNode.Text, stream);
                                                    break;
                                                }
                                            case NodeState.WindowsApp:
                                                {
                                                    var winAppNode = e.Node as WindowsAppCommandNode;
                                                    // Windows apps are stored without arguments;
                                                    // executables below pass their stored Args.
                                                    AddShellExecuteButtonAction(e.Node.Name, winAppNode?.Path, null, e.Node.Text, stream);
                                                    break;
                                                }
                                            case NodeState.Executable:
                                                {
                                                    var execNode = e.Node as ExeCommandNode;
                                                    AddShellExecuteButtonAction(e.Node.Name, execNode?.Path, execNode?.Args, e.Node.Text, stream);
                                                    break;
                                                }
                                        }
                                    }
                                }

                                // event fire and forget approach, as the changes still need to be persisted by the user
                                AssignButtonAction(new AssignButtonActionArgs()
                                {
                                    Image = e.Node.Image,
                                    ActionID = e.Node.Name,
                                    DescriptionText = e.Node.DescriptionText,
                                    Text = e.Node.Text
                                });
                            }
                            return;
                        }
                }
            }
            finally
            {
                // Both flags go back to their values from before this call on every exit path,
                // including the early returns above.
                App.Profile.EnableRaisingEvents = profileEvents;
                ServiceState.File.TrackState = trackState;
            }
        }

        // this deals with button output action renames (including macro renames)
        void ReplaceButtonOutputAction(string oldId, string newId)
        {
            // Every .xml file in the user profile directory is loaded in parallel into its own
            // XmlUserProfile. Only files whose outputs actually changed are saved.
            var systemProfiles = Directory.GetFiles(XMLDocs.UserProfileDirectory, "*.xml");
            Parallel.ForEach(systemProfiles, item =>
            {
                XmlUserProfile profile = new XmlUserProfile();
                try
                {
                    using (StreamReader reader = new StreamReader(item, Encoding.UTF8))
                    {
                        // The file URI gives the reader a base URI for the document being loaded.
                        using (XmlTextReader textreader = new XmlTextReader("file:///" + item, reader))
                        {
                            // With no resolver, external resources referenced by the document are
                            // not fetched while loading.
                            textreader.XmlResolver = null;
                            profile.Load(textreader);
                        }
                    }
                }
                catch (XmlException ex)
                {
                    // A file that fails to parse is logged and skipped; the remaining files are
                    // still processed.
                    Log.Message($"File: {item}, XmlException: {ex.Message}", true);
                    return;
                }
                if (profile.ReplaceButtonOutputAction(oldId, newId))
                    profile.Save();
            });
        }

        // this deals with any action that has a dependency on the deleted button action
        void RemoveButtonOutputAction(string deletedCommand)
        {
            // Uses the same parallel per-file load as the rename path and runs from a background
            // task after a deletion.
            var systemProfiles = Directory.GetFiles(XMLDocs.UserProfileDirectory, "*.xml");
            Parallel.ForEach(systemProfiles, item =>
            {
                XmlUserProfile profile = new XmlUserProfile();
                try
                {
                    using (StreamReader reader = new StreamReader(item, Encoding.UTF8))
                    {
                        using (XmlTextReader textreader = new XmlTextReader("file:///" + item, reader))
                        {
                            textreader.XmlResolver = null;
                            profile.Load(textreader);
                        }
                    }
                }
                catch (XmlException ex)
                {
                    Log.Message($"File: {item}, XmlException: {ex.Message}", true);
                    return;
                }
                // The || short-circuits: sequence cleanup runs only when no output action was
                // removed. Either change leads to a save.
                if (profile.RemoveButtonOutputAction(deletedCommand) || profile.RemoveSequenceAction(deletedCommand))
                    profile.Save();
            });
        }

        // removes a macro from the button action list, otherwise treat it as a regular button action
        void RemoveMacro(MacroNode macroNode)
        {
            // The tree node is dropped first, then the macro's Sequence ButtonAction in its own
            // profile is removed.
            macroNode.Remove();
            var profile = macroNode.Profile;
            // remove macro entry from both action sequences and macros tables
            var ba = string.Format(XMLDocs.XPathCustomFormatter, "ButtonActions/ButtonAction[@Type='Sequence'][ID={0:V}]", macroNode.Name);
            var macroActionNode = profile.DocumentElement.SelectSingleNode(ba);
            if (macroActionNode == null)
            {
                // left over from variant profiles
                macroActionNode = profile.DocumentElement.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "MacroTable/MacroEntry[ID={0:V}]", macroNode.Name));
            }

            // References inside other sequences are removed only when a definition was found.
            if (macroActionNode != null)
            {
                macroActionNode.Prune();
                // also remove references to it from any action sequences actions
                var l = profile.DocumentElement.SelectNodes(string.Format(XMLDocs.XPathCustomFormatter, "ButtonActions/ButtonAction[@Type='Sequence']/Sequence/ActionID[.={0:V}]", macroNode.Name));
                if (l != null)
                {
                    foreach (XmlNode node in l)
                    {
                        node.ParentNode.RemoveChild(node);  // there's no prune() overload for a collection element
                    }
                }
            }
            // macros may refer to other macros (externally: in the host platform kernel), so reset!
            profile.ReplaceControlInfoActionID(macroNode.Name);
            // Outputs pointing at the macro are removed, and the profile is saved before the
            // background scan of the other files.
            profile.RemoveButtonOutputAction(macroNode.Name);
            profile.Save();
            var name = macroNode.Name; // close enough to closure on the value, this doesn't run on UI thread
            // this is the only time we are fine with a UI lag
            Task.Run(() =>
            {
                RemoveButtonOutputAction(name);
            });
        }

        void RemoveRadialMenu(RadialMenuNode rmNode)
        {
            rmNode.Remove();
            // remove action from both ButtonActions and Menus table
            string menu = string.Format(XMLDocs.XPathCustomFormatter, "ButtonActions/ButtonAction[@Type='Menu'][ID={0:V}]", rmNode.Name);
            var buttonActionNode = rmNode.Profile.DocumentElement.SelectSingleNode(menu);
            buttonActionNode.Prune();
            // macros may refer to menus (externally: in the host platform kernel), so reset!
            rmNode.Profile.ReplaceControlInfoActionID(rmNode.Name);
            menu = string.Format(XMLDocs.XPathCustomFormatter, "Menus/Menu[ID={0:V}]", rmNode.MenuID);
            var menuActionNode = rmNode.Profile.DocumentElement.SelectSingleNode(menu);
            // Sector ActionIDs are selected before the menu is pruned so their button actions can
            // be removed afterwards.
            var inner = menuActionNode.SelectNodes("Button/Output/ActionID").Cast<XmlNode>();
            menuActionNode.Prune();
            // and when the radial menu is gone, so should the button actions from each sector
            // even though it doesn't make sense to have such an empty action, they may do nothing currently
            if (inner != null)
            {
                foreach (XmlNode innerNode in inner)
                {
                    // Each sector's button action is removed by the text of its ActionID.
                    rmNode.Profile.RemoveButtonAction(innerNode.InnerText);
                }
            }
            // Outputs referring to the menu name are removed and the profile is saved before the
            // other profile files are scanned.
            rmNode.Profile.RemoveButtonOutputAction(rmNode.Name);
            rmNode.Profile.Save();
            var name = rmNode.Name; // close enough to closure on the value, this doesn't run on UI thread
            // this is the only time we are fine with a UI lag
            Task.Run(() =>
            {
                RemoveButtonOutputAction(name);
            });
        }

        void AddAppCommandButtonAction(string id, string appid, string label, MemoryStream image)
        {
            // An empty ID is ignored, so nothing is written for a node without a name.
            if (!string.IsNullOrEmpty(id))
            {
                UserButtonsDoc.AddAppCommandButtonAction(id, appid, label, image);
            }
        }

        void AddShellExecuteButtonAction(string id, string path, string args, string label, MemoryStream image)
        {
            // Same guard as above; a null path or args is passed through unchanged.
            if (!string.IsNullOrEmpty(id))
            {
                UserButtonsDoc.AddShellExecuteButtonAction(id, path, args, label, image);
            }
        }
    }
}
