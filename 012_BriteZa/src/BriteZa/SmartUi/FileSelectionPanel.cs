/*
 * A borderless dialog that lists the files directly inside a settings folder, except version.in,
 * and lets the user tick which ones to import or export. The constructor builds one SettingFile
 * per file. In import mode it sets the status by comparing each file as XML with the same-named
 * file in a per-user application-data folder. FillFilesContainer then builds one row per file, and
 * CheckBoxesStateUpdate sets the tri-state Select All box. Each row checkbox is matched to its
 * SettingFile through the file path stored in its Tag. Continue may warn before closing with
 * DialogResult.OK, after which the caller reads SelectedSettingFiles and ButtonConfigurationOnly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace BriteZa.SmartUi
{
    public class FileSelectionPanel : SingleBorderPanel
    {
        #region Private Constants
        /// <summary>
        /// Vertical step between rows, in pixels; it also fixes each label's height.
        /// </summary>
        private const int LabelHeight = 20;
        /// <summary>
        /// A file with this name in the settings folder is left out of the list.
        /// </summary>
        private const string VersionFileName = "version.in";
        #endregion

        #region Public Enums
        public enum FileSelectionType
        {
            Import,
            Export
        }

        /// <summary>
        /// In import mode the status comes from CompareFiles; in export mode it is always None.
        /// </summary>
        public enum FileStatus
        {
            None,
            NewFile,
            FileExistsWithDiffs,
            FileExistsWithoutDiffs,
            WithError
        }
        #endregion

        #region Public Subclass
        /// <summary>
        /// IsChecked follows the row checkbox, and IsEnabled is false when that checkbox is
        /// disabled.
        /// </summary>
        public class SettingFile
        {
            #region Getters / Setters
            public string FilePath { get; private set; }

            public FileStatus Status { get; private set; }

            public bool IsChecked { get; set; }

            public bool IsEnabled { get; set; }
            #endregion

            public SettingFile(string filePath, FileStatus status, bool isChecked, bool isEnabled)
            {
                FilePath = filePath;
                Status = status;
                IsChecked = isChecked;
                IsEnabled = isEnabled;
            }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// The folder that import mode compares incoming files against, by file name.
        /// </summary>
        private static string _localSettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\jaldeNo\Cfg");
        /// <summary>
        /// Holds one entry per listed file, in the same order as the rows and as
        /// _filePanelCheckBoxes.
        /// </summary>
        private List<SettingFile> _settingFilesList = new List<SettingFile>();
        private List<CheckBox> _filePanelCheckBoxes = new List<CheckBox>();
        private bool _isImport;
        private string _settingsPath = string.Empty;

        /// <summary>
        /// Status column text, shown only in import mode; None maps to an empty string.
        /// </summary>
        private static IDictionary<FileStatus, string> _fileStatusStrings = new Dictionary<FileStatus, string>() 
        { 
            { FileStatus.None, string.Empty },
            { FileStatus.NewFile, EmbeddedResources.GetString("Add") },
            { FileStatus.FileExistsWithDiffs, EmbeddedResources.GetString("Override") },
            { FileStatus.FileExistsWithoutDiffs, EmbeddedResources.GetString("NoConfigurationChange") },       
            { FileStatus.WithError, EmbeddedResources.GetString("FormatError") }
        };
        #endregion

        #region Getters / Setters
        /// <summary>
        /// Rebuilt on each read. It includes disabled rows that stay checked, such as
        /// FileExistsWithoutDiffs files, and leaves out WithError files, which are forced
        /// unchecked.
        /// </summary>
        public List<SettingFile> SelectedSettingFiles => _settingFilesList.Where(file => file.IsChecked).ToList();

        public bool ButtonConfigurationOnly => ButtonConfOnlyCheckBox.Checked;
        #endregion

        #region Controls

        /// <summary>
        /// Despite its name, this button shows the "Cancel" text and is wired to Cancel_Click.
        /// </summary>
        private NoSelectButton OK;
        private NoSelectButton CloseButton;
        private Label WindowName;
        private Label VersionsLabel;
        private Panel FilesContainerPanel;
        private CustomScrollBar FilesPanelScrollBar;
        private Panel FilePanel;
        private NoSelectButton ContinueButton;
        private FlatCheckBox SelectAllCheckBox;
        private NoPaddingLabel SelectAllLabel;
        private FlatCheckBox ButtonConfOnlyCheckBox;
        private NoPaddingLabel ButtonConfigOnlyLabel;
        #endregion

        #region Constructor
        public FileSelectionPanel(string settingsFullPath, FileSelectionType panelType)
        {
            InitializeComponent();

            // Must be set before the file loop below, because GetFileStatus and FillFilesContainer
            // branch on it.
            _isImport = panelType == FileSelectionType.Import;
            _settingsPath = settingsFullPath;

            if (_isImport)
            {
                WindowName.Text = EmbeddedResources.GetString("ConfigurationImport");
                VersionsLabel.Text = EmbeddedResources.GetString("ConfigurationsToImport");
                ButtonConfigOnlyLabel.Text = EmbeddedResources.GetString("ImportButtonConfigurationOnly");
            }
            else
            {
                WindowName.Text = EmbeddedResources.GetString("ConfigurationExport");
                VersionsLabel.Text = EmbeddedResources.GetString("ConfigurationsToExport");
                ButtonConfigOnlyLabel.Text = EmbeddedResources.GetString("ExportButtonConfigurationOnly");
            }

            OK.Text = EmbeddedResources.GetString("Cancel");
            ContinueButton.Text = EmbeddedResources.GetString("OK");
            SelectAllLabel.Text = EmbeddedResources.GetString("SelectAll");
            // No rows exist yet, so the select-all handler has no checkboxes to update here.
            SelectAllCheckBox.Checked = true;

            ButtonConfOnlyCheckBox.Visible = true;
            ButtonConfigOnlyLabel.Visible = true;

            // The wheel handler is attached here because the designer code does not wire it.
            FilesContainerPanel.MouseWheel += FilesContainerPanel_MouseWheel;

            var versionFileFullPath = Path.Combine(_settingsPath, VersionFileName);
            foreach (var file in Directory.GetFiles(_settingsPath))
            {
                // Compares exact full paths, so only the version file at the folder's top level is
                // skipped.
                if (!string.Equals(file, versionFileFullPath))
                {
                    _settingFilesList.Add(new SettingFile(file, GetFileStatus(file), true, true));
                }
            }

            // Rows must exist before CheckBoxesStateUpdate, which reads their checkboxes.
            FillFilesContainer(_settingFilesList);
            CheckBoxesStateUpdate();

            // Sizes the button to its text plus 60 px and keeps its right edge at x = 420; for
            // example, 40 px of text gives width 100 and Left 320.
            OK.Width = OK.MeasureText().Width + 60;
            OK.Left = 420 - OK.Width;
        }
        #endregion

        #region File Selection
        private void FillFilesContainer(List<SettingFile> files)
        {
            // Import rows leave room for the status column. With FilePanel at 369 px, the import
            // name label is 174 px wide (x 19 to 193) and the status label runs from 198 to 333.
            // Export labels get 355 px.
            var nameOffset = _isImport ? 195 : 14;

            var buttonHeight = 0;

            // One document is reused, because each Load replaces its previous contents.
            var document = new XmlDocument();

            for (var i = 0; i < files.Count; i++)
            {
                var fileName = Path.GetFileName(files[i].FilePath);

                try
                {
                    document.Load(files[i].FilePath);

                    if (document.DocumentElement.Name == "AppCfg")
                    {
                        // When this node is missing, InnerText throws a NullReferenceException,
                        // and the general catch below falls back to the file name.
                        XmlNode node = document.DocumentElement.SelectSingleNode("//AppInfo/Signature/Name");
                        fileName = node.InnerText;

                        // A matching localized string, if one is found, replaces the name read
                        // from the file.
                        XmlNode newNameNode = EmbeddedResources.FindStringNode(fileName);
                        if (newNameNode != null)
                        {
                            fileName = newNameNode.InnerText;
                        }
                    }
                }
                catch (XmlException ex)
                {
                    // Load throws before fileName is changed, so the row still shows the plain
                    // file name.
                    Log.Message($"File: {Path.GetFileName(files[i].FilePath)}, XmlException: {ex.Message}", true);
                }
                catch (Exception)
                {
                    fileName = Path.GetFileName(files[i].FilePath);
                }

                var checkBox = new FlatCheckBox { Size = new Size(new Point(14, 14)), Location = new Point(0, buttonHeight), Checked = true };
                checkBox.CheckedChanged += CheckBox_CheckedChanged;
                // The path in Tag is how the checkbox handlers find the matching SettingFile.
                checkBox.Tag = files[i].FilePath;

                var label = CreateLabel(fileName, FontStyle.Regular, FilePanel.Width - nameOffset);
                // Shifted up 3 px so the label text lines up with the 14 px checkbox.
                label.Location = new Point(checkBox.Right + 5, buttonHeight - 3);
                label.MouseDown += FileSelectionPanel_MouseDown;
                label.Tag = files[i].FilePath;

                if (_isImport)
                {
                    if (files[i].Status == FileStatus.WithError)
                    {
                        // Files that fail to parse are forced unchecked and locked, so they can
                        // never be selected.
                        checkBox.Checked = false;
                        files[i].IsChecked = false;
                        checkBox.Enabled = false;
                        files[i].IsEnabled = false;
                    }
                    else if (files[i].Status == FileStatus.FileExistsWithoutDiffs)
                    {
                        // Unchanged files are locked but stay checked, so they remain in
                        // SelectedSettingFiles.
                        checkBox.Enabled = false;
                        files[i].IsEnabled = false;
                    }

                    var statusLabel = CreateLabel(_fileStatusStrings[files[i].Status], FontStyle.Regular, 135);
                    statusLabel.Location = new Point(label.Right + 5, buttonHeight - 3);
                    statusLabel.MouseDown += FileSelectionPanel_MouseDown;
                    statusLabel.Tag = files[i].FilePath;
                    FilePanel.Controls.Add(statusLabel);
                }

                FilePanel.Controls.Add(checkBox);
                FilePanel.Controls.Add(label);
                _filePanelCheckBoxes.Add(checkBox);

                buttonHeight += LabelHeight;
            }

            // The height is 20 px per file, and changing it raises FilePanel_SizeChanged. For
            // example, 8 files give 160 px, which is more than the 118 px container, so the
            // scrollbar appears.
            FilePanel.Height = buttonHeight;
        }

        private NoPaddingLabel CreateLabel(string text, FontStyle fontStyle, int width)
        {
            var label = new NoPaddingLabel() { Font = new Font("Tahoma", 12, fontStyle, GraphicsUnit.Pixel), ForeColor = Color.FromArgb(126, 126, 126) };
            label.MouseDown += FileSelectionPanel_MouseDown;
            label.TextAlign = ContentAlignment.TopLeft;
            label.Text = text;
            label.Height = LabelHeight;
            label.Width = width;

            return label;
        }

        private FileStatus GetFileStatus(string filePath)
        {
            if (!_isImport)
            {
                return FileStatus.None;
            }

            // Only the file name is kept, so the incoming file is matched by name inside
            // _localSettingsPath.
            var fullFilePath = Path.Combine(_localSettingsPath, Path.GetFileName(filePath));

            return CompareFiles(filePath, fullFilePath);
        }

        /// <summary>
        /// A missing destination gives NewFile, and an XmlException from either file gives
        /// WithError. Otherwise both files are converted to XElement trees and compared with
        /// XNode.DeepEquals. Other load exceptions are not caught here and propagate to the caller.
        /// </summary>
        private FileStatus CompareFiles(string sourceFilePath, string destFilePath)
        {
            if (!File.Exists(destFilePath))
            {
                return FileStatus.NewFile;
            }

            XmlDocument sourceDocument = new XmlDocument();
            XmlDocument destDocument = new XmlDocument();

            try
            {
                sourceDocument = new XmlDocument();
                sourceDocument.Load(sourceFilePath);

                destDocument = new XmlDocument();
                destDocument.Load(destFilePath);
            }
            catch (XmlException)
            {
                return FileStatus.WithError;
            }

            XElement xmlTree1;
            using (var nodeReader = new XmlNodeReader(sourceDocument))
            {
                // Moves the reader onto the root element, because XElement.Load needs to start at
                // an element.
                nodeReader.MoveToContent();
                xmlTree1 = XElement.Load(nodeReader);
            }

            XElement xmlTree2;
            using (var nodeReader = new XmlNodeReader(destDocument))
            {
                nodeReader.MoveToContent();
                xmlTree2 = XElement.Load(nodeReader);
            }

            var result = XNode.DeepEquals(xmlTree1, xmlTree2);
            if (result)
            {
                return FileStatus.FileExistsWithoutDiffs;
            }
            else
            {
                return FileStatus.FileExistsWithDiffs;
            }
        }

        /// <summary>
        /// Only enabled rows count. For example, with three enabled rows of which two are checked,
        /// the box becomes Indeterminate. If no enabled rows exist, the first All is vacuously true
        /// and the box is set to Checked.
        /// </summary>
        private void CheckBoxesStateUpdate()
        {
            if (_filePanelCheckBoxes.Count > 0)
            {
                // Changing CheckState can also change Checked, which would run the select-all
                // handler and overwrite the rows; detaching the handler prevents that.
                SelectAllCheckBox.CheckedChanged -= SelectAllCheckBox_CheckedChanged;

                if (_filePanelCheckBoxes.Where(chb => chb.Enabled).All(chb => chb.Checked))
                {
                    SelectAllCheckBox.CheckState = CheckState.Checked;
                }
                else if (_filePanelCheckBoxes.Where(chb => chb.Enabled).All(chb => !chb.Checked))
                {
                    SelectAllCheckBox.CheckState = CheckState.Unchecked;
                }
                else
                {
                    SelectAllCheckBox.CheckState = CheckState.Indeterminate;
                }

                SelectAllCheckBox.CheckedChanged += SelectAllCheckBox_CheckedChanged;
            }
        }

        private void ContinueButton_Click(object sender, EventArgs e)
        {
            var overwrittenFiles = _settingFilesList.Where(file => file.Status == FileStatus.FileExistsWithDiffs);
            // The warning appears only when at least one checked file would replace a local file
            // with different content.
            if (overwrittenFiles.Count() > 0 && overwrittenFiles.Any(file => file.IsChecked))
            {
                var overrideFilesDlg = new WarningPanel(WarningPanel.WarningPanelButtons.OKCancel);
                overrideFilesDlg.Text = EmbeddedResources.GetString("SelectedFilesHaveDifferences");
                if (overrideFilesDlg.ShowDialog(this) != DialogResult.OK)
                {
                    // Declining the warning leaves this dialog open with its selections unchanged.
                    return;
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Both the button named OK and the close button are wired to this handler.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The labels, panels and the form itself all route their mouse-down events here.
        /// </summary>
        private void FileSelectionPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void FilesPanelScrollBar_ScrollModified(object sender, ScrollEventArgs e)
        {
            // FilePanel is clipped by FilesContainerPanel, so moving it up by the scroll value
            // scrolls the rows.
            FilePanel.Top = -e.NewValue;
        }

        private void FilesContainerPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            if (FilesPanelScrollBar.Visible)
            {
                // Scrolling the wheel down (negative Delta) moves the bar forward by 10, and
                // scrolling up moves it back by 10.
                FilesPanelScrollBar.MouseWheelRotated(e.Delta < 0 ? 10 : -10);
            }
        }

        /// <summary>
        /// Keeps FilePanel inside the visible range after its height changes.
        /// </summary>
        private void FilePanel_SizeChanged(object sender, EventArgs e)
        {
            if (FilePanel.Height > FilesContainerPanel.ClientSize.Height)
            {
                FilesPanelScrollBar.Visible = true;

                if (FilePanel.Bottom < FilesContainerPanel.ClientSize.Height)
                {
                    // Closes any gap below the content. For example, with a height of 160 and Top
                    // at -60, the bottom is at 100, which is less than 118, so Top becomes 118 -
                    // 160 = -42.
                    FilePanel.Top = FilesContainerPanel.ClientSize.Height - FilePanel.Height;
                }

                // Passes the current offset, the visible height and the total content height to
                // the scrollbar.
                FilesPanelScrollBar.SetScrollValues(-FilePanel.Top, FilesContainerPanel.ClientSize.Height, FilePanel.Height);
            }
            else
            {
                // If all rows fit, the list goes back to the top and the scrollbar is hidden.
                FilePanel.Top = FilesContainerPanel.ClientRectangle.Top;
                FilesPanelScrollBar.Visible = false;
            }
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var settingFile = _settingFilesList.FirstOrDefault(file => file.FilePath == (sender as CheckBox).Tag.ToString());
            if (settingFile != null)
            {
                settingFile.IsChecked = (sender as CheckBox).Checked;
            }
            
            // Each row change re-evaluates the tri-state Select All box.
            CheckBoxesStateUpdate();
        }

        /// <summary>
        /// Applies the Select All state only to enabled rows, so locked rows keep their forced
        /// state.
        /// </summary>
        private void SelectAllCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            foreach (CheckBox checkBox in _filePanelCheckBoxes)
            {
                if (checkBox.Enabled)
                {
                    // Detached so that each row does not re-run CheckBoxesStateUpdate while all
                    // rows are being set.
                    checkBox.CheckedChanged -= CheckBox_CheckedChanged;
                    checkBox.Checked = (sender as CheckBox).Checked;

                    var settingFile = _settingFilesList.FirstOrDefault(file => file.FilePath == checkBox.Tag.ToString());
                    if (settingFile != null)
                    {
                        settingFile.IsChecked = (sender as CheckBox).Checked;
                    }

                    checkBox.CheckedChanged += CheckBox_CheckedChanged;
                }
            }
        }

        #region Disposing and Initialization

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 450x400 layout; the constructor replaces the placeholder texts
        /// afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.OK = new BriteZa.SmartUi.NoSelectButton();
            this.CloseButton = new BriteZa.SmartUi.NoSelectButton();
            this.WindowName = new System.Windows.Forms.Label();
            this.VersionsLabel = new System.Windows.Forms.Label();
            this.FilesContainerPanel = new System.Windows.Forms.Panel();
            this.FilePanel = new System.Windows.Forms.Panel();
            this.FilesPanelScrollBar = new BriteZa.SmartUi.CustomScrollBar();
            this.ContinueButton = new BriteZa.SmartUi.NoSelectButton();
            this.SelectAllCheckBox = new BriteZa.SmartUi.FlatCheckBox();
            this.SelectAllLabel = new BriteZa.SmartUi.NoPaddingLabel();
            this.ButtonConfOnlyCheckBox = new BriteZa.SmartUi.FlatCheckBox();
            this.ButtonConfigOnlyLabel = new BriteZa.SmartUi.NoPaddingLabel();
            this.FilesContainerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // OK
            // 
            this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OK.BackColor = System.Drawing.Color.White;
            this.OK.CommandImage = null;
            this.OK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OK.HoverImage = null;
            this.OK.Location = new System.Drawing.Point(329, 355);
            this.OK.Name = "OK";
            this.OK.OwnerDrawText = null;
            this.OK.RegularImage = null;
            this.OK.ShowIcon = true;
            this.OK.Size = new System.Drawing.Size(90, 28);
            this.OK.TabIndex = 13;
            this.OK.Text = "Cancel";
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new System.EventHandler(Cancel_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.CommandImage = null;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.HoverImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = ((System.Drawing.Image)(global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close));
            this.CloseButton.Location = new System.Drawing.Point(420, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.OwnerDrawText = null;
            this.CloseButton.RegularImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close;
            this.CloseButton.ShowIcon = true;
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 51;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(Cancel_Click);
            // 
            // WindowName
            // 
            this.WindowName.BackColor = System.Drawing.Color.Transparent;
            this.WindowName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.WindowName.ForeColor = System.Drawing.Color.Black;
            this.WindowName.Location = new System.Drawing.Point(31, 53);
            this.WindowName.Name = "WindowName";
            this.WindowName.Size = new System.Drawing.Size(360, 25);
            this.WindowName.TabIndex = 52;
            this.WindowName.Text = "Export/Import settings";
            this.WindowName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.WindowName.MouseDown += new System.Windows.Forms.MouseEventHandler(FileSelectionPanel_MouseDown);
            // 
            // VersionsLabel
            // 
            this.VersionsLabel.BackColor = System.Drawing.Color.Transparent;
            this.VersionsLabel.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.VersionsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.VersionsLabel.Location = new System.Drawing.Point(31, 102);
            this.VersionsLabel.Name = "VersionsLabel";
            this.VersionsLabel.Size = new System.Drawing.Size(390, 25);
            this.VersionsLabel.TabIndex = 64;
            this.VersionsLabel.Text = "Choose files:";
            this.VersionsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.VersionsLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(FileSelectionPanel_MouseDown);
            // 
            // FilesContainerPanel
            // 
            this.FilesContainerPanel.BackColor = System.Drawing.Color.Transparent;
            this.FilesContainerPanel.Controls.Add(this.FilePanel);
            this.FilesContainerPanel.Location = new System.Drawing.Point(57, 168);
            this.FilesContainerPanel.Name = "FilesContainerPanel";
            this.FilesContainerPanel.Size = new System.Drawing.Size(334, 118);
            this.FilesContainerPanel.TabIndex = 68;
            this.FilesContainerPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(FileSelectionPanel_MouseDown);
            // 
            // FilePanel
            // 
            this.FilePanel.BackColor = System.Drawing.Color.Transparent;
            this.FilePanel.Location = new System.Drawing.Point(0, 0);
            this.FilePanel.Name = "FilePanel";
            this.FilePanel.Size = new System.Drawing.Size(369, 10);
            this.FilePanel.TabIndex = 0;
            this.FilePanel.SizeChanged += new System.EventHandler(FilePanel_SizeChanged);
            this.FilePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(FileSelectionPanel_MouseDown);
            // 
            // FilesPanelScrollBar
            // 
            this.FilesPanelScrollBar.Location = new System.Drawing.Point(397, 168);
            this.FilesPanelScrollBar.Name = "FilesPanelScrollBar";
            this.FilesPanelScrollBar.Size = new System.Drawing.Size(9, 118);
            this.FilesPanelScrollBar.TabIndex = 61;
            this.FilesPanelScrollBar.Visible = false;
            this.FilesPanelScrollBar.ScrollModified += new System.Windows.Forms.ScrollEventHandler(FilesPanelScrollBar_ScrollModified);
            // 
            // ContinueButton
            // 
            this.ContinueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ContinueButton.BackColor = System.Drawing.Color.White;
            this.ContinueButton.CommandImage = null;
            this.ContinueButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.ContinueButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ContinueButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ContinueButton.HoverImage = null;
            this.ContinueButton.Location = new System.Drawing.Point(220, 355);
            this.ContinueButton.Name = "ContinueButton";
            this.ContinueButton.OwnerDrawText = null;
            this.ContinueButton.RegularImage = null;
            this.ContinueButton.ShowIcon = true;
            this.ContinueButton.Size = new System.Drawing.Size(90, 28);
            this.ContinueButton.TabIndex = 69;
            this.ContinueButton.Text = "Ok";
            this.ContinueButton.UseVisualStyleBackColor = false;
            this.ContinueButton.Click += new System.EventHandler(this.ContinueButton_Click);
            // 
            // SelectAllCheckBox
            // 
            this.SelectAllCheckBox.Checked = true;
            this.SelectAllCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SelectAllCheckBox.Location = new System.Drawing.Point(35, 140);
            this.SelectAllCheckBox.Name = "SelectAllCheckBox";
            this.SelectAllCheckBox.Size = new System.Drawing.Size(14, 14);
            this.SelectAllCheckBox.TabIndex = 70;
            this.SelectAllCheckBox.UseVisualStyleBackColor = true;
            this.SelectAllCheckBox.CheckedChanged += new System.EventHandler(this.SelectAllCheckBox_CheckedChanged);
            // 
            // SelectAllLabel
            // 
            this.SelectAllLabel.AutoSize = true;
            this.SelectAllLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.SelectAllLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(126)))), ((int)(((byte)(126)))));
            this.SelectAllLabel.Location = new System.Drawing.Point(54, 140);
            this.SelectAllLabel.Name = "SelectAllLabel";
            this.SelectAllLabel.Size = new System.Drawing.Size(57, 14);
            this.SelectAllLabel.TabIndex = 71;
            this.SelectAllLabel.Text = "Select All";
            this.SelectAllLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(FileSelectionPanel_MouseDown);
            // 
            // ButtonConfOnlyCheckBox
            // 
            this.ButtonConfOnlyCheckBox.Location = new System.Drawing.Point(211, 315);
            this.ButtonConfOnlyCheckBox.Name = "ButtonConfOnlyCheckBox";
            this.ButtonConfOnlyCheckBox.Size = new System.Drawing.Size(14, 14);
            this.ButtonConfOnlyCheckBox.TabIndex = 72;
            this.ButtonConfOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // ButtonConfigOnlyLabel
            // 
            this.ButtonConfigOnlyLabel.AutoSize = true;
            this.ButtonConfigOnlyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.ButtonConfigOnlyLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(126)))), ((int)(((byte)(126)))));
            this.ButtonConfigOnlyLabel.Location = new System.Drawing.Point(231, 315);
            this.ButtonConfigOnlyLabel.Name = "ButtonConfigOnlyLabel";
            this.ButtonConfigOnlyLabel.Size = new System.Drawing.Size(190, 14);
            this.ButtonConfigOnlyLabel.TabIndex = 73;
            this.ButtonConfigOnlyLabel.Text = "Import Button Configuration Only";
            this.ButtonConfigOnlyLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(FileSelectionPanel_MouseDown);
            // 
            // FileSelectionPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.BackgroundImage = global::BriteZa.SmartUi.Resource.FileSelectionPanelBack;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(450, 400);
            this.Controls.Add(this.ButtonConfigOnlyLabel);
            this.Controls.Add(this.ButtonConfOnlyCheckBox);
            this.Controls.Add(this.SelectAllLabel);
            this.Controls.Add(this.SelectAllCheckBox);
            this.Controls.Add(this.ContinueButton);
            this.Controls.Add(this.FilesPanelScrollBar);
            this.Controls.Add(this.FilesContainerPanel);
            this.Controls.Add(this.VersionsLabel);
            this.Controls.Add(this.WindowName);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.OK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FileSelectedPanel";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileSelectionPanel_MouseDown);
            this.FilesContainerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
