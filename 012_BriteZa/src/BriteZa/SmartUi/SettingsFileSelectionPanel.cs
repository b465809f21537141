/*
 * Builds a modal panel that lists every file in a settings folder, each with a checkbox, and lets
 * the user pick which ones to import or export. The constructor reads the folder, skipping the
 * version file, and for imports classifies each file against a same-named file in the local
 * settings folder. It then builds one row per file through FillFilesContainer. The per-file
 * checkboxes and the "select all" checkbox keep each other in step, and each SettingFile's
 * IsChecked mirrors its row checkbox. The caller reads GetSelectedSettingFiles and
 * ButtonConfigurationOnly once the dialog closes with OK. When there are more rows than the
 * visible container holds, the scroll bar and mouse wheel shift the inner file panel upward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public partial class SettingsFileSelectionPanel : SingleBorderPanel
    {
        /// <summary>
        /// Import statuses compare against files of the same name in this fixed subfolder of the
        /// roaming application data folder.
        /// </summary>
        private static readonly String LocalSettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                                        @"dravaNo\obviRoWare\Cfg");
        /// <summary>
        /// Used both as the row pitch and label height in the file list, and as the horizontal gap
        /// placed before the button-configuration label.
        /// </summary>
        private const int LabelHeight = 20;
        private readonly String settingsPath;

        /// <summary>
        /// Holds one entry per listed file, in the order Directory.GetFiles returned them, and is
        /// the source for GetSelectedSettingFiles.
        /// </summary>
        private readonly List<SettingFile> settingFilesList = new List<SettingFile>();
        /// <summary>
        /// Holds the row checkboxes in the same order as settingFilesList; each box's Tag holds its
        /// file path, which links it back to its entry.
        /// </summary>
        private readonly List<CheckBox> filePanelCheckBoxes = new List<CheckBox>();

        private readonly bool isImport;

        private const string VersionFileName = "version.in";

        /// <summary>
        /// Holds the selection state of one listed file; IsChecked starts true so every file is
        /// selected unless the row logic clears it.
        /// </summary>
        public class SettingFile
        {
            public SettingFile(String filePath, FileStatus status)
            {
                this.FilePath = filePath;
                this.Status = status;
            }

            public String FilePath { get; private set; }
            public bool IsChecked { get; set; } = true;
            public bool IsEnabled { get; set; } = true;
            public FileStatus Status { get; private set; }
        }

        public enum FileSelectionType
        {
            Import,
            Export
        }

        public enum FileStatus
        {
            None,
            NewFile,
            FileExistsWithDiffs,
            FileExistsWithoutDiffs,
            WithError
        }

        /// <summary>
        /// Fills the list immediately from disk, so settingsFullPath must name an existing readable
        /// directory.
        /// </summary>
        public SettingsFileSelectionPanel(String settingsFullPath, FileSelectionType panelType)
        {
            this.InitializeComponent();

            isImport = (panelType == FileSelectionType.Import);
            this.settingsPath = settingsFullPath;

            this.SuspendLayout();

            if (isImport)
            {
                this.WindowName.Text = EmbeddedResources.GetString("ConfigurationImport");
                this.VersionsLabel.Text = EmbeddedResources.GetString("ConfigurationsToImport");
                this.ButtonConfigOnlyLabel.Text = EmbeddedResources.GetString("ImportButtonConfigurationOnly");
            }
            else
            {
                this.WindowName.Text = EmbeddedResources.GetString("ConfigurationExport");
                this.VersionsLabel.Text = EmbeddedResources.GetString("ConfigurationsToExport");
                this.ButtonConfigOnlyLabel.Text = EmbeddedResources.GetString("ExportButtonConfigurationOnly");
            }

            // Sizes the label to its localized text and right-aligns it 30 px from the panel edge,
            // with the checkbox placed 20 px to its left.
            this.ButtonConfigOnlyLabel.Width = this.ButtonConfigOnlyLabel.MeasureText().Width;
            this.ButtonConfigOnlyLabel.Left = Width - this.ButtonConfigOnlyLabel.Width - 30;
            this.ButtonConfOnlyCheckBox.Left = this.ButtonConfigOnlyLabel.Left - LabelHeight;

            this.OK.Text = EmbeddedResources.GetString("Cancel");
            this.ContinueButton.Text = EmbeddedResources.GetString("OK");
            this.SelectAllLabel.Text = EmbeddedResources.GetString("SelectAll");

            // Widens the cancel button (the field named OK) to its localized text plus 30 px
            // padding on each side, then right-aligns it.
            this.OK.Width = this.OK.MeasureText().Width + 60;
            this.OK.Left = Width - this.OK.Width - 30;

            this.ResumeLayout(false);

            this.SelectAllCheckBox.Checked = true;
            this.ButtonConfOnlyCheckBox.Visible = true;
            this.ButtonConfigOnlyLabel.Visible = true;
            
            
            // Wires the wheel handler here because it is not set up with the other events in
            // InitializeComponent.
            this.FilesContainerPanel.MouseWheel += this.FilesContainerPanel_MouseWheel;

            // Directory.GetFiles returns paths prefixed with settingsPath, so combining the same
            // base gives a string that matches the version file exactly.
            var versionFilePath = Path.Combine(settingsPath, VersionFileName);
            var files = Directory.GetFiles(this.settingsPath);
            foreach (var file in files)
            {
                if (!string.Equals(file, versionFilePath))
                {
                    this.settingFilesList.Add(new SettingFile(file, this.GetFileStatus(file)));
                }
            }
            this.FillFilesContainer(this.settingFilesList);

            // Runs after the rows exist so the "select all" box reflects the enabled rows,
            // including error rows that were forced off.
            this.CheckBoxesStateUpdate();
        }

        public bool ButtonConfigurationOnly => ButtonConfOnlyCheckBox.Checked;

        /// <summary>
        /// Includes disabled rows that are still checked, such as unchanged files on import.
        /// </summary>
        public List<SettingFile> GetSelectedSettingFiles()
        {
            return this.settingFilesList.Where(file => file.IsChecked).ToList();
        }

        /// <summary>
        /// Localized once when the type is first used; None maps to an empty label and is only ever
        /// displayed for imports.
        /// </summary>
        private static readonly IDictionary<FileStatus, String> FileStatusStrings = new Dictionary<FileStatus, String>
        {
            { FileStatus.None, String.Empty},
            { FileStatus.NewFile, EmbeddedResources.GetString("Add") },
            { FileStatus.FileExistsWithDiffs, EmbeddedResources.GetString("Override") },
            { FileStatus.FileExistsWithoutDiffs, EmbeddedResources.GetString("NoConfigurationChange") },
            { FileStatus.WithError, EmbeddedResources.GetString("FormatError") }
        };

        /// <summary>
        /// Lays out one 20 px row per file: a checkbox at x 0, a name label 5 px to its right and,
        /// for imports, a status label after that. With FilePanel 369 px wide, name labels are 174
        /// px on import, leaving room for the 135 px status label, and 355 px on export.
        /// </summary>
        private void FillFilesContainer(List<SettingFile> files)
        {
            var panelSizeAdjust = isImport ? 195 : 14;
            var locY = 0;
            // One document is reused; each Load replaces its previous content.
            XmlDocument doc = new XmlDocument();
            for (var i = 0; i < files.Count; i++)
            {
                var name = Path.GetFileName(files[i].FilePath);
                try
                {
                    doc.Load(files[i].FilePath);
                    // Files whose root is AppCfg show their signature name, translated when a
                    // matching string resource exists; if the node is absent, the null access
                    // falls into the general catch and the file name is shown.
                    if (doc.DocumentElement.Name == "AppCfg")
                    {
                        var appName = doc.DocumentElement.SelectSingleNode("//AppInfo/Signature/Name");
                        name = appName.InnerText;
                        var langNode = EmbeddedResources.FindStringNode(name);
                        if (langNode != null)
                        {
                            name = langNode.InnerText;
                        }
                    }
                }
                catch (XmlException ex)
                {
                    // On malformed XML the row keeps the plain file name set above.
                    Log.Message($"File: {Path.GetFileName(files[i].FilePath)}, XmlException: {ex.Message}", true);
                }
                catch (Exception)
                {
                    name = Path.GetFileName(files[i].FilePath);
                }

                // Create components
                FlatCheckBox checkBox = new FlatCheckBox()
                {
                    Size = new Size(new Point(14, 14)),
                    Location = new Point(0, locY),
                    Checked = true
                };
                checkBox.CheckedChanged += this.CheckBox_CheckedChanged;
                checkBox.Tag = files[i].FilePath;

                NoPaddingLabel label = this.CreateLabel(name, FontStyle.Regular, (FilePanel.Width - panelSizeAdjust));
                // Raised 3 px so the label text lines up with the 14 px checkbox.
                label.Location = new Point(checkBox.Right + 5, locY - 3);
                label.MouseDown += this.FileSelectionPanel_MouseDown;
                label.Tag = files[i].FilePath;

                // Error rows are unchecked and locked so they can never be selected. Unchanged
                // rows are locked but stay checked.
                if (isImport)
                {
                    if (files[i].Status == FileStatus.WithError)
                    {
                        checkBox.Checked = false;
                        files[i].IsChecked = false;
                        checkBox.Enabled = false;
                        files[i].IsEnabled = false;
                    }
                    else if (files[i].Status == FileStatus.FileExistsWithoutDiffs)
                    {
                        checkBox.Enabled = false;
                        files[i].IsEnabled = false;
                    }
                    NoPaddingLabel textLabel = this.CreateLabel(FileStatusStrings[files[i].Status], FontStyle.Regular, 135);
                    textLabel.Location = new Point(label.Right + 5, locY - 3);
                    textLabel.MouseDown += this.FileSelectionPanel_MouseDown;
                    textLabel.Tag = files[i].FilePath;
                    this.FilePanel.Controls.Add(textLabel);
                }

                // Add them to the container panel
                this.FilePanel.Controls.Add(checkBox);
                this.FilePanel.Controls.Add(label);

                this.filePanelCheckBoxes.Add(checkBox);

                locY += LabelHeight;
            }
            // Setting the height raises FilePanel_SizeChanged, which decides whether the scroll
            // bar is needed. For example, 7 files give a 140 px panel, which is taller than the
            // 118 px container.
            this.FilePanel.Height = locY;
        }

        /// <summary>
        /// Every label gets the drag handler, so pressing on any row text also starts
        /// BaseMouseDown.
        /// </summary>
        NoPaddingLabel CreateLabel(String text, FontStyle fontStyle, int width)
        {
            NoPaddingLabel label = new NoPaddingLabel
            {
                Font = new Font("Tahoma", 12F, fontStyle, GraphicsUnit.Pixel),
                ForeColor = Color.FromArgb(126, 126, 126),
            };
            label.MouseDown += this.FileSelectionPanel_MouseDown;
            label.TextAlign = ContentAlignment.TopLeft;
            label.Text = text;

            label.Height = LabelHeight;
            label.Width = width;

            return label;
        }

        /// <summary>
        /// Export rows carry no status; import rows are compared with the same-named file in the
        /// local settings folder.
        /// </summary>
        private FileStatus GetFileStatus(String filePath)
        {
            if (!isImport)
            {
                return FileStatus.None;
            }

            var destFilePath = Path.Combine(LocalSettingsPath, Path.GetFileName(filePath));
            return this.CompareFiles(filePath, destFilePath);
        }

        /// <summary>
        /// Returns NewFile when there is no local copy and WithError when either file fails to
        /// parse as XML. Otherwise both roots are compared as XElement trees. Only XmlException is
        /// caught, so I/O errors leave the method.
        /// </summary>
        private FileStatus CompareFiles(String sourceFilePath, String destFilePath)
        {
            if (!File.Exists(destFilePath))
            {
                return FileStatus.NewFile;
            }

            var srcDoc = new XmlDocument();
            var destDoc = new XmlDocument();
            try
            {
                srcDoc = new XmlDocument();
                srcDoc.Load(sourceFilePath);

                destDoc = new XmlDocument();
                destDoc.Load(destFilePath);
            }
            catch (XmlException)
            {
                return FileStatus.WithError;
            }

            XElement src;
            using (var nodeReader = new XmlNodeReader(srcDoc))
            {
                // Skips the declaration and other leading nodes, so only the root element trees
                // are compared.
                nodeReader.MoveToContent();
                src = XElement.Load(nodeReader);
            }

            XElement dest;
            using (var nodeReader = new XmlNodeReader(destDoc))
            {
                nodeReader.MoveToContent();
                dest = XElement.Load(nodeReader);
            }

            return XNode.DeepEquals(src, dest) ? FileStatus.FileExistsWithoutDiffs : FileStatus.FileExistsWithDiffs;
        }

        /// <summary>
        /// Derives the "select all" state from enabled rows only: all checked gives Checked, none
        /// checked gives Unchecked, and a mix gives Indeterminate. With no enabled rows, All is
        /// true on the empty set, so the box shows Checked. The handler is detached so this update
        /// does not push the state back onto the rows.
        /// </summary>
        private void CheckBoxesStateUpdate()
        {
            if (this.filePanelCheckBoxes.Count > 0)
            {
                this.SelectAllCheckBox.CheckedChanged -= this.SelectAllCheckBox_CheckedChanged;
                if (this.filePanelCheckBoxes.Where(chb => chb.Enabled).All(chb => chb.Checked))
                {
                    this.SelectAllCheckBox.CheckState = CheckState.Checked;
                }
                else if (this.filePanelCheckBoxes.Where(chb => chb.Enabled).All(chb => !chb.Checked))
                {
                    this.SelectAllCheckBox.CheckState = CheckState.Unchecked;
                }
                else
                {
                    this.SelectAllCheckBox.CheckState = CheckState.Indeterminate;
                }
                this.SelectAllCheckBox.CheckedChanged += this.SelectAllCheckBox_CheckedChanged;
            }
        }

        #region UI event handlers

        private void ContinueButton_Click(object sender, EventArgs e)
        {
            // Asks for confirmation only when at least one checked file would replace a local file
            // with different content; anything but OK leaves the dialog open.
            var fileListToCheck = this.settingFilesList.Where(file => file.Status == FileStatus.FileExistsWithDiffs);
            if (fileListToCheck.Any() &&
                fileListToCheck.Any(file => file.IsChecked))
            {
                WarningPanel warningDlg = new WarningPanel(WarningPanel.WarningPanelButtons.OKCancel)
                {
                    Text = EmbeddedResources.GetString("SelectedFilesHaveDifferences")
                };
                if (warningDlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void FileSelectionPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void FilesPanelScrollBar_ScrollModified(object sender, ScrollEventArgs e)
        {
            // The scroll value is the number of pixels hidden above the container, so the panel
            // moves up by that amount.
            this.FilePanel.Top = -(e.NewValue);
        }

        private void FilesContainerPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.FilesPanelScrollBar.Visible == true)
            {
                // Wheel down (negative delta) scrolls forward 10 units, and wheel up scrolls back
                // 10.
                this.FilesPanelScrollBar.MouseWheelRotated(e.Delta < 0 ? 10 : -10);
            }
        }

        /// <summary>
        /// When the list overflows, the panel is pulled up so that no gap shows below it. For a 140
        /// px panel in a 118 px container with Top at -40, Top becomes -22, and the bar gets value
        /// 22, visible 118 and total 140. Otherwise the panel returns to the top and the bar is
        /// hidden.
        /// </summary>
        private void FilePanel_SizeChanged(object sender, EventArgs e)
        {
            if (this.FilePanel.Height > this.FilesContainerPanel.ClientSize.Height)
            {
                this.FilesPanelScrollBar.Visible = true;
                if (this.FilePanel.Bottom < this.FilesContainerPanel.ClientSize.Height)
                {
                    this.FilePanel.Top = this.FilesContainerPanel.ClientSize.Height - this.FilePanel.Height;
                }

                this.FilesPanelScrollBar.SetScrollValues(-this.FilePanel.Top,
                                                         this.FilesContainerPanel.ClientSize.Height,
                                                         this.FilePanel.Height);
            }
            else
            {
                this.FilePanel.Top = this.FilesContainerPanel.ClientRectangle.Top;
                this.FilesPanelScrollBar.Visible = false;
            }
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Matches the row to its entry by the path stored in Tag, then recomputes the "select
            // all" state.
            var file = this.settingFilesList.Find(item => item.FilePath == ((sender as CheckBox).Tag.ToString()));
            if (file != null)
            {
                file.IsChecked = ((sender as CheckBox).Checked);
            }
            this.CheckBoxesStateUpdate();
        }

        /// <summary>
        /// Copies the new state to every enabled row, so locked rows keep their forced value. Each
        /// row handler is detached during the change so that it does not recompute the "select all"
        /// state partway through the loop.
        /// </summary>
        private void SelectAllCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            foreach (var checkBox in this.filePanelCheckBoxes)
            {
                if (checkBox.Enabled)
                {
                    checkBox.CheckedChanged -= this.CheckBox_CheckedChanged;
                    checkBox.Checked = (sender as CheckBox).Checked;
                    var file = this.settingFilesList.Find(item => item.FilePath == (checkBox.Tag.ToString()));
                    if (file != null)
                    {
                        file.IsChecked = ((sender as CheckBox).Checked);
                    }
                    checkBox.CheckedChanged += this.CheckBox_CheckedChanged;
                }
            }
        }

        #endregion
    }
}
