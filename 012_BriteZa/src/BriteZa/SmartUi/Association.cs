using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.Security;
using BriteZa.Win32;
using System.Diagnostics;
using System.Text;

namespace BriteZa.SmartUi
{
  /// <summary>
  /// Describes the application registered for a file extension or URL protocol. A desktop entry
  /// carries Application and a packaged entry carries AppUserModelID; GetAllAssociations keys each
  /// entry by whichever of the two is set.
  /// </summary>
  public class Association
  {
    private string friendlyName;

    public string DefaultIcon { get; set; }

    public string ProgID { get; set; }

    public string Application { get; set; }

    public string FriendlyName
    {
      get
      {
        // The name is worked out lazily on first read and cached, so a name set through the setter
        // or by GetAssociation always wins.
        if (string.IsNullOrEmpty(friendlyName))
        {
          // First check the application file version info for the FileDescription for the friendly name
          if (!string.IsNullOrEmpty(Application))
          {
            // GetVersionInfo throws if the file is missing, so Application must point to an
            // existing file by the time this getter runs.
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Application);

            if (!string.IsNullOrEmpty(versionInfo.FileDescription))
            {
              friendlyName = versionInfo.FileDescription;
            }
            else
            {
              // Still haven't found a friendly name so assume it's the file name
              friendlyName = Path.GetFileNameWithoutExtension(Application);
            }
          }
          // Still haven't found a friendly name so try to use the App User Model ID
          else if (!string.IsNullOrEmpty(AppUserModelID))
          {
            // ProgID part. Get the last part of the ID
            int appNameStartIndex = AppUserModelID.IndexOf('.') + 1;
            // The name is taken between the first '.' and the first '_'. For "Pub.App_abc" that is
            // "App". With no '_', or a '_' before the first '.', it runs to the end of the string.
            int appNameEndIndex = AppUserModelID.IndexOf('_');
            if (appNameEndIndex < appNameStartIndex)
            {
              appNameEndIndex = AppUserModelID.Length;
            }

            friendlyName = AppUserModelID.Substring(appNameStartIndex, appNameEndIndex - appNameStartIndex);
          }

        }
        // This stays null when neither Application nor AppUserModelID is set.
        return friendlyName;
      }
      set
      {
        friendlyName = value;
      }
    }
    public string AppUserModelID { get; set; }

    public string AppIconReference { get; set; }

    /// <summary>
    /// Looks up a single extension, protocol or .exe path. It returns null when no executable or
    /// app user model ID resolves, or when the resolved executable does not exist.
    /// </summary>
    public static Association GetAssociation(string key)
    {
      StringBuilder output = new StringBuilder(512);
      uint length;
      ErrorCode errorCode;
      AssocF assocFIsExeName = AssocF.None;

      string application = null;
      string appUserModelID = null;

      // When given a .exe extension, assoc cannot be used correctly, so
      // use the InitByExeName flag and pass in the path.
      if (System.IO.Path.GetExtension(key) == ".exe")
      {
        assocFIsExeName = AssocF.InitByExeName;
      }

      // Get the associated executable
      length = (uint)output.Capacity;
      output.Clear();
      errorCode = Shlwapi.AssocQueryString(AssocF.NoTruncate | assocFIsExeName, AssocStr.Executable, key, null, output, ref length);
      if (errorCode == ErrorCode.S_OK)
      {
        // output.ToString is the full path to the executable, which is exactly what we want
        application = Path.GetFullPath(output.ToString().ToLower());
        if (!File.Exists(application))
        {
          return null;
        }
      }
      else
      {
        // If executable was not found, maybe it's a UWP executable application id (AppxManifest.xml)
        length = (uint)output.Capacity;
        output.Clear();
        errorCode = Shlwapi.AssocQueryString(AssocF.NoTruncate | AssocF.RemapRunDll | assocFIsExeName, AssocStr.AppUserModelID, key, null, output, ref length);
        if (errorCode != ErrorCode.S_OK)
        {
          return null;
        }

        appUserModelID = output.ToString();
      }


      // Get the friendly app name
      length = (uint)output.Capacity;
      output.Clear();
      // The name fallbacks omit NoTruncate, so a name longer than the 512-character buffer may
      // come back cut short instead of failing.
      if (Shlwapi.AssocQueryString(AssocF.RemapRunDll | assocFIsExeName, AssocStr.FriendlyAppName, key, null, output, ref length) != ErrorCode.S_OK)
      {
        // If we can't find a friendly app name, look for a friendly doc name.
        Shlwapi.AssocQueryString(AssocF.RemapRunDll | assocFIsExeName, AssocStr.FriendlyDocName, key, null, output, ref length);
      }
      string friendlyName = output.ToString();


      // First try to get the app's icon from its icon reference
      length = (uint)output.Capacity;
      output.Clear();
      errorCode = Shlwapi.AssocQueryString(AssocF.NoTruncate | AssocF.RemapRunDll | assocFIsExeName, AssocStr.AppIconReference, key, "open", output, ref length);

      // Fall back to the application's icon
      if (errorCode != ErrorCode.S_OK)
      {
        // The buffer is not cleared here; the DefaultIcon query is expected to overwrite it.
        length = (uint)output.Capacity;
        Shlwapi.AssocQueryString(AssocF.NoTruncate | AssocF.RemapRunDll | assocFIsExeName, AssocStr.DefaultIcon, key, "open", output, ref length);
      }
      string appIconReference = output.ToString();

      Association match = new Association()
      {
        Application = application,
        FriendlyName = friendlyName,
        AppUserModelID = appUserModelID,
        AppIconReference = appIconReference
      };

      return match;
    }

    /// <summary>
    /// Async version of GetAllAssociations
    /// </summary>
    public static async Task<IReadOnlyDictionary<string, Association>> GetAllAssociationsAsync()
    {
      var exeAssociations = await Task.Run<IReadOnlyDictionary<string, Association>>(() =>
        {
          return GetAllAssociations();
        });
      return exeAssociations;
    }

    /// <summary>
    /// Scans every key under HKEY_CLASSES_ROOT in parallel. Only extensions (leading '.') and keys
    /// with a "URL Protocol" value are kept. The result holds one entry per distinct executable
    /// path or app user model ID.
    /// </summary>
    public static IReadOnlyDictionary<string, Association> GetAllAssociations()
    {
      // The concurrency level matches the number of Parallel.ForEach workers that may write at
      // once.
      var concurrencyLevel = System.Environment.ProcessorCount * 2;
      var initialCapacity = 203; // Initial capacity from 5/16/2021
      ConcurrentDictionary<string, Association> exeAssociations = new ConcurrentDictionary<string, Association>(concurrencyLevel, initialCapacity);

      using (RegistryKey rootKey = Registry.ClassesRoot)
      {
        string[] keys = rootKey.GetSubKeyNames();

        Parallel.ForEach(keys, key =>
        {
          // Each iteration gets its own buffer because StringBuilder is not thread-safe.
          StringBuilder output = new StringBuilder(512);
          ErrorCode errorCode;
          uint length;

          string application = null;
          string appUserModelID = null;

          // Only use extensions and URL protocols
          if (!key.StartsWith("."))
          {
            // Check if it's a URL protocol
            try
            {
              // Keys that cannot be opened or read are skipped, not treated as errors.
              using (RegistryKey rkSub = rootKey.OpenSubKey(key))
              {
                string val = (string)rkSub.GetValue("URL Protocol");
                if (val == null)
                {
                  // key is not an extension or a URL protocol so ignore
                  return;
                }
              }
            }
            catch (SecurityException)
            {
              return;
            }
            catch (Exception)
            {
              return;
            }
          }

          // Get the associated executable
          length = (uint)output.Capacity;
          output.Clear();
          errorCode = Shlwapi.AssocQueryString(AssocF.NoTruncate, AssocStr.Executable, key, null, output, ref length);
          if (errorCode == ErrorCode.S_OK)
          {
            // output.ToString is the full path to the executable, which is exactly what we want
            application = Path.GetFullPath(output.ToString().ToLower());
            if (!File.Exists(application))
            {
              return;
            }

            // This is only an early exit to save work. Two threads can still pass this check for
            // the same key; TryAdd at the end keeps whichever entry lands first.
            if (exeAssociations.ContainsKey(application))
            {
              // Already added full path key to dictionary: avoid adding the UserModelID association for duplicates.
              return;
            }
          }
          else
          {
            length = (uint)output.Capacity;
            output.Clear();
            errorCode = Shlwapi.AssocQueryString(AssocF.NoTruncate | AssocF.RemapRunDll, AssocStr.AppUserModelID, key, null, output, ref length);
            if (errorCode != ErrorCode.S_OK)
            {
              // No associated executable or app user model ID so ignore
              return;
            }

            appUserModelID = output.ToString();
            if (exeAssociations.ContainsKey(appUserModelID))
            {
              return;
            }
          }

          // Get the friendly app name
          length = (uint)output.Capacity;
          output.Clear();
          errorCode = Shlwapi.AssocQueryString(AssocF.RemapRunDll, AssocStr.FriendlyAppName, key, null, output, ref length);
          if (errorCode != ErrorCode.S_OK)
          {
            // If we can't find a friendly app name, look for a friendly doc name.
            errorCode = Shlwapi.AssocQueryString(AssocF.RemapRunDll, AssocStr.FriendlyDocName, key, null, output, ref length);
            if (errorCode != ErrorCode.S_OK)
            {
              return;
            }
          }

          string friendlyName = output.ToString();

          // In some cases features unused by BriteZaWare return an empty string that
          // prevents a key from being added to our dictionary (for ex, UWP entries).
          if (string.IsNullOrEmpty(friendlyName)) return;

          // First try to get the app's icon from its icon reference
          length = (uint)output.Capacity;
          output.Clear();
          errorCode = Shlwapi.AssocQueryString(AssocF.NoTruncate | AssocF.RemapRunDll, AssocStr.AppIconReference, key, "open", output, ref length);

          // Fall back to the application's icon
          if (errorCode != ErrorCode.S_OK)
          {
            length = (uint)output.Capacity;
            Shlwapi.AssocQueryString(AssocF.NoTruncate | AssocF.RemapRunDll, AssocStr.DefaultIcon, key, "open", output, ref length);
          }
          string appIconReference = output.ToString();

          Association match = new Association()
          {
            Application = application,
            AppUserModelID = appUserModelID,
            FriendlyName = friendlyName,
            AppIconReference = appIconReference
          };

          // Exactly one of application and appUserModelID is non-null here, so the key is never
          // null.
          exeAssociations.TryAdd(application ?? appUserModelID, match);
        }); // Parrallel.ForEach
      } // using

      return exeAssociations;
    }
  }
}
