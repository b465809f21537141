/*
 * A borderless, fixed-size editor window with a title label, minimize and close buttons, and a
 * bottom bar holding a close button and a restore-defaults button. It hosts two flyouts: one for
 * picking a button bank and one for picking a command for a button. Outside the designer, the
 * constructor subscribes to the app view model and profile, so bank-list changes rebuild the bank
 * flyout and profile or property changes call UpdateViewFromProfileAsync. A command-button click
 * records CurrentButton and then opens either the commands flyout or a shortcut editor. Dispose
 * releases the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using BriteZa.SmartUi.Resources;

namespace BriteZa.SmartUi
{
	/// <summary>
	/// ButtonData is never assigned in this class, so it must be set before ReadOnly,
	/// RestoreDefaults or a command-button click touches it.
	/// </summary>
	internal class BaseEditor : CommandEditorBase
	{
		private IContainer components;
		protected Label WindowName;
		protected FlatButton OK;
		protected Panel BottomPanel;
		protected FlatButton MinimizeButton;
		protected FlatButton CloseButton;
		protected FlatButton DefaultsButton;

		private void InitializeComponent()
		{
			this.WindowName = new Label();
			this.OK = new FlatButton();
			this.BottomPanel = new Panel();
			this.DefaultsButton = new FlatButton();
			this.MinimizeButton = new FlatButton();
			this.CloseButton = new FlatButton();
			this.BottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// WindowName
			// 
			this.WindowName.BackColor = Color.Transparent;
			this.WindowName.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.WindowName.ForeColor = Color.FromArgb(133, 133, 133);
			this.WindowName.Location = new Point(28, 36);
			this.WindowName.Margin = new Padding(0);
			this.WindowName.Name = "WindowName";
			this.WindowName.Size = new Size(210, 20);
			this.WindowName.TabIndex = 57;
			this.WindowName.Text = "BaseButtonEditor";
			this.WindowName.TextAlign = ContentAlignment.MiddleLeft;
			this.WindowName.MouseDown += this.BaseEditor_MouseDown;
			// 
			// OK
			// 
			this.OK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.OK.BackColor = Color.White;
			this.OK.DialogResult = DialogResult.OK;
			this.OK.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
			this.OK.FlatAppearance.MouseOverBorderColor = Color.FromArgb(102, 102, 102);
			this.OK.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.OK.Image = null;
			this.OK.ImageMargin = new Padding(0);
			this.OK.IsMouseOver = false;
			this.OK.Location = new Point(690, 16);
			this.OK.Name = "OK";
			this.OK.Selectable = false;
			this.OK.Size = new Size(90, 28);
			this.OK.TabIndex = 12;
			this.OK.UseVisualStyleBackColor = false;
			this.OK.Click += this.OK_Click;
			// 
			// BottomPanel
			// 
			this.BottomPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.BottomPanel.BackColor = Color.White;
			this.BottomPanel.BackgroundImage = Resource.ButtonConfigBottom;
			this.BottomPanel.BackgroundImageLayout = ImageLayout.None;
			this.BottomPanel.Controls.Add(this.DefaultsButton);
			this.BottomPanel.Controls.Add(this.OK);
			this.BottomPanel.Location = new Point(1, 574);
			this.BottomPanel.Name = "BottomPanel";
			this.BottomPanel.Size = new Size(810, 60);
			this.BottomPanel.TabIndex = 13;
			this.BottomPanel.MouseDown += this.BaseEditor_MouseDown;
			// 
			// DefaultsButton
			// 
			this.DefaultsButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.DefaultsButton.BackColor = Color.White;
			this.DefaultsButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
			this.DefaultsButton.FlatAppearance.MouseOverBorderColor = Color.FromArgb(102, 102, 102);
			this.DefaultsButton.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.DefaultsButton.Image = null;
			this.DefaultsButton.ImageMargin = new Padding(0);
			this.DefaultsButton.ImeMode = ImeMode.NoControl;
			this.DefaultsButton.IsMouseOver = false;
			this.DefaultsButton.Location = new Point(525, 16);
			this.DefaultsButton.Name = "DefaultsButton";
			this.DefaultsButton.Selectable = false;
			this.DefaultsButton.Size = new Size(155, 28);
			this.DefaultsButton.TabIndex = 13;
			this.DefaultsButton.UseVisualStyleBackColor = false;
			this.DefaultsButton.Click += this.DefaultsButton_Click;
			// 
			// MinimizeButton
			// 
			this.MinimizeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.MinimizeButton.BackColor = Color.Transparent;
			this.MinimizeButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
			this.MinimizeButton.FlatAppearance.BorderSize = 0;
			this.MinimizeButton.FlatAppearance.MouseOverBorderColor = Color.FromArgb(102, 102, 102);
			this.MinimizeButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Min_hover;
			this.MinimizeButton.Image = Resource.SmartUI_BTN_Min;
			this.MinimizeButton.ImageMargin = new Padding(0);
			this.MinimizeButton.IsMouseOver = false;
			this.MinimizeButton.Location = new Point(753, 5);
			this.MinimizeButton.Name = "MinimizeButton";
			this.MinimizeButton.Selectable = false;
			this.MinimizeButton.Size = new Size(29, 22);
			this.MinimizeButton.TabIndex = 47;
			this.MinimizeButton.UseVisualStyleBackColor = false;
			this.MinimizeButton.Click += this.MinimizeButton_Click;
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.CloseButton.BackColor = Color.Transparent;
			this.CloseButton.DialogResult = DialogResult.OK;
			this.CloseButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
			this.CloseButton.FlatAppearance.BorderSize = 0;
			this.CloseButton.FlatAppearance.MouseOverBorderColor = Color.FromArgb(102, 102, 102);
			this.CloseButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
			this.CloseButton.Image = Resource.SmartUI_BTN_Close;
			this.CloseButton.ImageMargin = new Padding(0);
			this.CloseButton.IsMouseOver = false;
			this.CloseButton.Location = new Point(782, 5);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Selectable = false;
			this.CloseButton.Size = new Size(29, 22);
			this.CloseButton.TabIndex = 48;
			this.CloseButton.UseVisualStyleBackColor = false;
			this.CloseButton.Click += this.CloseButton_Click;
			// 
			// BaseEditor
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.FromArgb(250, 250, 250);
			this.BackgroundImage = Resource.ButtonConfigBack;
			this.BackgroundImageLayout = ImageLayout.None;
			this.ClientSize = new Size(812, 635);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.MinimizeButton);
			this.Controls.Add(this.BottomPanel);
			this.Controls.Add(this.WindowName);
			this.DoubleBuffered = true;
			this.FormBorderStyle = FormBorderStyle.None;
			this.Icon = Resource.Install_3dxicon;
			this.Margin = new Padding(3, 2, 3, 2);
			this.MaximizeBox = false;
			this.Name = "BaseEditor";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Buttons";
			this.MouseDown += this.BaseEditor_MouseDown;
			this.BottomPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The value -1 means no button has been chosen yet; CommandsFlyout_Deactivate and
		/// EnableMacroRecordingMode check for it.
		/// </summary>
		protected int CurrentButton { get; private set; } = -1;

		/// <summary>
		/// The bottom buttons are sized to their localized text plus 60 pixels. OK sits 32 pixels
		/// from the form's right edge, and DefaultsButton sits 10 pixels left of OK. For example,
		/// with width 812 and an OK width of 100, OK.X is 680; a 155-wide DefaultsButton then lands
		/// at 515.
		/// </summary>
		public BaseEditor()
		{
			InitializeComponent();

			SuspendLayout();

			OK.Text = EmbeddedResources.GetString("CloseStr");
			OK.Width = OK.MeasureText().Width + 60;
			OK.Location = new Point(Width - OK.Width - 32, OK.Location.Y);

			DefaultsButton.Text = EmbeddedResources.GetString("RestoreDefaults");
			DefaultsButton.Width = DefaultsButton.MeasureText().Width + 60;
			DefaultsButton.Location = OK.Location - new Size(DefaultsButton.Width + 10, 0);

			ResumeLayout(false);

			this.ButtonBankFlyout = new FlyoutForm
			{
				FunctionSelection = true, 
				Size = new Size(251, 322),
			};
			this.ButtonBankFlyout.Deactivate += this.ButtonBankFlyout_Deactivate;
			this.ButtonBankFlyout.TreeView.NodeSelected += this.ButtonBankFlyout_BankSelected;

			// Skipping this block in the designer keeps App.ViewModel from being touched at design
			// time; Dispose removes the same three handlers.
			if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
			{
				ButtonBank = App.ViewModel.ButtonBank;

				App.ViewModel.ButtonBankListChanged += this.ViewModel_ButtonBankListChanged;
				App.ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;

				App.Profile.ProfileChanged += this.Profile_ProfileChanged;
			}
		}

		public event EventHandler Defaults;

		private bool readOnly;

		/// <summary>
		/// The setter acts only on a real change, and then flips every command button and the
		/// defaults button together.
		/// </summary>
		public bool ReadOnly
		{
			get => this.readOnly;
			set
			{
				if (this.readOnly != value)
				{
					this.readOnly = value;

					for (int i = 0; i < this.ButtonData.Length; i++)
					{
						this.ButtonData[i].CommandButton.Enabled = !value;
					}

					this.DefaultsButton.Enabled = !value;
				}
			}
		}

		/// <summary>
		/// The Deactivate handler moves from the old flyout to the new one, so a replaced flyout no
		/// longer clears FlyoutActive on this form.
		/// </summary>
		public override CommandFlyoutForm CommandsFlyout
		{
			get => base.CommandsFlyout;
			set
			{
				if (CommandsFlyout != value)
				{
					if (CommandsFlyout != null)
					{
						CommandsFlyout.Deactivate -= this.CommandsFlyout_Deactivate;
					}

					base.CommandsFlyout = value;

					if (CommandsFlyout != null)
					{
						CommandsFlyout.Deactivate += this.CommandsFlyout_Deactivate;
					}
				}
			}
		}

		internal FlyoutForm AppcfgFlyout { get; set; }

		protected string ButtonBank
		{
			get => ActionSet;
			set => ActionSet = value;
		}

		protected FlyoutForm ButtonBankFlyout { get; private set; }

		protected UIButtonData[] ButtonData { get; set; }

		protected Thread ThreadAppExtensionFiles { get; set; }

		/// <summary>
		/// DialogResult is set before closing so a ShowDialog caller gets the chosen result; the
		/// close and OK buttons call base.Close directly instead.
		/// </summary>
		public void Close(DialogResult result = DialogResult.OK)
		{
			this.DialogResult = result;
			base.Close();
		}

		/// <summary>
		/// CurrentButton must be a valid index into ButtonData here, which means a button has
		/// already been clicked.
		/// </summary>
		protected override string GetCurrentActionID() => ButtonData[CurrentButton].ActionID;

		#region Event Handlers

		/// <summary>
		/// An open shortcut editor is closed first, which runs ShortcutEditor_FormClosed and saves
		/// its shortcut.
		/// </summary>
		protected virtual void BaseEditor_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.shortcutEditor != null)
			{
				this.shortcutEditor.Close();
			}

			base.BaseMouseDown(sender, e);
		}

		protected void CommandButton_Click(object sender, EventArgs e)
		{
			// The sender's Tag holds the button's index into ButtonData.
			this.CurrentButton = (int)((Control)sender).Tag;

			// Only a mouse click within the rightmost 24 pixels opens the flyout. For a 200-wide
			// button, that is X of 176 or more. Keyboard clicks carry plain EventArgs and go to
			// shortcut recording.
			if (e is MouseEventArgs args && args.X >= ((Control)sender).Width - 24)
			{
				ButtonData[this.CurrentButton].CommandButton.FlyoutActive = true;

				// The code waits up to five seconds for the background thread before using the
				// tree. Join exceptions for an unstarted or interrupted thread are ignored, and
				// the flyout opens anyway.
				if (ThreadAppExtensionFiles != null)
				{
					try
					{
						ThreadAppExtensionFiles.Join(5000);
					}
					catch(ThreadStateException)
					{
					}
					catch(ThreadInterruptedException)
					{
					}
				}

				// The search filter is cleared first so the current action's node can be selected
				// and scrolled into view.
				CommandsFlyout.ClearSearchFilter();
				CommandsFlyout.TreeView.SelectNode(ButtonData[this.CurrentButton].ActionID);
				CommandsFlyout.ScrollToSelection();

				// The flyout is placed 9 pixels right of the button, 13 pixels above its vertical
				// centre, and then kept on screen. A button with Right 300, Top 100 and Height 40
				// gives the client point (309, 107).
				CommandsFlyout.Location = MainPanel.CheckScreenEdges(this.PointToScreen(new Point(ButtonData[this.CurrentButton].CommandButton.Right + 9, ButtonData[this.CurrentButton].CommandButton.Top + ButtonData[this.CurrentButton].CommandButton.Height / 2 - 13)), CommandsFlyout.Size, this);
				CommandsFlyout.SetRegion();
				CommandsFlyout.Show(this);
			}
			else
			{
				EnableMacroRecordingMode(this.CurrentButton);
			}
		}

		private void DefaultsButton_Click(object sender, EventArgs e)
		{
			// State tracking is off during the confirmation and restore, and the finally block
			// brings back the old value even if OnDefaults throws.
			bool oldTrackState = ServiceState.File.TrackState;

			try
			{
				ServiceState.File.TrackState = false;

				using (MessagePanel panel = new MessagePanel(MessagePanel.Buttons.OKCancel, MessagePanel.Icon.Warning))
				{
					panel.OK = EmbeddedResources.GetString("Restore");
					panel.Caption = EmbeddedResources.GetString("ConfirmRestoreDefaults");
					panel.Text = EmbeddedResources.GetString("CustomSettingsWillBeDeleted");
					if(panel.ShowDialog(this) == DialogResult.OK)
					{
						OnDefaults(e);
					}
				}
			}
			finally
			{
				ServiceState.File.TrackState = oldTrackState;
			}
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		private void MinimizeButton_Click(object sender, EventArgs e)
		{
			Minimize();
		}

		private void OK_Click(object sender, EventArgs e)
		{
			base.Close();
		}


		private void ButtonBankFlyout_Deactivate(object sender, EventArgs args)
		{
		}

		/// <summary>
		/// The flyout hides before any dialog opens. The name "AddButtonBank..." matches the entry
		/// added in ViewModel_ButtonBankListChanged; any other name is a bank key.
		/// </summary>
		private void ButtonBankFlyout_BankSelected(object sender, NodeSelectedEventArgs e)
		{
			this.ButtonBankFlyout.Hide();
			if(e.Node.Name == "AddButtonBank...")
			{
				using(AddButtonBank dlg = new AddButtonBank
				{
					ApplicationName = App.ViewModel.ApplicationName,
				})
				{
					if(dlg.ShowModal(this) == DialogResult.OK)
					{
						App.ViewModel.AddButtonBank(dlg.ButtonBankID, dlg.ButtonBankName);
					}
				}
			}
			else
			{
				App.ViewModel.ButtonBank = e.Node.Name;
			}
		}

		/// <summary>
		/// Layout is suspended while default applications and tooltips are rebuilt, so the tree
		/// redraws once.
		/// </summary>
		protected virtual void OnAssociationsChanged(EventArgs e)
		{
			if (this.CommandsFlyout != null)
			{
				this.CommandsFlyout.SuspendLayout();
				ButtonActionCollection.AddDefaultApplications(CommandsFlyout.TreeView, App.ViewModel.Associations);
				this.CommandsFlyout.AddTooltips();
				CommandsFlyout.ResumeLayout();
			}
		}

		private void ViewModel_ButtonBankListChanged(object sender, EventArgs eventArgs)
		{
			var flyout = this.ButtonBankFlyout;

			// Each node's Name keeps the bank key, which ButtonBankFlyout_BankSelected reads. Its
			// text is the translated Value, or the translated Key when Value is blank.
			flyout.TreeView.Clear();
			foreach (var entry in App.ViewModel.ButtonBanks)
			{
				string name;
				if (!string.IsNullOrWhiteSpace(entry.Value))
				{
					name = EmbeddedResources.Translate(entry.Value);
				}
				else
				{
					name = EmbeddedResources.Translate(entry.Key);
				}

				flyout.TreeView.Nodes.Add(new TextNode
				{
					Name = entry.Key,
					Text = name,
					DescriptionText = entry.Key,
				});
			}
			flyout.TreeView.SortAll();

			// These edit-mode entries are added after SortAll, so they are not part of that sort.
			if (CmdLineArgs.Edit)
			{
				if ((App.ViewModel.ButtonBanks?.Count ?? 0) == 0)
				{
					const string key = "Default";
					flyout.TreeView.Nodes.Add(new TextNode
					{
						Name = key,
						Text = EmbeddedResources.Translate("STR_DEFAULT_BUTTONBANK"),
						DescriptionText = key,
					});
				}

				const string addString = "AddButtonBank...";
				string s = EmbeddedResources.GetString(addString);
				string des = EmbeddedResources.GetString("AddButtonBank");
				flyout.TreeView.Nodes.Add(new TextNode
				{
					Name = addString,
					Text = s,
					DescriptionText = des,
				});
			}

			// Tooltips need a window handle, so when none exists yet they are added once
			// HandleCreated fires.
			if (flyout.IsHandleCreated)
			{
				flyout.AddTooltips();
			}
			else
			{
				//We need to append the tooltips once the handle has been created
				flyout.HandleCreated += (s, e) =>
				{
					flyout.AddTooltips();
				};
			}
			flyout.TreeView.ArrangeNodes();
		}

		private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// The editor closes when it edits the application configuration, the app's own
				// mapping dialog is enabled, and the product is not a 2D mouse.
				case nameof(ViewModel.UseAppButtonMappingDialog):
					// requirement: Application.CFG has disable the button mapping dialog.
					if (this.Configuration == ConfigurationType.Application &&
						App.ViewModel.UseAppButtonMappingDialog &&
						!DeviceHelper.Is2DMouse(App.ViewModel.Product))
					{
						base.Close();
					}
					break;
				case nameof(ViewModel.ButtonBank):
					if (CmdLineArgs.Edit)
					{
						// The returned task is discarded, so the refresh runs without this handler
						// waiting for it.
						_ = UpdateViewFromProfileAsync();
					}
					break;
				case nameof(ViewModel.ProfileID):
					if (CmdLineArgs.Edit)
					{
						_ = UpdateViewFromProfileAsync();
					}
					break;

				case nameof(ViewModel.SyncID):
					if (CmdLineArgs.Edit)
					{
						_ = UpdateViewFromProfileAsync();
					}
					break;
				case nameof(ViewModel.Associations):
					OnAssociationsChanged(new EventArgs());
					break;
			}
		}

		private void Profile_ProfileChanged(object sender, ProfileChangedEventArgs e)
		{
			try
			{
				// The refresh is marshalled to the UI thread, and any exception thrown while
				// dispatching it is swallowed.
				this.InvokeIfRequired(async c =>
				{
					await c.UpdateViewFromProfileAsync();
					c.Update();
					c.Invalidate();
				});

			}
			catch
			{
			}
		}

		/// <summary>
		/// This clears the FlyoutActive flag that CommandButton_Click set on the current button.
		/// </summary>
		private void CommandsFlyout_Deactivate(object sender, EventArgs e)
		{
			if(CurrentButton >= 0)
			{
				ButtonData[CurrentButton].CommandButton.FlyoutActive = false;
			}
		}

		private void ShortcutEditor_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The field is cleared before saving, so a later mouse-down does not try to close an
			// editor that is already closed.
			ShortcutEditor tmp = this.shortcutEditor;
			this.shortcutEditor = null;

			if(tmp != null)
			{
				this.SaveShortcut(tmp);
				tmp.Dispose();
			}
		}

		#endregion Event Handlers

		protected override void AssignButtonAction(AssignButtonActionArgs data)
		{
		}

		protected virtual Task UpdateViewFromProfileAsync() { return Task.CompletedTask; }

		/// <summary>
		/// The view model and profile events hold references to this form, so they are detached
		/// here along with the designer components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				App.ViewModel.ButtonBankListChanged -= this.ViewModel_ButtonBankListChanged;
				App.ViewModel.PropertyChanged -= this.ViewModel_PropertyChanged;

				App.Profile.ProfileChanged -= this.Profile_ProfileChanged;

				components?.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Defaults are restored before the Defaults event fires, so subscribers see the restored
		/// state.
		/// </summary>
		protected virtual void OnDefaults(EventArgs e)
		{
			RestoreDefaults();

			Defaults?.Invoke(this, e);
		}

		protected virtual void RestoreDefaults()
		{
			// This list collects each distinct Output/ActionID from the pruned nodes, and
			// RemoveButtonAction runs on them after the loop.
			var keysToDelete = new List<string>();
			for (int i = 0; i < ButtonData.Length; i++)
			{
				string deviceID = ButtonData[i].DeviceID;
				string buttonbankID = ButtonBank;
				string buttonID = ButtonData[i].ButtonID;
				string v3dkID = ButtonData[i].V3DKID;

				const string RemoveCommand = "Devices/Device[ID={0:V}]/ButtonBank[ID={1:V}]/Button";

				// The query matches a Button under this device and the current bank whose Input
				// ActionID equals either the V3DKID or the ButtonID.
				string xpath = string.Format(XMLDocs.XPathCustomFormatter, RemoveCommand + "[Input/ActionID={2:V} or Input/ActionID={3:V}]", deviceID, buttonbankID, v3dkID, buttonID);
				if (UserButtonsDoc.DocumentElement.SelectSingleNode(xpath) is XmlNode buttonNode)
				{
					string actionto = buttonNode.SelectSingleNode("Output/ActionID")?.InnerText;
					if (!string.IsNullOrEmpty(actionto))
					{
						if (!keysToDelete.Contains(actionto))
						{
							keysToDelete.Add(actionto);
						}
					}
					buttonNode.Prune();
				}

				// Modified is cleared for every button, whether or not a user node was found.
				ButtonData[i].Modified = false;
			}

			foreach (var key in keysToDelete)
			{
				RemoveButtonAction(key);
			}
		}

		/// <summary>
		/// Clearing ActiveControl takes focus off the button. The editor opens modeless, owned by
		/// this form.
		/// </summary>
		protected void EnableMacroRecordingMode(int buttonIndex)
		{
			if(buttonIndex == -1)
			{
				return;
			}

			ActiveControl = null;

			this.shortcutEditor = new ShortcutEditor(ButtonData[buttonIndex].CommandButton);
			this.shortcutEditor.FormClosed += ShortcutEditor_FormClosed;
			this.shortcutEditor.Show(this);
		}

		/// <summary>
		/// This holds the open shortcut editor, or null. EnableMacroRecordingMode sets it and
		/// ShortcutEditor_FormClosed clears it.
		/// </summary>
		private ShortcutEditor shortcutEditor;
	}
}
