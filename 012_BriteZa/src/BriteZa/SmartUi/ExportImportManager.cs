using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO.Compression;
using System.Globalization;

namespace BriteZa.SmartUi
{
  /// <summary>
  /// Exports selected settings files from the user configuration folder into a .3dxz zip archive
  /// together with a version file, and imports them back. Either direction can be limited to button
  /// assignments.
  /// </summary>
  class ExportImportManager
  {
    private const float MinFormatVersion = 1.3F;
    private const string VersionFileName = "version.in";
    private const string FileTypeFilter = "obviro files (*.3dxz)|*.3dxz";

    private List<SettingsFileSelectionPanel.SettingFile> settingFiles;

    private static readonly string SettingsPath = Path.Combine
      (
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        "dravaNo",
        "obviRoWare",
        "Cfg"
      );

    /// <summary>
    /// This is the entry point for importing
    /// </summary>
    /// <param name="parent">Used to create a file dialog box</param>
    public void Import(IWin32Window parent)
    {
      // Open the 3dxz file
      OpenFileDialog archiveFileDialog = new OpenFileDialog();
      Version britezaWinCoreVersion = new Version(AboutBox.BriteZaWinCoreVersion);

      archiveFileDialog.Filter = FileTypeFilter;
      archiveFileDialog.RestoreDirectory = true;

      if (archiveFileDialog.ShowDialog(parent) == DialogResult.OK)
      {
        // Create a temp folder path
        string tempArchivePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // A random temporary folder keeps separate imports from colliding. It is left behind if
        // the selection dialog is cancelled or an exception is thrown.
        Directory.CreateDirectory(tempArchivePath);

        // Extract the 3dxz file to the temp folder
        ZipFile.ExtractToDirectory(archiveFileDialog.FileName, tempArchivePath);

        // Open the setting file selection view so the user can pick which files to import
        SettingsFileSelectionPanel settingsFileSelectionView = new SettingsFileSelectionPanel(tempArchivePath, SettingsFileSelectionPanel.FileSelectionType.Import);
        if (settingsFileSelectionView.ShowDialog(parent) == DialogResult.OK)
        {
          settingFiles = settingsFileSelectionView.GetSelectedSettingFiles();
        }
        else
        {
          return;
        }

        // Get the path of all selected files from the temp folder
        var checkedFiles = settingFiles.Where(file => file.IsChecked && File.Exists(file.FilePath)).Select(file => file.FilePath);

        foreach (string selectedFilePath in checkedFiles)
        {
          // Get the profile's format version (to make sure it is compatible)
          XmlUserProfile importProfile = new XmlUserProfile();
          importProfile.Load(selectedFilePath);

          // Read version.in file to get min obviRoWin CoreVersion to make sure it is cpompatible
          ReadVersionFile(Path.Combine(Path.GetDirectoryName(selectedFilePath), VersionFileName));

          // The version is parsed with the invariant culture so that a dotted version such as
          // "1.3" is read the same way in every locale.
          if (float.TryParse(importProfile.DocumentElement.GetAttribute("CfgFormatVersion"), NumberStyles.Float, CultureInfo.InvariantCulture, out float profileFormatVersion))
          {
            // Only profiles older than format 1.3 whose archive was written by an older core
            // version are rejected. An unreadable version file reads as "0.0.0", which always
            // counts as older. A missing core line gives an empty string, and new Version("")
            // throws.
            if (profileFormatVersion < MinFormatVersion)
            {
              Version importBritezaWinCoreVersion = new Version(ReadVersionFile(Path.Combine(Path.GetDirectoryName(selectedFilePath), VersionFileName)));

              if ( importBritezaWinCoreVersion < britezaWinCoreVersion)
              {
                // Show a popup warning that the file will be skipped
                string msg = EmbeddedResources.GetString("NotThis3DxWareVersionSettings");
                using (MessagePanel messagePanel = new MessagePanel(MessagePanel.Buttons.OKCancel, MessagePanel.Icon.Warning))
                {
                  messagePanel.Cancel = EmbeddedResources.GetString("Cancel");
                  messagePanel.OK = EmbeddedResources.GetString("OK");
                  messagePanel.Caption = EmbeddedResources.GetString("Error") + " " + Path.GetFileName(selectedFilePath);
                  messagePanel.Text = string.Format(msg, ReadVersionFile(Path.Combine(Path.GetDirectoryName(selectedFilePath), VersionFileName)), AboutBox.BriteZaWinCoreVersion);
                  DialogResult result = messagePanel.ShowDialog();

                  if (result == DialogResult.Cancel)
                  {
                    // Cancel stops the rest of the import, while OK skips only this file.
                    break;    // A bit harsh but implements the requirement
                  }

                  continue;
                }
              }
            }
          }

          string settingsFilePath = Path.Combine(SettingsPath, Path.GetFileName(selectedFilePath));
          if (!settingsFileSelectionView.ButtonConfigurationOnly)
          {
            // Copy the setting file to the cfg folder
            File.Copy(selectedFilePath, settingsFilePath, true);
          }
          else
          {
            XmlUserProfile configurationProfile;
            // An existing local profile keeps its other settings and only has its buttons
            // replaced. Without one, the whole imported profile is the starting point.
            if (File.Exists(settingsFilePath))
            {
              configurationProfile = new XmlUserProfile();

              // Load the config profile from the settings path location
              configurationProfile.Load(settingsFilePath);

              // Remove the old button actions from the configuration profile
              configurationProfile.RemoveAllButtonActions();
            }
            else
            {
              // Create a copy of the import profile that will be used to copy the button configuration over
              configurationProfile = importProfile.Clone();
            }

            // Copy the selected profile's button configuration over to the configuration profile
            configurationProfile.CopyButtonActions(importProfile);

            // Save the config profile to the settings path location
            configurationProfile.Save(settingsFilePath);
          }
        }

        // Delete the temp folder
        Directory.Delete(tempArchivePath, true);
      }
    }

    /// <summary>
    /// This is the entry point for exporting
    /// </summary>
    /// <param name="parent">Used to create a file dialog box</param>
    public void Export(IWin32Window parent)
    {
      SettingsFileSelectionPanel settingsFileSelectionView = new SettingsFileSelectionPanel(SettingsPath, SettingsFileSelectionPanel.FileSelectionType.Export);
      if (settingsFileSelectionView.ShowDialog(parent) == DialogResult.OK)
      {
        settingFiles = settingsFileSelectionView.GetSelectedSettingFiles();
      }
      else
      {
        return;
      }

      // Select where to export the files
      SaveFileDialog exportFileDialog = new SaveFileDialog();
      exportFileDialog.Filter = FileTypeFilter;
      exportFileDialog.RestoreDirectory = true;

      // Create a temp folder
      string tempExportPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      Directory.CreateDirectory(tempExportPath);

      if (exportFileDialog.ShowDialog(parent) == DialogResult.OK)
      {
        // Copy the checked files to the temp folder
        foreach (var file in settingFiles)
        {
          if (file.IsChecked && File.Exists(file.FilePath))
          {
            // Copy the file to the temp folder
            if (settingsFileSelectionView.ButtonConfigurationOnly)
            {
              XmlUserProfile fileProfile = new XmlUserProfile();
              fileProfile.Load(file.FilePath);

              XmlUserProfile configurationProfile = fileProfile.Clone();

              configurationProfile.CopyButtonActions(fileProfile);

              configurationProfile.Save(Path.Combine(tempExportPath, Path.GetFileName(file.FilePath)));
            }
            else
            {
              File.Copy(file.FilePath, Path.Combine(tempExportPath, Path.GetFileName(file.FilePath)));
            }
          }
        }

        // We don't want to save the file to the same directory as the selected files because they will become
        // part of the zip file and cause an error when selecting them to import because the output file will be in use.
        // Have to delete it first if it already exists
        string outputFileName = exportFileDialog.FileName;
        try
        {
          // The output file is deleted first because ZipFile.CreateFromDirectory throws when the
          // target file already exists. If the delete fails, return skips cleanup and leaves the
          // temporary folder behind.
          if (File.Exists(outputFileName))
          {
            File.Delete(outputFileName);
          }
        }
        catch (IOException)
        {
          MessageBox.Show(string.Format(EmbeddedResources.GetString("FileIsBusy"), exportFileDialog.FileName), EmbeddedResources.GetString("Error"));
          return;
        }

        AddVersionFile(tempExportPath);

        // Compress the temp folder contents to the output file
        ZipFile.CreateFromDirectory(tempExportPath, exportFileDialog.FileName);
      }

      // Perform the cleanup
      Directory.Delete(tempExportPath, true);

    } // Export

    /// <summary>
    /// Writes version.in into the export folder so that import can compare core versions.
    /// </summary>
    private void AddVersionFile(string filePath)
    {
      string TmpPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      Directory.CreateDirectory(TmpPath);

      string xyzPath = Path.Combine(filePath, VersionFileName);
      string inPath = Path.Combine(TmpPath, VersionFileName);

      using (var tw = File.CreateText(inPath))
      {
        tw.WriteLine("obviRoWare: " + AboutBox.BriteZaWareVersion);
        tw.WriteLine("obviRoWinCore: " + AboutBox.BriteZaWinCoreVersion);
      }

      File.Copy(inPath, xyzPath, true);

      Directory.Delete(TmpPath, true);
    }

    /// <summary>
    /// Returns the text after the first space on the "obviRoWinCore:" line, or an empty string
    /// when that line is absent. Any read failure gives "0.0.0". For "obviRoWinCore: 2.1.0" the
    /// result is "2.1.0".
    /// </summary>
    private string ReadVersionFile( string filePath)
    {
      string version = string.Empty;
      try
      {
        string microAppString = File.ReadLines(filePath).Where(line => line.StartsWith("obviRoWinCore:")).FirstOrDefault();
        if (microAppString != null)
          version = microAppString.Split(' ')[1];

      }
      catch ( System.Exception)
      {
        version = "0.0.0";
      }
      return version;
    }
  }
}
