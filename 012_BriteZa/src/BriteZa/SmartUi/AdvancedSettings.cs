/*
 * Shows and edits advanced settings for the current application and device: six per-axis speed
 * rows on a built-in Speed tab, navigation summary checkboxes, LED and calibration controls, and
 * extra tabs built at run time from a UI layout in XML. Axis edits go into the user appcfg
 * document through SaveModifiedControls, falling back from the device-specific profile to the base
 * device, and values are read back through GetNodeValue across the user, default and base
 * documents. Application-specific options live in a separate settings file found by SyncID; a
 * FileSystemWatcher and a change counter reload it on the UI thread, and setting
 * AppSettingsExtFile rebuilds the dynamic tabs before reading it. Handlers are detached, or the
 * Tag flag is used, so that programmatic changes to controls are not written back as user edits.
 */
namespace BriteZa.SmartUi;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

public class AdvancedSettings : SingleBorderPanel
{
	/// <summary>
	/// Number of axis rows; indices 0 to 2 form the pan/zoom group and 3 to 5 the rotation group,
	/// matching the order of the two image arrays below.
	/// </summary>
	private const int NumAxes = 6;
	/// <summary>
	/// XPath of the LED setting, used against the user, default and base global documents.
	/// </summary>
	private const string LEDsEnabledQuery = "/Global/Settings/LEDsEnabled";
	private readonly Color activeHeaderColor          = Color.FromArgb(77, 77, 77);
	private readonly Color inactiveHeaderColor        = Color.FromArgb(175, 175, 175);
	/// <summary>
	/// Icons shown beside each axis row while its Active box is checked; indexed by axis number, so
	/// the order must match axisData.
	/// </summary>
	private readonly Image[] enabledAxisImages        = new Image[] {
															Resource.SmartUI_DoFIcon_PanH,
															Resource.SmartUI_DoFIcon_Zoom,
															Resource.SmartUI_DoFIcon_PanV,
															Resource.SmartUI_DoFIcon_Tilt,
															Resource.SmartUI_DoFIcon_Roll,
															Resource.SmartUI_DoFIcon_Spin,
														};
	/// <summary>
	/// Greyed-out counterparts of enabledAxisImages, shown while an axis is inactive; same index
	/// order.
	/// </summary>
	private readonly Image[] disabledAxisImages       = new Image[] {
															Resource.SmartUI_DoFIcon_PanH_inactive,
															Resource.SmartUI_DoFIcon_Zoom_inactive,
															Resource.SmartUI_DoFIcon_PanV_inactive,
															Resource.SmartUI_DoFIcon_Tilt_inactive,
															Resource.SmartUI_DoFIcon_Roll_inactive,
															Resource.SmartUI_DoFIcon_Spin_inactive,
														};
	/// <summary>
	/// Controls created by ConstructLayout from the layout XML, cleared and refilled on every
	/// rebuild; Defaults_Click and LoadApplicationSettings match each control's Name against
	/// setting IDs.
	/// </summary>
	private readonly List<Control> dynamicControls    = new List<Control>();
	/// <summary>
	/// One entry per tab; each head label's Tag is its index here, and after ConstructLayout the
	/// built-in Speed tab is always the last entry.
	/// </summary>
	private readonly List<TabData> sectionTabs        = new List<TabData>();
	private readonly FileSystemWatcher appSettingsExtFileWatcher;
	/// <summary>
	/// Lets a newer SetAppSettingsExtFileAsync call cancel a pending lookup; set back to null when
	/// a lookup finishes and no newer call has replaced it.
	/// </summary>
	private CancellationTokenSource cancelSetAppSettingsExt = new CancellationTokenSource();
	/// <summary>
	/// Document that held the UI/AdvancedSettings/Tabs node for the current layout, or null;
	/// DefaultValue elements are read from it.
	/// </summary>
	private XmlDocument layoutDoc;
	/// <summary>
	/// Incremented from the watcher thread on every write event; ReadAppSettingsExtFile compares it
	/// before and after a read to decide whether to read again.
	/// </summary>
	private int appSettingsExtFileChangeCount;
	/// <summary>
	/// 0 or 1 flag, set with Interlocked.Exchange, that keeps only one reader of the settings file
	/// running at a time.
	/// </summary>
	private int readingAppSettingsExtFile;
	private string appSettingsExtFile;
	/// <summary>
	/// Per-axis controls and action IDs, created once by ConstructSpeedTab and refilled by
	/// LoadAxisConfiguration.
	/// </summary>
	private AxisData[] axisData;
	/// <summary>
	/// Index into sectionTabs of the visible tab.
	/// </summary>
	private int currentTab ;
	private ViewModel viewModel;
	private bool readOnly;

	private IContainer components;
	private FlatButton OK;
	private FlatButton Defaults;
	private PictureBoxEx AppIcon;
	private NoPaddingLabel AppName;
	private Label label2;
	private Label label5;
	private Label label6;
	private FlatCheckBox PanZoom;
	private FlatCheckBox Rotation;
	private FlatCheckBox Dominant;
	private Label label7;
	private Label label8;
	private Label label9;
	private FlatRadioButton ForwardBackward;
	private FlatRadioButton UpDown;
	private Label label4;
	private Label label11;
	private FlatButton CloseButton;
	private FlatButton MinimizeBtn;
	private UnderlineArrow underlineArrow;
	private FlyoutButton SwitchAppcfg;
	private Label DeviceSettingsLabel;
	private Label DeviceSettingsUnderline;
	private FlatCheckBox LEDsEnabled;
	private Label LEDsEnabledLabel;
	private FlatButton CalibrateBtn;

	// Constructors

	public event EventHandler AppSettingsExtChanged;

	/// <summary>
	/// Builds the designer controls, then sizes OK and Defaults to their captions: each gets its
	/// text width plus 60 px, OK's right edge sits 31 px from the right edge and Defaults ends 10
	/// px left of OK. A 40 px caption, for example, makes OK 100 px wide with its left edge at
	/// Width minus 131.
	/// </summary>
	private AdvancedSettings()
		{
			InitializeComponent();

			SuspendLayout();
			// Resize and Reposition
			OK.Width = OK.MeasureText().Width + 60;
			OK.Location = new Point(Width - OK.Width - 31, OK.Location.Y);
			Defaults.Width = Defaults.MeasureText().Width + 60;
			Defaults.Location = new Point(OK.Location.X - Defaults.Width - 10, OK.Location.Y);
			ResumeLayout(false);
			PerformLayout();
		}

	/// <summary>
	/// Order matters here: ConstructSpeedTab must run before SetAppSettingsExtFileAsync, because
	/// setting AppSettingsExtFile calls ConstructLayout, which takes the speed tab from the end of
	/// sectionTabs, and axisData must exist before LoadAxisConfiguration fills it.
	/// </summary>
	public AdvancedSettings(ViewModel vm) : this()
		{
			viewModel = vm;
			viewModel.PropertyChanged += ViewModel_PropertyChanged;
			viewModel.UserAppCfgChanged += ViewModel_UserAppcfgChanged;
			XMLDocs.UserGlobalChanged += XMLDocs_UserGlobalChanged;

			// In edit mode the application name is shown on the SwitchAppcfg flyout button instead
			// of the plain label and icon.
			if (CmdLineArgs.Edit)
				{
					AppName.Visible = false;
					SwitchAppcfg.Visible = true;
					SwitchAppcfg.DataBindings.Add("OwnerDrawText", this.ViewModel, "ApplicationName");
				}
			else
				{
					AppName.DataBindings.Add("Text", this.ViewModel, "ApplicationName");
					AppIcon.DataBindings.Add("Image", this.ViewModel, "ApplicationIcon");
				}

			ConstructSpeedTab();
			// Binding ReadOnly to the view model drives the enabled state of the editable controls
			// through the ReadOnly setter.
			DataBindings.Add("ReadOnly", viewModel, "ReadOnly");

			// Only last-write changes are watched; no Filter is set, so a write to any file in
			// AppSettingsExtDir raises Changed.
			this.appSettingsExtFileWatcher = new FileSystemWatcher
				{
					NotifyFilter = NotifyFilters.LastWrite
				};
			this.appSettingsExtFileWatcher.Changed += AppSettingsExtFile_Changed;
			this.appSettingsExtFileWatcher.Path = viewModel.AppSettingsExtDir;
			this.appSettingsExtFileWatcher.EnableRaisingEvents = true;
			// Not awaited: the call runs synchronously up to its first incomplete await, and a
			// found path arrives later through the AppSettingsExtFile setter.
			SetAppSettingsExtFileAsync();

			LoadAxisConfiguration();
			// A missing LEDsEnabled node reads as enabled.
			ReadLEDsEnabledProperty();
		}

	/// <summary>
	/// Flyout shown by SwitchAppcfg_Click; it has to be assigned before that button is clicked.
	/// </summary>
	public FlyoutForm AppcfgFlyout { get; set; }

	/// <summary>
	/// Setting the value enables or disables the navigation checkboxes, zoom-direction radios,
	/// their labels, every tab body and the Defaults button together; assigning the current value
	/// again does nothing.
	/// </summary>
	public bool ReadOnly
		{
			get => readOnly;
			set
				{
					if (readOnly != value)
						{
							readOnly = value;

							PanZoom.Enabled = !value;
							label7.Enabled = !value;
							Rotation.Enabled = !value;
							label8.Enabled = !value;
							Dominant.Enabled = !value;
							label9.Enabled = !value;

							ForwardBackward.Enabled = !value;
							label4.Enabled = !value;
							UpDown.Enabled = !value;
							label11.Enabled = !value;

							for (int i = 0; i < sectionTabs.Count; ++i)
								{
									sectionTabs[i].BodyPanel.Enabled = !value;
								}

							Defaults.Enabled = !value;
						}
				}
		}

	public ViewModel ViewModel
		{
			get => viewModel;
			private set
				{
					if (viewModel != value)
						{
							viewModel = value;
						}
				}
		}

	/// <summary>
	/// Changing the path rebuilds the dynamic tabs first and only then reads the file, so
	/// LoadApplicationSettings finds the new controls; an unchanged value skips all three steps.
	/// </summary>
	public string AppSettingsExtFile
		{
			get => appSettingsExtFile;
			private set
				{
					if (appSettingsExtFile != value)
						{
							appSettingsExtFile = value;
							ConstructLayout();
							ReadAppSettingsExtFile();
							OnPropertyChanged(nameof(AppSettingsExtFile));
						}
				}
		}

	/// <summary>
	/// Detaches from the view model and stops and disposes the watcher before cancelling any
	/// pending file lookup.
	/// </summary>
	protected override void Dispose(bool disposing)
		{
			if (disposing)
				{
					if (viewModel != null)
						{
							viewModel.PropertyChanged -= ViewModel_PropertyChanged;
							viewModel.UserAppCfgChanged -= ViewModel_UserAppcfgChanged;
						}

					if (appSettingsExtFileWatcher != null)
						{
							this.appSettingsExtFileWatcher.EnableRaisingEvents = false;
							this.appSettingsExtFileWatcher.Changed -= AppSettingsExtFile_Changed;
							this.appSettingsExtFileWatcher.Dispose();
						}

					if (cancelSetAppSettingsExt != null)
						{
							cancelSetAppSettingsExt.Cancel();
							cancelSetAppSettingsExt.Dispose();
						}

					components?.Dispose();
				}
			base.Dispose(disposing);
		}

	/// <summary>
	/// The controls are refreshed from the new document before subscribers are told.
	/// </summary>
	protected void OnAppSettingsExtChanged(EventArgs eventArgs)
		{
			LoadApplicationSettings();
			AppSettingsExtChanged?.Invoke(this, eventArgs);
		}

	// Event Handlers

	private void AdvancedSettings_MouseDown(object sender, MouseEventArgs e)
		{
			// Many labels and panels share this handler, so a mouse-down on them reaches
			// BaseMouseDown just as one on the form does.
			BaseMouseDown(sender, e);
		}

	private void OK_Click(object sender, EventArgs e)
		{
			Close();
		}

	private void MinimizeBtn_Click(object sender, EventArgs e)
		{
			Minimize();
		}

	/// <summary>
	/// Restores defaults in three parts: removes the user LED override, strips the base device's
	/// AxisBank and AxisFilter elements from the user appcfg so inherited values show on reload,
	/// then resets each dynamic setting that already has a Value back to the layout's DefaultValue.
	/// </summary>
	private void Defaults_Click(object sender, EventArgs e)
		{
			XmlNode ledsNode = XMLDocs.UserGlobal.SelectSingleNode(LEDsEnabledQuery);

			if (ledsNode != null)
				{
					ledsNode.Prune();
					XMLDocs.UserGlobal.Save();
				}

			string baseDeviceID = DeviceHelper.GetBaseDeviceID(ViewModel.Device);

			XmlNode deviceNode = XMLDocs.UserAppcfg?.DocumentElement
				.SelectSingleNode($"//Devices/Device[ID='{baseDeviceID}']");

			if (deviceNode != null)
				{
					using (XmlNodeList axisBanks = XMLDocs.UserAppcfg.DocumentElement.SelectNodes($"//Devices/Device[ID='{baseDeviceID}']/AxisBank"))
						{
							foreach (XmlNode node in axisBanks)
								{
									deviceNode.RemoveChild(node);
								}
						}

					XmlNode axisFilter = XMLDocs.UserAppcfg.DocumentElement
						.SelectSingleNode($"//Devices/Device[ID='{baseDeviceID}']/AxisFilter");

					if (axisFilter != null)
						{
							deviceNode.RemoveChild(axisFilter);
						}

					XMLDocs.SaveUserAppcfgDocument();
					LoadAxisConfiguration();
				}

			if (layoutDoc != null)
				{
					// Only settings that already exist in the file are reset; a setting with no
					// Value node shows its default anyway, since LoadApplicationSettings falls
					// back to DefaultValue.
					foreach (Control control in dynamicControls)
						{
							if (control is FlatCheckBox)
								{
									XmlNode valueNode = XMLDocs.AppSettingsExt?.DocumentElement?.
										SelectSingleNode($"//AppSettings/Setting[@ID='{control.Name}']/Value");

									if (valueNode != null)
										{
											XmlNode defaultValueNode = layoutDoc.DocumentElement.
												SelectSingleNode($"//UI/AdvancedSettings/Tabs/Tab/Section/CheckBox[@ID='{control.Name}']/DefaultValue");

											valueNode.InnerText = defaultValueNode.InnerText;
										}
								}
							else if (control is Panel && control.Name != "SectionUnderline" && control.Name != "BottomPanel")
								{
									// Radio groups are stored under their panel's Name; section
									// underlines and any panel named BottomPanel are skipped.
									XmlNode valueNode = XMLDocs.AppSettingsExt?.DocumentElement?.
										SelectSingleNode($"//AppSettings/Setting[@ID='{control.Name}']/Value");

									if (valueNode != null)
										{
											XmlNode defaultValueNode = layoutDoc.DocumentElement.
												SelectSingleNode($"//UI/AdvancedSettings/Tabs/Tab/Section/RadioGroup[@ID='{control.Name}']/DefaultValue");

											valueNode.InnerText = defaultValueNode.InnerText;
										}
								}
						}

					// Writes the file with the watcher paused, then pushes the restored values
					// into the controls.
					SaveAppSettings();
					LoadApplicationSettings();
				}
		}

	/// <summary>
	/// Marks only the sender as modified so SaveModifiedControls writes just that field, then
	/// clears the mark, refreshes the summary controls and saves the user appcfg. Dominant is also
	/// hooked to this handler by LoadAxisConfiguration, after Dominant_CheckedChanged, so toggling
	/// it saves the AxisFilter value that handler set first.
	/// </summary>
	private void AxisModified(object sender, EventArgs e)
		{
			(sender as Control).Tag = true;
			SaveModifiedControls();
			(sender as Control).Tag = false;
			UpdateNavigationControls();
			XMLDocs.SaveUserAppcfgDocument();
		}

	/// <summary>
	/// Switches tabs using the head label's Tag as the sectionTabs index: hides the old body, greys
	/// its header and gives it a hand cursor, shows the new body and moves the underline arrow
	/// under its header. Clicking the current tab does nothing.
	/// </summary>
	private void SectionLabel_Click(object sender, EventArgs e)
		{
			var tag = (int) (sender as Label).Tag;
			if (tag != currentTab)
				{
					sectionTabs[currentTab].BodyPanel.Visible = false;
					sectionTabs[currentTab].HeadLabel.ForeColor = inactiveHeaderColor;
					sectionTabs[currentTab].HeadLabel.Cursor = Cursors.Hand;
					sectionTabs[tag].BodyPanel.Visible = true;
					sectionTabs[tag].HeadLabel.ForeColor = activeHeaderColor;
					sectionTabs[tag].HeadLabel.Cursor = Cursors.Default;
					underlineArrow.Left = sectionTabs[tag].HeadLabel.Left;
					underlineArrow.Width = sectionTabs[tag].HeadLabel.Width;
					currentTab = tag;
				}
		}

	/// <summary>
	/// Hover highlight for inactive headers only; the current header already uses the active
	/// colour.
	/// </summary>
	private void SectionLabel_MouseEnter(object sender, EventArgs e)
		{
			var tag = (int) (sender as Label).Tag;
			if (tag != currentTab)
				{
					sectionTabs[tag].HeadLabel.ForeColor = activeHeaderColor;
				}
		}

	/// <summary>
	/// Restores the inactive colour, leaving the current header untouched.
	/// </summary>
	private void SectionLabel_MouseLeave(object sender, EventArgs e)
		{
			var tag = (int) (sender as Label).Tag;
			if (tag != currentTab)
				{
					sectionTabs[tag].HeadLabel.ForeColor = inactiveHeaderColor;
				}
		}

	/// <summary>
	/// Setting Checked raises PanZoom_CheckedChanged just as clicking the box would.
	/// </summary>
	private void PanZoomLabel_Click(object sender, EventArgs e)
		{
			PanZoom.Checked = !PanZoom.Checked;
		}

	private void RotationLabel_Click(object sender, EventArgs e)
		{
			Rotation.Checked = !Rotation.Checked;
		}

	private void DominantLabel_Click(object sender, EventArgs e)
		{
			Dominant.Checked = !Dominant.Checked;
		}

	/// <summary>
	/// Radio labels only select their button; there is no way to clear it from the label.
	/// </summary>
	private void ForwardBackwardLabel_Click(object sender, EventArgs e)
		{
			ForwardBackward.Checked = true;
		}

	private void UpDownLabel_Click(object sender, EventArgs e)
		{
			UpDown.Checked = true;
		}

	/// <summary>
	/// Applies the group checkbox to axes 0 to 2: each Active box is set with AxisModified detached
	/// and its Tag marked, so one SaveModifiedControls pass writes all three, updating their
	/// slider, Reverse box and icon, before the handlers are restored.
	/// </summary>
	private void PanZoom_CheckedChanged(object sender, EventArgs e)
		{
			for (int i = 0; i < 3; ++i)
				{
					axisData[i].Active.CheckedChanged -= AxisModified;
					axisData[i].Active.Checked = PanZoom.Checked;
					axisData[i].Active.Tag = true;
				}

			SaveModifiedControls();

			for (int i = 0; i < 3; ++i)
				{
					axisData[i].Active.CheckedChanged += AxisModified;
					axisData[i].Active.Tag = false;
				}

			XMLDocs.SaveUserAppcfgDocument();
		}

	/// <summary>
	/// Same as PanZoom_CheckedChanged for the rotation axes, index 3 to the end.
	/// </summary>
	private void Rotation_CheckedChanged(object sender, EventArgs e)
		{
			for (int i = 3; i < axisData.Length; ++i)
				{
					axisData[i].Active.CheckedChanged -= AxisModified;
					axisData[i].Active.Checked = Rotation.Checked;
					axisData[i].Active.Tag = true;
				}

			SaveModifiedControls();

			for (int i = 3; i < axisData.Length; ++i)
				{
					axisData[i].Active.CheckedChanged += AxisModified;
					axisData[i].Active.Tag = false;
				}

			XMLDocs.SaveUserAppcfgDocument();
		}

	/// <summary>
	/// Writes the AxisFilter as Dominant or None, preferring an existing node under the exact
	/// device ID and otherwise creating the base device node and its AxisFilter as needed. The
	/// document is not saved here; the AxisModified handler that also runs for this checkbox does
	/// that.
	/// </summary>
	private void Dominant_CheckedChanged(object sender, EventArgs e)
		{
			XmlNode axisFilterNode = XMLDocs.UserAppcfg.DocumentElement
				.SelectSingleNode($"//Devices/Device[ID='{ViewModel.Device}']/AxisFilter");

			if (axisFilterNode != null)
				{
					axisFilterNode.InnerText = Dominant.Checked ? "Dominant" : "None";
					return;
				}

			// Not already set for the device-specific profile, so get the base device profile
			string baseDeviceID = DeviceHelper.GetBaseDeviceID(ViewModel.Device);

			XmlNode deviceNode = XMLDocs.UserAppcfg.DocumentElement
				.SelectSingleNode($"//Devices/Device[ID='{baseDeviceID}']");

			// Not already set for this base device, so we need at least a device node
			deviceNode ??= XMLDocs.UserAppcfg.AppendDeviceNode(baseDeviceID);

			// Relative path, so only a direct child of the device node counts.
			axisFilterNode = deviceNode.SelectSingleNode("AxisFilter");

			// A device node, but does it have the axis filter?
			axisFilterNode ??= deviceNode.AppendChild("AxisFilter");

			// Finally, set the value
			axisFilterNode.InnerText = Dominant.Checked ? "Dominant" : "None";
		}

	/// <summary>
	/// Acts only for the button that became checked, since a radio pair raises CheckedChanged for
	/// both buttons. Forward/backward maps every axis to its own input unreversed; up/down swaps
	/// the outputs of axes 1 and 2 and of 4 and 5 and reverses axes 2 and 5. Only the Reversed
	/// boxes are marked; a marked axis hands its new OutputAction to GetParentAxisNode when it
	/// falls back to the base device.
	/// </summary>
	private void ZoomDirection_CheckedChanged(object sender, EventArgs e)
		{
			if ((sender as RadioButton).Checked)
				{
					for (int i = 0; i < NumAxes; ++i)
						{
							axisData[i].Reversed.CheckedChanged -= AxisModified;
							axisData[i].Reversed.Tag = true;
						}

					if (ForwardBackward.Checked)
						{
							for (int i = 0; i < NumAxes; ++i)
								{
									axisData[i].OutputAction = axisData[i].InputAction;
									axisData[i].Reversed.Checked = false;
								}
						}
					else	// UpDown
						{
							axisData[0].OutputAction = axisData[0].InputAction;
							axisData[0].Reversed.Checked = false;
							axisData[1].OutputAction = axisData[2].InputAction;
							axisData[1].Reversed.Checked = false;
							axisData[2].OutputAction = axisData[1].InputAction;
							axisData[2].Reversed.Checked = true;

							axisData[3].OutputAction = axisData[3].InputAction;
							axisData[3].Reversed.Checked = false;
							axisData[4].OutputAction = axisData[5].InputAction;
							axisData[4].Reversed.Checked = false;
							axisData[5].OutputAction = axisData[4].InputAction;
							axisData[5].Reversed.Checked = true;
						}

					SaveModifiedControls();

					for (int i = 0; i < NumAxes; ++i)
						{
							axisData[i].Reversed.CheckedChanged += AxisModified;
							axisData[i].Reversed.Tag = false;
						}

					XMLDocs.SaveUserAppcfgDocument();
				}
		}

	/// <summary>
	/// The label's Tag holds the control it describes: a checkbox is toggled, a radio button is
	/// selected.
	/// </summary>
	private void ControlLabel_Click(object sender, EventArgs e)
		{
			if ((sender as Label).Tag is FlatCheckBox)
				{
					var checkBox = (sender as Label).Tag as FlatCheckBox;
					checkBox.Checked = !checkBox.Checked;
				}
			else if ((sender as Label).Tag is FlatRadioButton)
				{
					var radioButton = (sender as Label).Tag as FlatRadioButton;
					radioButton.Checked = true;
				}
		}

	/// <summary>
	/// Creates a Setting element named after the checkbox, with an empty Value, under AppSettings
	/// when none exists, then stores true or false and saves the file. XMLDocs.AppSettingsExt has
	/// to be loaded for this to work.
	/// </summary>
	private void CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Ensure there is an appcfg node for this application.
			const string format = "<Setting ID=\"{0}\"><Value/></Setting>";
			XmlNode propertiesNode = GetPropertiesNode();
			XmlNode node = XMLDocs.AppSettingsExt.DocumentElement
				.SelectSingleNode($"//AppSettings/Setting[@ID='{(sender as Control).Name}']");

			if (node == null)
				{
					string innerXml = string.Format(format, (sender as Control).Name);
					node = XMLDocs.AppSettingsExt.ReadNode(XmlReader.Create(new StringReader(innerXml)));
					propertiesNode.AppendChild(node);
				}

			node["Value"].InnerText = (sender as FlatCheckBox).Checked ? "true" : "false";
			SaveAppSettings();
		}

	/// <summary>
	/// Stores the selected button's Name as the Value of the setting named after its parent radio
	/// panel, so one setting holds the whole group; the event from the button being unchecked is
	/// ignored.
	/// </summary>
	private void RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// Ensure there is an appcfg node for this application.
			const string format = "<Setting ID=\"{0}\"><Value/></Setting>";

			if ((sender as FlatRadioButton).Checked)
				{
					XmlNode propertiesNode = GetPropertiesNode();
					XmlNode node = XMLDocs.AppSettingsExt.DocumentElement
						.SelectSingleNode($"//AppSettings/Setting[@ID='{(sender as Control).Parent.Name}']");

					if (node == null)
						{
							string innerXml = string.Format(format, (sender as Control).Parent.Name);
							node = XMLDocs.AppSettingsExt.ReadNode(XmlReader.Create(new StringReader(innerXml)));
							propertiesNode.AppendChild(node);
						}

					node["Value"].InnerText = (sender as Control).Name;
					SaveAppSettings();
				}
		}

	// App Settings

	private void AppSettingsExtFile_Changed(object sender, FileSystemEventArgs e)
		{
			// Runs on a watcher thread. The count goes up even while a read is in progress, so the
			// running ReadAppSettingsExtFile sees it and reads again; otherwise a read is queued
			// through BeginInvoke on this control.
			Interlocked.Increment(ref appSettingsExtFileChangeCount);

			if (readingAppSettingsExtFile != 0)
				{
					return;
				}

			ExtensionMethods.BeginInvoke(this, new Action(() => ReadAppSettingsExtFile()));
		}

	/// <summary>
	/// Builds the fixed Speed tab: an Active column, a Reverse column, a -10 to 10 slider and an
	/// icon for each of the six axes, rows 45 px apart from y 19. Sliders land at y 19, 64, and so
	/// on up to 244, so the body is label10.Right, 380 px, wide and 244 + 56 = 300 px high. The tab
	/// is added to sectionTabs and shown as current.
	/// </summary>
	private void ConstructSpeedTab()
		{
			TabData tab;
			tab.BodyPanel = new Panel
				{
					Location = new Point(271, 146),
					Visible = false,
				};
			tab.BodyPanel.MouseDown += AdvancedSettings_MouseDown;

			tab.HeadLabel = new Label();
			tab.HeadLabel.BackColor = Color.Transparent;
			tab.HeadLabel.Font = new Font("Tahoma", 14, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			tab.HeadLabel.ForeColor = inactiveHeaderColor;
			tab.HeadLabel.Cursor = Cursors.Hand;

			tab.HeadLabel.Location = new Point(271, 111);
			tab.HeadLabel.AutoSize = true;
			tab.HeadLabel.Text = EmbeddedResources.GetString(@"Speed");
			// Tag is the index the tab will have in sectionTabs, read by the SectionLabel
			// handlers.
			tab.HeadLabel.Tag = sectionTabs.Count;
			tab.HeadLabel.Click += SectionLabel_Click;
			tab.HeadLabel.MouseEnter += SectionLabel_MouseEnter;
			tab.HeadLabel.MouseLeave += SectionLabel_MouseLeave;
			Controls.Add(tab.HeadLabel);

			var label1 = new Label {
					BackColor = Color.Transparent,
					Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0),
					ForeColor = Color.Black,
					Location = new Point(40, 0),
					Name = "label1",
					Size = new Size(85, 14),
					TabIndex = 30,
					Text = EmbeddedResources.GetString(@"Active"),
					TextAlign = ContentAlignment.MiddleCenter,
				};
			label1.MouseDown += AdvancedSettings_MouseDown;
			tab.BodyPanel.Controls.Add(label1);

			var label10 = new Label {
					BackColor = Color.Transparent,
					Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0),
					ForeColor = Color.Black,
					Location = new Point(295, 0),
					Name = "label10",
					Size = new Size(85, 14),
					TabIndex = 42,
					Text = EmbeddedResources.GetString(@"Reverse"),
					TextAlign = ContentAlignment.MiddleCenter,
				};
			label10.MouseDown += AdvancedSettings_MouseDown;
			tab.BodyPanel.Controls.Add(label10);

			int y = 19;
			axisData = new AxisData[NumAxes];
			for (int i = 0; i < axisData.Length; ++i)
				{
					// Tags stay unset here; LoadAxisConfiguration sets them to false, and
					// SaveModifiedControls unboxes them as bool, so it must not run before that.
					axisData[i].Active = new FlatCheckBox();
					axisData[i].Active.Location = new Point(77, y + 15);
					axisData[i].Active.Size = new Size(14, 14);
					axisData[i].Active.CheckedChanged += AxisModified;
					tab.BodyPanel.Controls.Add(axisData[i].Active);

					axisData[i].Reversed = new FlatCheckBox();
					axisData[i].Reversed.Location = new Point(331, y + 15);
					axisData[i].Reversed.Size = new Size(14, 14);
					axisData[i].Reversed.CheckedChanged += AxisModified;
					tab.BodyPanel.Controls.Add(axisData[i].Reversed);

					axisData[i].Scale = new SpeedSliderControl();
					axisData[i].Scale.Location = new Point(111, y);
					axisData[i].Scale.Size = new Size(200, 56);
					axisData[i].Scale.Minimum = -10;
					axisData[i].Scale.Maximum = 10;
					axisData[i].Scale.TabIndex = i;
					axisData[i].Scale.BackColor = Color.Transparent;
					axisData[i].Scale.SliderValueChanged += AxisModified;
					tab.BodyPanel.Controls.Add(axisData[i].Scale);

					axisData[i].Picture = new PictureBox();
					axisData[i].Picture.Location = new Point(0, y);
					axisData[i].Picture.Size = new Size(56, 44);
					axisData[i].Picture.BackColor = Color.Transparent;
					axisData[i].Picture.Enabled = false;
					tab.BodyPanel.Controls.Add(axisData[i].Picture);

					y += 45;
				}

			tab.BodyPanel.Size = new Size(label10.Right, axisData[NumAxes - 1].Scale.Bottom);
			Controls.Add(tab.BodyPanel);

			sectionTabs.Add(tab);

			currentTab = sectionTabs.Count - 1;
			sectionTabs[currentTab].BodyPanel.Visible = true;
			sectionTabs[currentTab].HeadLabel.ForeColor = activeHeaderColor;
			sectionTabs[currentTab].HeadLabel.Cursor = Cursors.Default;
		}

	/// <summary>
	/// Rebuilds every tab except Speed from the layout XML. The speed tab is taken from the end of
	/// sectionTabs and all other tabs and dynamic controls are removed; then each Tab element
	/// becomes a 380 by 300 body panel whose header comes from its first section Name. Headers
	/// start at x 271, each moving the next right by its width plus 10, and the speed header goes
	/// after the last. The first tab becomes current, and the underline arrow shows only when there
	/// is more than one tab.
	/// </summary>
	private void ConstructLayout()
		{
			SuspendLayout();

			// Remove the standard tab from before
			var speedTab = sectionTabs[sectionTabs.Count - 1];
			speedTab.BodyPanel.Visible = false;
			speedTab.HeadLabel.ForeColor = inactiveHeaderColor;
			speedTab.HeadLabel.Cursor = Cursors.Hand;

			// Remove any old dynamic controls.
			foreach (Control control in dynamicControls)
				{
					Controls.Remove(control);
				}

			dynamicControls.Clear();

			foreach (var tab in sectionTabs)
				{
					if (tab.BodyPanel != speedTab.BodyPanel)
						{
							Controls.Remove(tab.HeadLabel);
							Controls.Remove(tab.BodyPanel);
						}
				}

			// The speed tab survives in the local copy and is added back at the end.
			sectionTabs.Clear();

			// Build new controls from XML.
			layoutDoc = null;
			int x = 271;
			// With no settings file only the speed tab remains.
			if (AppSettingsExtFile != null)
				{
					XmlNode tabsNode = XMLDocs.SelectSingleNode("//UI/AdvancedSettings/Tabs");
					if (tabsNode != null)
						{
							// Kept so Defaults_Click and LoadApplicationSettings can read
							// DefaultValue elements later.
							layoutDoc = tabsNode.OwnerDocument;

							// offsetX stays 0, so every control is left-aligned in its body; y is
							// the running top of the next row within the current tab.
							int offsetX = 0;
							int y = 0;

							foreach (XmlNode tabNode in tabsNode.ChildNodes)
								{
									// Construct the tab panels.
									if (tabNode.Name.ToLower() == "tab")
										{
											TabData tab;
											tab.BodyPanel = new Panel
											{
													Location = new Point(271, 146),
													Size = new Size(380, 300),
													Visible = false,
											};
											tab.BodyPanel.MouseDown += AdvancedSettings_MouseDown;

											// A Width attribute sets the width of section labels,
											// underlines and control rows; otherwise the 380 px
											// panel width is used.
											int width = tabNode.Attributes["Width"] != null ? Convert.ToInt32(tabNode.Attributes["Width"].InnerText)
												: tab.BodyPanel.Width;

											// Construct the section and labels.
											bool headerLabelCreated = false;
											tab.HeadLabel = null;
											foreach (XmlNode childNode in tabNode.ChildNodes)
												{
													if (childNode.Name?.ToLower() == "section")
														{
															// The section title goes at the current y; once a
															// header exists, y moves down 35 px so the controls
															// start below the title and its underline at y + 26.
															// Example: after two checkboxes y is 48, so the
															// title sits at 48, the underline at 74 and the
															// first control at 83.
															var offset = new Point(offsetX, y);

															if (headerLabelCreated)
																{
																	y += 35;
																}

															foreach (XmlNode node in childNode.ChildNodes)
																{
																	if (node.Name.ToLower() == "name")
																		{
																			var stringNode = EmbeddedResources.FindStringNode(node.InnerText);
																			var label = new Label {
																					Font = new Font("Tahoma", 14, FontStyle.Regular, GraphicsUnit.Pixel),
																					BackColor = Color.Transparent,
																					Text = stringNode?.InnerText ?? node.InnerText,
																					TextAlign = ContentAlignment.MiddleLeft,
																				};

																			// The first Name in a tab becomes its clickable
																			// header in the strip above the bodies instead of a
																			// section title.
																			if (!headerLabelCreated)
																				{
																					var size = TextRenderer.MeasureText(label.Text, label.Font);
																					label.Size = new Size(size.Width, 25);
																					label.ForeColor = inactiveHeaderColor;
																					label.Location = new Point(x, 111);
																					label.AutoSize = true;
																					x += label.Width + 10;
																					label.Tag = sectionTabs.Count;
																					label.Cursor = Cursors.Hand;
																					label.Click += SectionLabel_Click;
																					label.MouseEnter += SectionLabel_MouseEnter;
																					label.MouseLeave += SectionLabel_MouseLeave;
																					Controls.Add(label);

																					tab.HeadLabel = label;

																					headerLabelCreated = true;
																				}
																			else
																				{
																					label.ForeColor = Color.FromArgb(77, 77, 77);
																					label.Location = offset;
																					label.Size = new Size(width, 25);
																					label.MouseDown += AdvancedSettings_MouseDown;

																					// Named SectionUnderline so Defaults_Click and
																					// LoadApplicationSettings skip it when treating
																					// panels as radio groups.
																					var underline = new Panel {
																							Location = new Point(offset.X, offset.Y + 26),
																							Size = new Size(width, 1),
																							BackColor = Color.FromArgb(217, 217, 217),
																							Name = "SectionUnderline",	// No localization needed for this name.
																						};
																					underline.MouseDown += AdvancedSettings_MouseDown;
																					tab.BodyPanel.Controls.Add(underline);
																					dynamicControls.Add(underline);

																					tab.BodyPanel.Controls.Add(label);
																					dynamicControls.Add(label);
																				}
																		}
																	else if (node.Name.ToLower() == "checkbox")
																		{
																			// The checkbox Name is the setting ID, so the ID
																			// attribute is required; the label uses the
																			// localized string for the Name element when one is
																			// found, otherwise the raw text.
																			var checkbox = new FlatCheckBox {
																					Location = new Point(offsetX, y),
																					Size = new Size(14, 14),
																					Name = node.Attributes["ID"].InnerText,
																				};
																			checkbox.CheckedChanged += CheckBox_CheckedChanged;

																			var link = EmbeddedResources.FindStringNode(node["Name"]?.InnerText);
																			var label = new Label {
																					Location = new Point(offsetX + 24, y),
																					Size = new Size(width - 24, 14),
																					TextAlign = ContentAlignment.MiddleLeft,
																					Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel),
																					ForeColor = Color.Black,
																					BackColor = Color.Transparent,
																					Text = link != null ? link.InnerText : node["Name"]?.InnerText,
																					Tag = checkbox,
																				};
																			// Clicking or double-clicking the label acts on the
																			// checkbox through its Tag.
																			label.Click += ControlLabel_Click;
																			label.DoubleClick += ControlLabel_Click;

																			tab.BodyPanel.Controls.Add(checkbox);
																			tab.BodyPanel.Controls.Add(label);
																			dynamicControls.Add(checkbox);
																			dynamicControls.Add(label);

																			// Each checkbox row takes 24 px.
																			y += 24;
																		}
																	else if (node.Name.ToLower() == "radiogroup")
																		{
																			// The panel's Name is the setting ID for the whole
																			// group, and holding the buttons in one container
																			// makes them one mutually exclusive set.
																			var radioPanel = new Panel {
																					Location = new Point(offsetX, y),
																					Name = node.Attributes["ID"]?.InnerText,
																				};
																			radioPanel.MouseDown += AdvancedSettings_MouseDown;

																			foreach (XmlNode rbNode in node.ChildNodes)
																				{
																					if (rbNode.Name.ToLower() == "radiobutton")
																						{
																							// Positions are relative to the panel, so the first
																							// button is at 0,0 and each later one 24 px lower.
																							var radiobutton = new FlatRadioButton {
																									Location = new Point(offsetX - radioPanel.Left, y - radioPanel.Top),
																									Size = new Size(14, 14),
																									Name = rbNode.Attributes["ID"]?.InnerText,
																								};
																							radiobutton.CheckedChanged += RadioButton_CheckedChanged;

																							var label = new Label {
																									Location = new Point(offsetX - radioPanel.Left + 24, y - radioPanel.Top),
																									Size = new Size(width - 24, 14),
																									TextAlign = ContentAlignment.MiddleLeft,
																									Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel),
																									ForeColor = Color.Black,
																									BackColor = Color.Transparent,
																									Tag = radiobutton,
																								};
																							label.Click += ControlLabel_Click;
																							label.DoubleClick += ControlLabel_Click;

																							foreach (XmlNode rbChildNode in rbNode.ChildNodes)
																								{
																									if (rbChildNode.Name.ToLower() == "name")
																										{
																											var link = EmbeddedResources.FindStringNode(rbChildNode.InnerText);
																											label.Text = link != null ? link.InnerText : rbChildNode.InnerText;
																										}
																								}

																							radioPanel.Controls.Add(radiobutton);
																							radioPanel.Controls.Add(label);

																							y += 24;
																						}
																					else if (rbNode.Name.ToLower() == "separator")
																						{
																							// A separator adds its Height attribute to y, or 10
																							// px when it has none; the same rule applies inside
																							// radio groups, inside sections and between
																							// sections.
																							if (rbNode.Attributes["Height"] != null)
																								{
																									y += Convert.ToInt32(rbNode.Attributes["Height"].InnerText);
																								}
																							else
																								{
																									y += 10;
																								}
																						}
																				}

																			// The height spans all buttons and separators added
																			// since the panel's top; two buttons give 48 px.
																			radioPanel.Size = new Size(width, y - radioPanel.Top);
																			tab.BodyPanel.Controls.Add(radioPanel);
																			dynamicControls.Add(radioPanel);
																		}
																	else if (node.Name.ToLower() == "separator")
																		{
																			// Same spacing rule as separators inside radio
																			// groups.
																			if (node.Attributes["Height"] != null)
																				{
																					y += Convert.ToInt32(node.Attributes["Height"].InnerText);
																				}
																			else
																				{
																					y += 10;
																				}
																		}
																}
														}
													else if (childNode.Name.ToLower() == "separator")
														{
															if (childNode.Attributes["Height"] != null)
																{
																	y += Convert.ToInt32(childNode.Attributes["Height"].InnerText);
																}
															else
																{
																	y += 10;
																}
														}
												}

											// y restarts at 0 for the next tab's body.
											sectionTabs.Add(tab);
											Controls.Add(tab.BodyPanel);

											y = 0;
										}
								}
						}
				}

			// Move the speed tab into place.
			speedTab.HeadLabel.Left = x;
			// The speed tab's index follows the XML tabs, for example 2 after two were built, and
			// its header sits at the x left after the last XML header.
			speedTab.HeadLabel.Tag = sectionTabs.Count;
			sectionTabs.Add(speedTab);

			// The first tab is current: an XML tab when any were built, otherwise Speed.
			currentTab = 0;
			sectionTabs[currentTab].BodyPanel.Visible = true;
			sectionTabs[currentTab].HeadLabel.ForeColor = activeHeaderColor;
			sectionTabs[currentTab].HeadLabel.Cursor = Cursors.Default;
			if (sectionTabs.Count > 1)
				{
					underlineArrow.Left = sectionTabs[currentTab].HeadLabel.Left;
					underlineArrow.Width = sectionTabs[currentTab].HeadLabel.Width;
					underlineArrow.Visible = true;
				}
			else
				{
					underlineArrow.Visible = false;
				}

			ResumeLayout(true);
		}

	// Called from the UI thread on startup or when the file is added, updated, or removed.
	private void ReadAppSettingsExtFile()
		{
			// Starting one below the counter makes the loop run at least once; afterwards it
			// repeats only if write events arrived during a read. Example: with the counter at 3,
			// captured starts at 2, the read sets it to 3, and one more event during the read
			// raises the counter to 4, so the file is read again.
			int capturedChangeCount = appSettingsExtFileChangeCount - 1;

			while (capturedChangeCount < appSettingsExtFileChangeCount)
				{
					// If there is already another thread updating the App Settings, get out of here.
					// The other thread will see the next (newer) file event.
					if (Interlocked.Exchange(ref readingAppSettingsExtFile, 1) != 0)
						{
							return;
						}

					try
					{
							// Keeps retrying every 50 ms while loading the file throws IOException
							// (file still being written); a missing file or folder is only logged.
							while (true)
								{
									// Captured before loading, so events raised during the load
									// count as newer.
									capturedChangeCount = appSettingsExtFileChangeCount;

									// If we attempt to load the App Settings procedures while SmartUI.exe is writing
									// to them, we can get an IOException. That happens especially frequently when the
									// Manual Setup dialog is first opened but only thereafter in debug mode because
									// of the way the debugger works vis-a-vis the locking of the settings file for
									// writing. Treat the file as inaccessible during that time.
									try
									{
											// An empty path clears the loaded settings document.
											if (string.IsNullOrEmpty(AppSettingsExtFile))
												{
													XMLDocs.AppSettingsExt = null;
												}
											else
												{
													// With XmlResolver null the document does not fetch
													// external resources such as a DTD.
													var doc = new XmlDocument { XmlResolver = null };
													doc.Load(AppSettingsExtFile);
													XMLDocs.AppSettingsExt = doc;
												}

											break;
										}
									catch (IOException ex) when (ex is not FileNotFoundException and not DirectoryNotFoundException)
										{
											Log.Message($"IOException: {ex.Message} Sleeping for 50ms and trying again", true);
											this.appSettingsExtFileWatcher.EnableRaisingEvents = false;
											Thread.Sleep(50);
											this.appSettingsExtFileWatcher.EnableRaisingEvents = true;
										}
								}

							OnAppSettingsExtChanged(EventArgs.Empty);
						}
					catch (Exception ex)
						{
							Log.Message($"Exception: {ex.Message}", true);
						}
					finally
						{
							// Cleared even after a failure so later events can start a read.
							readingAppSettingsExtFile = 0;
						}
				}
		}

	/// <summary>
	/// Resolves the settings file for the current SyncID. A pending lookup is cancelled; without a
	/// SyncID or without any layout Tab the path is cleared at once; otherwise the search runs in
	/// the background and its result becomes AppSettingsExtFile only if it ran to completion.
	/// </summary>
	private async Task SetAppSettingsExtFileAsync()
		{
			if (cancelSetAppSettingsExt != null)
				{
					cancelSetAppSettingsExt.Cancel();
					cancelSetAppSettingsExt = null;
				}

			if (string.IsNullOrEmpty(ViewModel.SyncID))
				{
					AppSettingsExtFile = null;
					return;
				}

			var tabNodes = XMLDocs.SelectNodes("//UI/AdvancedSettings/Tabs/Tab");
			if (tabNodes == null || !tabNodes.Any())
				{
					AppSettingsExtFile = null;
					return;
				}

			using (var cts = new CancellationTokenSource())
				{
					cancelSetAppSettingsExt = cts;
					var task = GetAppSettingsExtFileAsync(cts);
					try
					{
							await task;

							if (task.Status == TaskStatus.RanToCompletion)
								{
									AppSettingsExtFile = task.Result;
								}
						}
					catch (AggregateException exception)
						{
							foreach (var innerException in exception.InnerExceptions)
								{
									if (innerException is not TaskCanceledException)
										{
											Log.Message($"Exception: {innerException.Message}", true);
										}
								}
						}
					catch (Exception exception)
						{
							Log.Message($"Exception: {exception.Message}", true);
						}
					finally
						{
							// A newer call may already have stored its own source here, so only
							// this call's source is cleared.
							if (cts == cancelSetAppSettingsExt)
								{
									cancelSetAppSettingsExt = null;
								}
						}
				}
		}

	/// <summary>
	/// Polls AppSettingsExtDir every 50 ms for an XML document whose AppInfo/SyncID matches, until
	/// one is found, the SyncID changes, which returns an empty string, or the token is cancelled.
	/// </summary>
	private Task<string> GetAppSettingsExtFileAsync(CancellationTokenSource cts)
		{
			var ct = cts.Token;

			return Task.Run(async () => {
					// Capture the SyncID as in many cases this function is called as result of a SyncID change. If the SyncID
					// changes yet again while calling this method, try again.
					string syncId = ViewModel.SyncID;
					// The query is built once; the loop ends as soon as the SyncID seen at the
					// start no longer matches the current one.
					var query = $"/AppSettingsExt/AppInfo/SyncID[.={ViewModel.SyncID}]";

					while (syncId == ViewModel.SyncID)
						{
							ct.ThrowIfCancellationRequested();

							var doc = XMLDocs.Find<XmlDocument>(ViewModel.AppSettingsExtDir, query);
							if (doc != null)
								{
									var uri = new Uri(doc.BaseURI);
									var path = uri.LocalPath;
									if (!string.IsNullOrEmpty(path))
								 {
									 // When the local path taken from the document's base URI is
									 // rooted, Path.Combine returns it unchanged.
									 return Path.Combine(ViewModel.AppSettingsExtDir, path);
								 }
								}

							await Task.Delay(50);
						}

					return string.Empty;
				}, ct);
		}

	/// <summary>
	/// Writes every axis whose Active, Reversed or Scale control has Tag true into the user appcfg.
	/// Each value is first sought under the exact device and current axis bank; if it is absent,
	/// the base device's axis is found or created by GetParentAxisNode and written there. A Devices
	/// element is created when the document has none.
	/// </summary>
	private void SaveModifiedControls()
		{
			XmlNode devicesNode = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode("//Devices");
			if (devicesNode == null)
				{
					devicesNode = XMLDocs.UserAppcfg.CreateNode(XmlNodeType.Element, "Devices", null);
					XMLDocs.UserAppcfg.DocumentElement.AppendChild(devicesNode);
				}

			var baseDeviceID = DeviceHelper.GetBaseDeviceID(ViewModel.Device);

			for (int i = 0; i < axisData.Length; ++i)
				{
					if ((bool) axisData[i].Active.Tag || (bool) axisData[i].Reversed.Tag || (bool) axisData[i].Scale.Tag)
						{
							// Some axis were modified.

							if ((bool) axisData[i].Active.Tag)
								{
									// Active checkbox was modified.
									axisData[i].Reversed.Enabled = axisData[i].Active.Checked;
									axisData[i].Scale.Enabled = axisData[i].Active.Checked;
									axisData[i].Picture.Image = axisData[i].Active.Checked ? enabledAxisImages[i] : disabledAxisImages[i];

									// First see if the property already exists in the profile for this device.
									XmlNode node = XMLDocs.UserAppcfg.DocumentElement
										.SelectSingleNode($"//Devices/Device[ID='{ViewModel.Device}']/AxisBank[ID='{ViewModel.AxisBank}']/Axis[Input/ActionID='{axisData[i].InputAction}']/Enabled");

									if (node != null)
										{
											node.InnerText = axisData[i].Active.Checked ? "true" : "false";
										}
									else
										{
											// The axis may not exist within the device-specific profile so find the base device node.
											string parentID = DeviceHelper.GetBaseDeviceID(ViewModel.Device);
											XmlNode parentAxisNode = GetParentAxisNode(parentID, axisData[i].InputAction, axisData[i].OutputAction);
											// A newly created axis starts with Enabled true, so
											// this assignment is what stores the user's choice.
											parentAxisNode["Enabled"].InnerText = axisData[i].Active.Checked ? "true" : "false";
										}
								}

							if ((bool) axisData[i].Reversed.Tag)
								{
									// Reversed checkbox was modified.
									XmlNode node = XMLDocs.UserAppcfg.DocumentElement
										.SelectSingleNode($"//Devices/Device[ID='{ViewModel.Device}']/AxisBank[ID='{ViewModel.AxisBank}']/Axis[Input/ActionID='{axisData[i].InputAction}']/Output/Reversed");

									if (node == null)
										{
											// The axis may not exist within the device-specific profile so find the base device node.
											string parentID = DeviceHelper.GetBaseDeviceID(ViewModel.Device);
											XmlNode parentAxisNode = GetParentAxisNode(parentID, axisData[i].InputAction, axisData[i].OutputAction);
											// After GetParentAxisNode the Reversed node is looked
											// up again under the base device, and a new one is
											// appended to Output when the axis lacks it.
											node = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{baseDeviceID}']/AxisBank[ID='{ViewModel.AxisBank}']/Axis[Input/ActionID='{axisData[i].InputAction}']/Output/Reversed");
											if (node == null)
												{
													node = XMLDocs.UserAppcfg.CreateNode(XmlNodeType.Element, "Reversed", null);
													parentAxisNode["Output"].AppendChild(node);
												}
										}

									node.InnerText = axisData[i].Reversed.Checked ? "true" : "false";
								}

							if ((bool) axisData[i].Scale.Tag)
								{
									// Scale was modified.
									XmlNode node = XMLDocs.UserAppcfg.DocumentElement
										.SelectSingleNode($"//Devices/Device[ID='{ViewModel.Device}']/AxisBank[ID='{ViewModel.AxisBank}']/Axis[Input/ActionID='{axisData[i].InputAction}']/Output/Scale");

									if (node == null)
										{
											// The axis may not exist within the device-specific profile so find the base device node.
											string parentID = DeviceHelper.GetBaseDeviceID(ViewModel.Device);
											XmlNode parentAxisNode = GetParentAxisNode(parentID, axisData[i].InputAction, axisData[i].OutputAction);
											node = XMLDocs.UserAppcfg.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{baseDeviceID}']/AxisBank[ID='{ViewModel.AxisBank}']/Axis[Input/ActionID='{axisData[i].InputAction}']/Output/Scale");
											if (node == null)
												{
													node = XMLDocs.UserAppcfg.CreateNode(XmlNodeType.Element, "Scale", null);
													// A new Scale element goes directly after
													// Output/ActionID.
													parentAxisNode["Output"].InsertAfter(node, parentAxisNode["Output"]["ActionID"]);
												}
										}

									// The slider position is converted to a scale value and
									// written with two decimals in invariant culture, so 1.5
									// becomes 1.50 whatever the user's locale.
									node.InnerText = SliderData.PositionToValue(axisData[i].Scale.Value).ToString("0.00", CultureInfo.InvariantCulture);
								}
						}
				}
		}

	// Set the checkbox values from the appcfg values.
	private void LoadAxisConfiguration()
		{
			// Input action IDs come from the base configuration, preferring the base device's
			// Default axis bank and otherwise its direct Axis elements; six are needed, one per
			// row. Every other value comes through GetNodeValue, so the user, default and base
			// documents are searched in that order.
			string baseDeviceID = DeviceHelper.GetBaseDeviceID(ViewModel.Device);
			XmlNodeList inputActions = XMLDocs.BaseCfg.DocumentElement
			                                  .SelectNodes(
					                                  $"//Devices/Device[ID='{baseDeviceID}']/AxisBank[ID='Default']/Axis/Input/ActionID");

			if (inputActions.Count == 0)
				{
					inputActions = XMLDocs.BaseCfg.DocumentElement
					                      .SelectNodes($"//Devices/Device[ID='{baseDeviceID}']/Axis/Input/ActionID");
				}

			for (int i = 0; i < axisData.Length; ++i)
				{
					// This function can be called because the appcfg was updated. We are uninterested in receiving notifications
					// about our own modification of controls when loading the appcfg.
					axisData[i].Active.CheckedChanged -= AxisModified;
					axisData[i].Reversed.CheckedChanged -= AxisModified;
					axisData[i].Scale.SliderValueChanged -= AxisModified;

					axisData[i].InputAction = inputActions[i].InnerText;
					axisData[i].OutputAction =
						GetNodeValue($"Axis[Input/ActionID='{axisData[i].InputAction}']/Output/ActionID", ViewModel.Device);

					// Comparisons go through ToLower, so TRUE or True also count as checked.
					axisData[i].Active.Checked =
						GetNodeValue($"Axis[Input/ActionID='{axisData[i].InputAction}']/Enabled", ViewModel.Device).ToLower()
						== "true";

					axisData[i].Reversed.Checked =
						GetNodeValue($"Axis[Input/ActionID='{axisData[i].InputAction}']/Output/Reversed", ViewModel.Device)
							.ToLower() == "true";

					string scaleStr =
						GetNodeValue($"Axis[Input/ActionID='{axisData[i].InputAction}']/Output/Scale", ViewModel.Device);
					// Scale text is parsed in invariant culture to match how SaveModifiedControls
					// writes it.
					axisData[i].Scale.Value = SliderData.ValueToPosition(Convert.ToDouble(scaleStr, CultureInfo.InvariantCulture));
					axisData[i].Scale.Invalidate();

					// Reverse and slider are editable only while the axis is active, and the icon
					// shows the active or inactive picture.
					axisData[i].Reversed.Enabled = axisData[i].Active.Checked;
					axisData[i].Scale.Enabled = axisData[i].Active.Checked;
					axisData[i].Picture.Image =
						axisData[i].Active.Checked ? enabledAxisImages[i] : disabledAxisImages[i];

					axisData[i].Active.CheckedChanged += AxisModified;
					axisData[i].Reversed.CheckedChanged += AxisModified;
					axisData[i].Scale.SliderValueChanged += AxisModified;

					// Clearing the marks here also gives every Tag the bool value
					// SaveModifiedControls expects.
					axisData[i].Active.Tag = false;
					axisData[i].Reversed.Tag = false;
					axisData[i].Scale.Tag = false;
				}

			Dominant.CheckedChanged -= AxisModified;
			// A missing AxisFilter reads as not dominant; AxisModified is detached meanwhile, so
			// loading does not save the user appcfg.
			Dominant.Checked = GetNodeValue("AxisFilter", ViewModel.Device)?.ToLower() == "dominant";
			Dominant.CheckedChanged += AxisModified;
			UpdateNavigationControls();
		}

	// Set the controls from the node values.
	private void LoadApplicationSettings()
		{
			// For each dynamic control the value in the settings file wins, and the layout's
			// DefaultValue is the fallback.
			foreach (Control control in this.dynamicControls)
				{
					XmlNode valueNode = XMLDocs.AppSettingsExt?.DocumentElement?.SelectSingleNode($"//AppSettings/Setting[@ID='{control.Name}']/Value");

					if (control is FlatCheckBox checkbox)
						{
							checkbox.CheckedChanged -= CheckBox_CheckedChanged;
							// Indeterminate is the state left when neither source gives true or
							// false in any letter case.
							checkbox.CheckState = CheckState.Indeterminate;

							if (valueNode == null)
								{
									valueNode = layoutDoc?.DocumentElement.SelectSingleNode($"//UI/AdvancedSettings/Tabs/Tab/Section/CheckBox[@ID='{control.Name}']/DefaultValue");
								}

							if (valueNode != null)
								{
									const StringComparison comp = StringComparison.InvariantCultureIgnoreCase;

									if (valueNode.InnerText.Equals("true", comp))
										{
											checkbox.CheckState = CheckState.Checked;
										}
									else if (valueNode.InnerText.Equals("false", comp))
										{
											checkbox.CheckState = CheckState.Unchecked;
										}
								}

							checkbox.CheckedChanged += CheckBox_CheckedChanged;
						}
					else if (control is Panel && control.Name != "SectionUnderline")
						{
							// Find the child control of the panel matching the ID of the value node.
							if (valueNode == null)
								{
									// Panels here are radio groups; a button is checked when its
									// Name equals the value, and when nothing matches every button
									// ends unchecked.
									valueNode = layoutDoc?.DocumentElement.SelectSingleNode($"//UI/AdvancedSettings/Tabs/Tab/Section/RadioGroup[@ID='{control.Name}']/DefaultValue");
								}

							foreach (Control childControl in control.Controls)
								{
									if (childControl is FlatRadioButton radioButton)
										{
											radioButton.CheckedChanged -= RadioButton_CheckedChanged;
											radioButton.Checked = valueNode?.InnerText == childControl.Name;
											radioButton.CheckedChanged += RadioButton_CheckedChanged;
										}
								}
						}
				}
		}

	/// <summary>
	/// Derives the summary controls from the six axes with their handlers detached, so nothing is
	/// written back. For each group, no active axis gives Unchecked, one or two give Indeterminate
	/// and all three give Checked.
	/// </summary>
	private void UpdateNavigationControls()
		{
			PanZoom.CheckedChanged -= PanZoom_CheckedChanged;
			Rotation.CheckedChanged -= Rotation_CheckedChanged;
			ForwardBackward.CheckedChanged -= ZoomDirection_CheckedChanged;
			UpDown.CheckedChanged -= ZoomDirection_CheckedChanged;

			int numChecked = 0;
			for (int i = 0; i < 3; ++i)
				{
					if (axisData[i].Active.Checked)
						numChecked++;
				}

			switch (numChecked)
				{
					case 0:
						PanZoom.CheckState = CheckState.Unchecked;
						break;
					case 1:
					case 2:
						PanZoom.CheckState = CheckState.Indeterminate;
						break;
					case 3:
						PanZoom.CheckState = CheckState.Checked;
						break;
				}

			numChecked = 0;
			for (int i = 3; i < axisData.Length; ++i)
				{
					if (axisData[i].Active.Checked)
						numChecked++;
				}

			switch (numChecked)
				{
					case 0:
						Rotation.CheckState = CheckState.Unchecked;
						break;
					case 1:
					case 2:
						Rotation.CheckState = CheckState.Indeterminate;
						break;
					case 3:
						Rotation.CheckState = CheckState.Checked;
						break;
				}

			// Forward/backward is selected when every axis outputs its own input unreversed;
			// up/down when axes 1/2 and 4/5 have swapped outputs and only axes 2 and 5 are
			// reversed, the layout ZoomDirection_CheckedChanged writes. Any other mapping leaves
			// both buttons clear.
			if (axisData[0].InputAction == axisData[0].OutputAction && !axisData[0].Reversed.Checked && axisData[1].InputAction == axisData[1].OutputAction && !axisData[1].Reversed.Checked && axisData[2].InputAction == axisData[2].OutputAction && !axisData[2].Reversed.Checked && axisData[3].InputAction == axisData[3].OutputAction && !axisData[3].Reversed.Checked && axisData[4].InputAction == axisData[4].OutputAction && !axisData[4].Reversed.Checked && axisData[5].InputAction == axisData[5].OutputAction && !axisData[5].Reversed.Checked)
				{
					ForwardBackward.Checked = true;
				}
			else if (axisData[0].InputAction == axisData[0].OutputAction && !axisData[0].Reversed.Checked && axisData[1].InputAction == axisData[2].OutputAction && !axisData[1].Reversed.Checked && axisData[2].InputAction == axisData[1].OutputAction && axisData[2].Reversed.Checked && axisData[3].InputAction == axisData[3].OutputAction && !axisData[3].Reversed.Checked && axisData[4].InputAction == axisData[5].OutputAction && !axisData[4].Reversed.Checked && axisData[5].InputAction == axisData[4].OutputAction && axisData[5].Reversed.Checked)
				{
					UpDown.Checked = true;
				}
			else
				{
					ForwardBackward.Checked = false;
					UpDown.Checked = false;
				}

			PanZoom.CheckedChanged += PanZoom_CheckedChanged;
			Rotation.CheckedChanged += Rotation_CheckedChanged;
			ForwardBackward.CheckedChanged += ZoomDirection_CheckedChanged;
			UpDown.CheckedChanged += ZoomDirection_CheckedChanged;
		}

	/// <summary>
	/// Returns the first InnerText found, trying the user, default and base documents in that order
	/// and, within each, every ID from the device's inheritance chain; for each pair the current
	/// axis bank is tried before the device-level path. Null documents are skipped, and the result
	/// is null when no pair matches.
	/// </summary>
	private string GetNodeValue(string xpath, string deviceId)
		{
			var deviceIDs = DeviceHelper.GetDeviceInheritance(deviceId);
			var docs = new[] {
				XMLDocs.UserAppcfg,
				XMLDocs.DefaultAppcfg,
				XMLDocs.BaseCfg,
			};

			string format = "AxisBank[ID={0:V}]/";
			string axisBank = string.Format(XMLDocs.XPathCustomFormatter, format, ViewModel.AxisBank);

			XmlNode node;

			// Documents form the outer loop, so a user value for an inherited ID wins over a
			// default value for the exact device.
			var query =
				from doc in docs
				from id in deviceIDs
				select new {
					Doc = doc,
					ID = id,
				};

			foreach (var result in query)
				{
					var doc = result.Doc;
					var id = result.ID;

					if (doc != null)
						{
							// First look for non-default axis bank values.
							node = doc.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{id}']/{axisBank}{xpath}");
							if (node == null)
								{
									// If not found, then look for default axis bank values.
									node = doc.DocumentElement.SelectSingleNode($"//Devices/Device[ID='{id}']/{xpath}");
								}

							if (node != null)
								{
									return node.InnerText;
								}
						}
				}

			return null;
		}

	// If we have an AppSettingsExt node, save the document. However, the save is going to fire a notification that the
	// file has changed, so we should disable the watcher during the save.
	private void SaveAppSettings()
		{
			this.appSettingsExtFileWatcher.EnableRaisingEvents = false;
			try
				{
					var settings = new XmlWriterSettings();
					settings.Encoding = new UTF8Encoding(false);	// Don't use BOM, even if the original file had one.
					settings.Indent = true;
					// The file goes back to the location named by the document's BaseURI,
					// indented; any failure is only logged, and the watcher is re-enabled either
					// way.
					var writer = XmlWriter.Create(XMLDocs.AppSettingsExt.BaseURI.RemoveStart("file:///"), settings);
					XMLDocs.AppSettingsExt.Save(writer);
					writer.Flush();
					writer.Close();
				}
			catch (Exception ex)
				{
					Log.Message($"Exception: {ex.Message}", true);
				}

			this.appSettingsExtFileWatcher.EnableRaisingEvents = true;
		}

	/// <summary>
	/// Returns the AppSettings element, appending it to the document root when it is missing.
	/// </summary>
	private XmlNode GetPropertiesNode()
		{
			XmlNode settingsNode = XMLDocs.AppSettingsExt.DocumentElement.SelectSingleNode("//AppSettings");
			if (settingsNode == null)
				{
					settingsNode = XMLDocs.AppSettingsExt.CreateNode(XmlNodeType.Element, "AppSettings", null);
					XMLDocs.AppSettingsExt.DocumentElement.AppendChild(settingsNode);
				}

			return settingsNode;
		}

	// The base devices may not even include an axis node.
	private XmlNode GetParentAxisNode(string parentID, string inputAction, string outputAction)
		{
			// Makes sure the base device has an axis for the input action in the current axis
			// bank, creating the device node, a whole AxisBank named and ID'd after the bank, or
			// just the Axis as needed. New axes start enabled with input range -512 to 511 and the
			// given output action; an existing axis gets its output action replaced.
			XmlNode deviceNode = XMLDocs.UserAppcfg.SelectSingleNode($"/*/Devices/Device[ID='{parentID}']");
			if (deviceNode == null)
				{
					deviceNode = XMLDocs.UserAppcfg.AppendDeviceNode(parentID);
				}

			XmlNode axisNode = XMLDocs.UserAppcfg.SelectSingleNode($"/*/Devices/Device[ID='{parentID}']/AxisBank[ID='{ViewModel.AxisBank}']/Axis[Input/ActionID='{inputAction}']");
			if (axisNode == null)
				{
					// Not present, so append an Axis node to the parent device node.
					XmlNode parentAxisBankNode = XMLDocs.UserAppcfg.SelectSingleNode($"/*/Devices/Device[ID='{parentID}']/AxisBank[ID='{ViewModel.AxisBank}']");
					if (parentAxisBankNode == null)
						{
							string innerXml = string.Format("<AxisBank><Name>{0}</Name><ID>{0}</ID><Axis><Enabled>true</Enabled><Input><ActionID>{1}</ActionID><Min>-512</Min><Max>511</Max></Input><Output><ActionID>{2}</ActionID></Output></Axis></AxisBank>", ViewModel.AxisBank, inputAction, outputAction);
							parentAxisBankNode = XMLDocs.UserAppcfg.ReadNode(XmlReader.Create(new StringReader(innerXml)));
							deviceNode.AppendChild(parentAxisBankNode);
							axisNode = parentAxisBankNode.SelectSingleNode("Axis");
						}
					else
						{
							string innerXml = string.Format("<Axis><Enabled>true</Enabled><Input><ActionID>{0}</ActionID><Min>-512</Min><Max>511</Max></Input><Output><ActionID>{1}</ActionID></Output></Axis>", inputAction, outputAction);
							axisNode = XMLDocs.UserAppcfg.ReadNode(XmlReader.Create(new StringReader(innerXml)));
							parentAxisBankNode.AppendChild(axisNode);
						}
				}
			else	// In case the output action has changed.
				{
					axisNode["Output"]["ActionID"].InnerText = outputAction;
				}

			return axisNode;
		}

	private void SwitchAppcfg_Click(object sender, EventArgs e)
		{
			// Places the flyout 10 px right of the button and 13 px above its vertical middle,
			// then lets CheckScreenEdges keep it on screen.
			var location = new Point(SwitchAppcfg.Right + 10, SwitchAppcfg.Top + SwitchAppcfg.Height / 2 - 13);
			AppcfgFlyout.Location = MainPanel.CheckScreenEdges(PointToScreen(location), AppcfgFlyout.Size, this);
			AppcfgFlyout.Show(this);
		}

	private void LEDsEnabledLabel_Click(object sender, EventArgs e)
		{
			LEDsEnabled.Checked = !LEDsEnabled.Checked;
		}

	private void LEDsEnabled_CheckedChanged(object sender, EventArgs e)
		{
			WriteLEDsEnabledProperty();
		}

	private void CalibrateBtn_Click(object sender, EventArgs e)
		{
			// Finds the driver window by its title and posts it the message registered under the
			// CalibrateDevices name, with both parameters zero; RegisterWindowMessage gives the
			// same ID to every process that registers that string. Nothing happens when the window
			// is absent.
			IntPtr hWnd = NativeMethods.FindWindow(null, "Spaceware Driver Window");

			if (hWnd != IntPtr.Zero)
				{
					IntPtr wParam = new IntPtr(0);
					int message = NativeMethods.RegisterWindowMessage("CalibrateDevices");
					_ = NativeMethods.PostMessage(hWnd, message, wParam, IntPtr.Zero);
				}
		}

	// Event Notification Called Functions

	private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A SyncID change re-resolves the settings file; a profile change reloads the axes
			// first and then does the same. Turning on the app's own advanced settings dialog
			// closes this one.
			switch (e.PropertyName)
				{
					case nameof(ViewModel.UseAppAdvancedSettingsDialog):
						if (ViewModel.UseAppAdvancedSettingsDialog)
							Close();
						break;

					case nameof(ViewModel.SyncID):
						await SetAppSettingsExtFileAsync();
						break;

					case nameof(ViewModel.ProfileID):
						LoadAxisConfiguration();
						await SetAppSettingsExtFileAsync();
						break;
				}
		}

	/// <summary>
	/// Reloads the axis rows when the user appcfg changes.
	/// </summary>
	private void ViewModel_UserAppcfgChanged(object sender, EventArgs e)
		{
			LoadAxisConfiguration();
		}

	/// <summary>
	/// A missing node reads as true. Changing Checked here raises LEDsEnabled_CheckedChanged and so
	/// WriteLEDsEnabledProperty.
	/// </summary>
	private void ReadLEDsEnabledProperty()
		{
			XmlNode node = XMLDocs.SelectSingleGlobalNode(LEDsEnabledQuery);
			LEDsEnabled.Checked = bool.Parse(node?.InnerText ?? bool.TrueString);
		}

	private void XMLDocs_UserGlobalChanged(object sender, EventArgs e)
		{
			ReadLEDsEnabledProperty();
		}

	/// <summary>
	/// Stores the LED choice in the user document only when it differs from the inherited value.
	/// Example with an inherited true: unchecking finds no user node and no match, so a user node
	/// holding false is appended and saved; checking again finds that node differing, prunes it,
	/// sees the value now equals the inherited true and saves without it. With no inherited node, a
	/// differing value always gets a new user node.
	/// </summary>
	private void WriteLEDsEnabledProperty()
		{
			bool ledsEnabled = LEDsEnabled.Checked;

			XmlNode userGlobalNode = XMLDocs.UserGlobal.SelectSingleNode(LEDsEnabledQuery);

			if (userGlobalNode != null)
				{
					// If the user setting is the same as the parent, then we want to remove the user node.
					// Otherwise, we just want to overwrite the value below.
					if (ledsEnabled != bool.Parse(userGlobalNode.InnerText))
						{
							userGlobalNode.Prune();
						}
					else
						{
							return;
						}
				}

			XmlNode defaultGlobalNode = XMLDocs.DefaultGlobal.SelectSingleNode(LEDsEnabledQuery);

			if (defaultGlobalNode == null)
				{
					defaultGlobalNode = XMLDocs.BaseCfg.SelectSingleNode(LEDsEnabledQuery);
				}

			if (defaultGlobalNode != null && ledsEnabled == bool.Parse(defaultGlobalNode.InnerText))
				{
					if (userGlobalNode != null)
						{
							XMLDocs.UserGlobal.Save();
						}

					return;
				}

			// POST: the user node does not currently exist, and the new value is different than the parent value,
			// so we create a new node, with the new value, to be saved to the document.

			userGlobalNode = XMLDocs.UserGlobal.AppendChild(LEDsEnabledQuery);
			userGlobalNode.InnerText = ledsEnabled.ToXmlString();
			XMLDocs.UserGlobal.Save();
		}

	/// <summary>
	/// Creates the fixed controls at absolute positions: title and application name at the top, the
	/// navigation, zoom-direction and device-settings groups in the left column at x 31, the close
	/// and restore-defaults buttons at the bottom right and the minimize and close buttons in the
	/// top corner.
	/// </summary>
	private void InitializeComponent()
		{
			OK = new FlatButton();
			Defaults = new FlatButton();
			AppIcon = new PictureBoxEx();
			AppName = new NoPaddingLabel();
			label2 = new Label();
			this.label4 = new Label();
			label5 = new Label();
			label6 = new Label();
			label7 = new Label();
			label8 = new Label();
			label9 = new Label();
			Dominant = new FlatCheckBox();
			Rotation = new FlatCheckBox();
			SwitchAppcfg = new FlyoutButton();
			PanZoom = new FlatCheckBox();
			this.ForwardBackward = new FlatRadioButton();
			this.UpDown = new FlatRadioButton();
			this.label11 = new Label();
			CloseButton = new FlatButton();
			MinimizeBtn = new FlatButton();
			underlineArrow = new UnderlineArrow();
			DeviceSettingsLabel = new Label();
			DeviceSettingsUnderline = new Label();
			LEDsEnabled = new FlatCheckBox();
			LEDsEnabledLabel = new Label();
			CalibrateBtn = new FlatButton();
			((ISupportInitialize) (AppIcon)).BeginInit();
			SuspendLayout();
			this.OK.BackColor = Color.White;
			this.OK.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
			this.OK.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.OK.ImeMode = ImeMode.NoControl;
			this.OK.Location = new Point(561, 472);
			this.OK.Name = "OK";
			this.OK.Size = new Size(90, 28);
			this.OK.TabIndex = 1;
			this.OK.Text = EmbeddedResources.GetString(@"CloseStr");
			this.OK.UseVisualStyleBackColor = false;
			this.OK.Click += OK_Click;
			this.Defaults.BackColor = Color.White;
			this.Defaults.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
			this.Defaults.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.Defaults.ImeMode = ImeMode.NoControl;
			this.Defaults.Location = new Point(396, 472);
			this.Defaults.Name = "Defaults";
			this.Defaults.Size = new Size(155, 28);
			this.Defaults.TabIndex = 2;
			this.Defaults.Text = EmbeddedResources.GetString(@"RestoreDefaults");
			this.Defaults.UseVisualStyleBackColor = false;
			this.Defaults.Click += Defaults_Click;
			this.AppIcon.BackColor = Color.Transparent;
			this.AppIcon.BackgroundImageLayout = ImageLayout.Zoom;
			this.AppIcon.ImeMode = ImeMode.NoControl;
			this.AppIcon.Location = new Point(31, 62);
			this.AppIcon.Name = "AppIcon";
			this.AppIcon.Size = new Size(16, 16);
			this.AppIcon.SizeMode = PictureBoxSizeMode.Zoom;
			this.AppIcon.TabIndex = 0;
			this.AppIcon.TabStop = false;
			this.AppIcon.MouseDown += AdvancedSettings_MouseDown;
			this.AppName.AutoEllipsis = true;
			this.AppName.BackColor = Color.Transparent;
			this.AppName.Font = new Font("Tahoma", 18, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.AppName.ForeColor = Color.Black;
			this.AppName.Location = new Point(54, 58);
			this.AppName.Name = "AppName";
			this.AppName.Size = new Size(420, 25);
			this.AppName.TabIndex = 8;
			this.AppName.Text = "Application Name";
			this.AppName.TextAlign = ContentAlignment.MiddleLeft;
			this.AppName.MouseDown += AdvancedSettings_MouseDown;
			this.label2.BackColor = Color.Transparent;
			this.label2.Font = new Font("Tahoma", 14, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label2.ForeColor = Color.FromArgb(133, 133, 133);
			this.label2.Location = new Point(31, 36);
			this.label2.Name = "label2";
			this.label2.Size = new Size(210, 20);
			this.label2.TabIndex = 9;
			this.label2.Text = EmbeddedResources.GetString(@"AdvancedSettings");
			this.label2.TextAlign = ContentAlignment.MiddleLeft;
			this.label2.MouseDown += AdvancedSettings_MouseDown;
			this.label5.BackColor = Color.Transparent;
			this.label5.Font = new Font("Tahoma", 14, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label5.ForeColor = Color.FromArgb(77, 77, 77);
			this.label5.Location = new Point(31, 111);
			this.label5.Name = "label5";
			this.label5.Size = new Size(210, 25);
			this.label5.TabIndex = 33;
			this.label5.Text = EmbeddedResources.GetString(@"Navigation");
			this.label5.TextAlign = ContentAlignment.MiddleLeft;
			this.label5.MouseDown += AdvancedSettings_MouseDown;
			this.label6.BackColor = Color.Transparent;
			this.label6.Font = new Font("Tahoma", 14, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label6.ForeColor = Color.FromArgb(77, 77, 77);
			this.label6.Location = new Point(31, 233);
			this.label6.Name = "label6";
			this.label6.Size = new Size(210, 25);
			this.label6.TabIndex = 35;
			this.label6.Text = EmbeddedResources.GetString(@"ZoomDirection");
			this.label6.TextAlign = ContentAlignment.MiddleLeft;
			this.label6.MouseDown += AdvancedSettings_MouseDown;
			this.label7.BackColor = Color.Transparent;
			this.label7.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label7.ForeColor = Color.Black;
			this.label7.Location = new Point(55, 146);
			this.label7.Name = "label7";
			this.label7.Size = new Size(186, 14);
			this.label7.TabIndex = 39;
			this.label7.Text = EmbeddedResources.GetString(@"PanZoom");
			this.label7.TextAlign = ContentAlignment.MiddleLeft;
			this.label7.Click += PanZoomLabel_Click;
			this.label7.DoubleClick += PanZoomLabel_Click;
			this.label8.BackColor = Color.Transparent;
			this.label8.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label8.ForeColor = Color.Black;
			this.label8.Location = new Point(55, 170);
			this.label8.Name = "label8";
			this.label8.Size = new Size(186, 14);
			this.label8.TabIndex = 40;
			this.label8.Text = EmbeddedResources.GetString(@"Rotation");
			this.label8.TextAlign = ContentAlignment.MiddleLeft;
			this.label8.Click += RotationLabel_Click;
			this.label8.DoubleClick += RotationLabel_Click;
			this.label9.BackColor = Color.Transparent;
			this.label9.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label9.ForeColor = Color.Black;
			this.label9.Location = new Point(55, 194);
			this.label9.Name = "label9";
			this.label9.Size = new Size(186, 14);
			this.label9.TabIndex = 41;
			this.label9.Text = EmbeddedResources.GetString(@"Dominant");
			this.label9.TextAlign = ContentAlignment.MiddleLeft;
			this.label9.Click += DominantLabel_Click;
			this.label9.DoubleClick += DominantLabel_Click;
			this.Dominant.Location = new Point(31, 194);
			this.Dominant.Name = "Dominant";
			this.Dominant.Size = new Size(14, 14);
			this.Dominant.TabIndex = 38;
			this.Dominant.UseVisualStyleBackColor = true;
			this.Dominant.CheckedChanged += Dominant_CheckedChanged;
			this.Rotation.Location = new Point(31, 170);
			this.Rotation.Name = "Rotation";
			this.Rotation.Size = new Size(14, 14);
			this.Rotation.TabIndex = 37;
			this.Rotation.UseVisualStyleBackColor = true;
			this.Rotation.CheckedChanged += Rotation_CheckedChanged;
			this.PanZoom.Location = new Point(31, 146);
			this.PanZoom.Name = "PanZoom";
			this.PanZoom.Size = new Size(14, 14);
			this.PanZoom.TabIndex = 36;
			this.PanZoom.UseVisualStyleBackColor = true;
			this.PanZoom.CheckedChanged += PanZoom_CheckedChanged;
			this.ForwardBackward.Location = new Point(31, 268);
			this.ForwardBackward.Name = "ForwardBackward";
			this.ForwardBackward.Size = new Size(14, 14);
			this.ForwardBackward.TabIndex = 43;
			this.ForwardBackward.TabStop = true;
			this.ForwardBackward.UseVisualStyleBackColor = true;
			this.ForwardBackward.CheckedChanged += ZoomDirection_CheckedChanged;
			this.UpDown.Location = new Point(31, 292);
			this.UpDown.Name = "UpDown";
			this.UpDown.Size = new Size(14, 14);
			this.UpDown.TabIndex = 44;
			this.UpDown.TabStop = true;
			this.UpDown.UseVisualStyleBackColor = true;
			this.UpDown.CheckedChanged += ZoomDirection_CheckedChanged;
			this.label4.BackColor = Color.Transparent;
			this.label4.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label4.ForeColor = Color.Black;
			this.label4.Location = new Point(55, 268);
			this.label4.Name = "label4";
			this.label4.Size = new Size(186, 14);
			this.label4.TabIndex = 45;
			this.label4.Text = EmbeddedResources.GetString(@"ForwardBackward");
			this.label4.TextAlign = ContentAlignment.MiddleLeft;
			this.label4.Click += ForwardBackwardLabel_Click;
			this.label4.DoubleClick += ForwardBackwardLabel_Click;
			this.label11.BackColor = Color.Transparent;
			this.label11.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label11.ForeColor = Color.Black;
			this.label11.Location = new Point(55, 292);
			this.label11.Name = "label11";
			this.label11.Size = new Size(186, 14);
			this.label11.TabIndex = 46;
			this.label11.Text = EmbeddedResources.GetString(@"UpDown");
			this.label11.TextAlign = ContentAlignment.MiddleLeft;
			this.label11.Click += UpDownLabel_Click;
			this.label11.DoubleClick += UpDownLabel_Click;
			this.CloseButton.BackColor = Color.Transparent;
			this.CloseButton.FlatAppearance.BorderSize = 0;
			this.CloseButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
			this.CloseButton.Image = Resource.SmartUI_BTN_Close;
			this.CloseButton.Location = new Point(652, 5);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new Size(29, 22);
			this.CloseButton.TabIndex = 48;
			this.CloseButton.UseVisualStyleBackColor = false;
			this.CloseButton.Click += OK_Click;
			this.MinimizeBtn.BackColor = Color.Transparent;
			this.MinimizeBtn.FlatAppearance.BorderSize = 0;
			this.MinimizeBtn.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Min_hover;
			this.MinimizeBtn.Image = Resource.SmartUI_BTN_Min;
			this.MinimizeBtn.Location = new Point(623, 5);
			this.MinimizeBtn.Name = "MinimizeBtn";
			this.MinimizeBtn.Size = new Size(29, 22);
			this.MinimizeBtn.TabIndex = 47;
			this.MinimizeBtn.UseVisualStyleBackColor = false;
			this.MinimizeBtn.Click += MinimizeBtn_Click;
			this.underlineArrow.BackColor = Color.Transparent;
			this.underlineArrow.Location = new Point(271, 130);
			this.underlineArrow.Name = "underlineArrow";
			this.underlineArrow.Size = new Size(70, 7);
			this.underlineArrow.TabIndex = 49;
			this.underlineArrow.Visible = false;
			this.underlineArrow.MouseDown += AdvancedSettings_MouseDown;
			this.SwitchAppcfg.BackColor = Color.White;
			this.SwitchAppcfg.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
			this.SwitchAppcfg.FlatAppearance.MouseDownBackColor = Color.White;
			this.SwitchAppcfg.FlatAppearance.MouseOverBackColor = Color.White;
			this.SwitchAppcfg.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.SwitchAppcfg.Location = AppName.Location;
			this.SwitchAppcfg.Name = "SwitchAppcfg";
			this.SwitchAppcfg.OwnerDrawText = null;
			this.SwitchAppcfg.ShowIcon = false;
			this.SwitchAppcfg.Size = new Size(195, 28);
			this.SwitchAppcfg.SplitImageSeparatorVisible = false;
			this.SwitchAppcfg.TabIndex = 6;
			this.SwitchAppcfg.TextAlign = ContentAlignment.MiddleLeft;
			this.SwitchAppcfg.UseVisualStyleBackColor = true;
			this.SwitchAppcfg.Visible = false;
			this.SwitchAppcfg.Click += SwitchAppcfg_Click;

			// Global Settings
			this.DeviceSettingsLabel.BackColor = System.Drawing.Color.Transparent;
			this.DeviceSettingsLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte) (0)));
			this.DeviceSettingsLabel.ForeColor = System.Drawing.Color.FromArgb(((int) (77)), ((int) (77)), ((int) (77)));
			this.DeviceSettingsLabel.Location = new System.Drawing.Point(31, 331);
			this.DeviceSettingsLabel.Name = "DeviceSettingsLabel";
			this.DeviceSettingsLabel.Size = new System.Drawing.Size(210, 25);
			this.DeviceSettingsLabel.Text = EmbeddedResources.GetString(@"DeviceSettings");
			this.DeviceSettingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.DeviceSettingsLabel.MouseDown += this.AdvancedSettings_MouseDown;
			// DeviceSettingsUnderline
			this.DeviceSettingsUnderline.BackColor = System.Drawing.Color.FromArgb(((int) (217)), ((int) (217)), ((int) (217)));
			this.DeviceSettingsUnderline.Location = new System.Drawing.Point(31, 356);
			this.DeviceSettingsUnderline.Name = "DeviceSettingsUnderline";
			this.DeviceSettingsUnderline.Size = new System.Drawing.Size(211, 1);
			this.DeviceSettingsUnderline.TabIndex = 69;
			this.DeviceSettingsUnderline.MouseDown += this.AdvancedSettings_MouseDown;
			// LEDsEnabled
			this.LEDsEnabled.Location = new System.Drawing.Point(31, 366);
			this.LEDsEnabled.Name = "LEDsEnabled";
			this.LEDsEnabled.Size = new System.Drawing.Size(14, 14);
			this.LEDsEnabled.TabIndex = 45;
			this.LEDsEnabled.UseVisualStyleBackColor = true;
			this.LEDsEnabled.CheckedChanged += this.LEDsEnabled_CheckedChanged;
			// LEDsEnabledLabel
			this.LEDsEnabledLabel.BackColor = System.Drawing.Color.Transparent;
			this.LEDsEnabledLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte) (0)));
			this.LEDsEnabledLabel.ForeColor = System.Drawing.Color.Black;
			this.LEDsEnabledLabel.Location = new System.Drawing.Point(55, 366);
			this.LEDsEnabledLabel.Name = "LEDsEnabledLabel";
			this.LEDsEnabledLabel.Size = new System.Drawing.Size(186, 14);
			this.LEDsEnabledLabel.TabIndex = 46;
			this.LEDsEnabledLabel.Text = EmbeddedResources.GetString(@"LEDsEnabled");
			this.LEDsEnabledLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.LEDsEnabledLabel.Click += this.LEDsEnabledLabel_Click;
			this.LEDsEnabledLabel.DoubleClick += this.LEDsEnabledLabel_Click;
			// CalibrateBtn
			this.CalibrateBtn.BackColor = System.Drawing.Color.White;
			this.CalibrateBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int) (217)), ((int) (217)), ((int) (217)));
			this.CalibrateBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte) (0)));
			this.CalibrateBtn.ForeColor = System.Drawing.Color.Black;
			this.CalibrateBtn.Location = new System.Drawing.Point(31, 390);
			this.CalibrateBtn.Margin = new System.Windows.Forms.Padding(0);
			this.CalibrateBtn.Name = "CalibrateBtn";
			this.CalibrateBtn.Size = new System.Drawing.Size(120, 28);
			this.CalibrateBtn.TabIndex = 47;
			this.CalibrateBtn.Text = EmbeddedResources.GetString(@"Calibrate");
			this.CalibrateBtn.UseVisualStyleBackColor = false;
			this.CalibrateBtn.Click += this.CalibrateBtn_Click;
			// AdvancedSettings
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.FromArgb(250, 250, 250);
			this.BackgroundImage = Resource.AdvancedSettingsBack;
			this.BackgroundImageLayout = ImageLayout.None;
			ClientSize = new Size(682, 516);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.MinimizeBtn);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.UpDown);
			this.Controls.Add(this.ForwardBackward);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.Defaults);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.Dominant);
			this.Controls.Add(this.Rotation);
			this.Controls.Add(this.PanZoom);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.AppIcon);
			this.Controls.Add(this.AppName);
			this.Controls.Add(this.underlineArrow);
			this.Controls.Add(this.SwitchAppcfg);

			// Global Settings
			this.Controls.Add(this.DeviceSettingsLabel);
			this.Controls.Add(this.DeviceSettingsUnderline);
			this.Controls.Add(this.LEDsEnabled);
			this.Controls.Add(this.LEDsEnabledLabel);
			this.Controls.Add(this.CalibrateBtn);
			// AdvancedSettings
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.None;
			this.Margin = new Padding(3, 2, 3, 2);
			MaximizeBox = false;
			this.Name = "AdvancedSettings";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Advanced Settings";
			this.MouseDown += AdvancedSettings_MouseDown;
			((ISupportInitialize) (AppIcon)).EndInit();
			ResumeLayout(false);
		}

	/// <summary>
	/// Controls and action IDs for one axis row. Being a struct, every write goes through
	/// axisData[i] so the array element itself changes; InputAction is the row's fixed input ID and
	/// OutputAction the action it currently drives.
	/// </summary>
	private struct AxisData
		{
			public FlatCheckBox Active;
			public FlatCheckBox Reversed;
			public SpeedSliderControl Scale;
			public PictureBox Picture;
			public string InputAction;
			public string OutputAction;
		}

	/// <summary>
	/// Header label and body panel of one tab; copies share the same controls, which is why
	/// ConstructLayout can compare BodyPanel references.
	/// </summary>
	private struct TabData
		{
			public Label HeadLabel;
			public Panel BodyPanel;
		}
}
