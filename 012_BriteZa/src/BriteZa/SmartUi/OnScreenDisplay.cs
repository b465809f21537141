using System.Xml;

namespace BriteZa.SmartUi
{
  /// <summary>
  /// Reads and writes the on-screen display settings. Disable is stored inverted, as an Enabled
  /// element. Only values that differ from the default or base configuration are stored in the user
  /// global file, and each change is saved immediately.
  /// </summary>
  public class OnScreenDisplay : NotifyPropertyChanged
  {
    private bool disable;
    private string device;
    private bool alwaysShow = true;

    public OnScreenDisplay()
    {
    }

    public bool AlwaysShow
    {
      get { return alwaysShow; }

      set
      {
        if (alwaysShow != value)
        {
          alwaysShow = value;

          WriteAlwaysShowProperty();

          OnPropertyChanged("AlwaysShow");
        }
      }
    }

    public bool Disable
    {
      get { return disable; }

      set
      {
        if (disable != value)
        {
          disable = value;

          WriteDisableProperty();

          OnPropertyChanged("Disable");
        }
      }
    }

    public void Read(string device)
    {
      this.device = device;

      string query;

      query = MakeEnabledQuery(device);
      XmlNode xmlNode = XMLDocs.SelectSingleNode(query);
      // bool.Parse accepts only "true" or "false" in any case; any other text in the file throws
      // here.
      Disable = xmlNode != null ? !bool.Parse(xmlNode.InnerText) : false;

      query = MakeAlwaysShowQuery(device);
      xmlNode = XMLDocs.SelectSingleNode(query);
      // Disable and AlwaysShow write through their setters while Read runs. device is assigned
      // first so those writes target the right device.
      AlwaysShow = xmlNode != null ? bool.Parse(xmlNode.InnerText) : true;
    }

    public void Write()
    {
      WriteDisableProperty();
      WriteAlwaysShowProperty();
    }

    private static string MakeEnabledQuery(string device)
    {
      string query;
      string inheritsFromID = XMLDocs.BaseCfg.SelectSingleNode(string.Format("/BaseCfg/Devices/Device[ID='{0}']/InheritsFromID", device))?.InnerText;
      if (string.IsNullOrEmpty(inheritsFromID))
      {
        // Hierarchical search of RedAngle Settings actions in Default, BaseCfg, and UserGlobal(3dxsrv.xml) using first match, UserGlobal > Defualt > BaseCfg
        query = string.Format("/*/Devices/Device[ID='{0}']/Settings/OnScreenDisplay/Enabled", device);
      }
      else
      {
        // The union selects the device's own Enabled nodes, plus the parent's nodes only when the
        // device has none. This gives the child precedence over the inherited value.
        query = string.Format("/*/Devices/Device[ID='{0}']/Settings/OnScreenDisplay/Enabled | /*/Devices/Device[ID='{1}']/Settings/OnScreenDisplay/Enabled[not(/*/Devices/Device[ID='{0}']/Settings/OnScreenDisplay/Enabled)]", device, inheritsFromID);
      }

      return query;
    }

    private static string MakeAlwaysShowQuery(string device)
    {
      string query;

      string inheritsFromID = XMLDocs.BaseCfg.SelectSingleNode(string.Format("/BaseCfg/Devices/Device[ID='{0}']/InheritsFromID", device))?.InnerText;
      if (string.IsNullOrEmpty(inheritsFromID))
      {
        // Hierarchical search of RedAngle Settings actions in Default, BaseCfg, and UserGlobal(3dxsrv.xml) using first match, UserGlobal > Defualt > BaseCfg
        query = string.Format("/*/Devices/Device[ID='{0}']/Settings/OnScreenDisplay/AlwaysOn", device);
      }
      else
      {
        query = string.Format("/*/Devices/Device[ID='{0}']/Settings/OnScreenDisplay/AlwaysOn | /*/Devices/Device[ID='{1}']/Settings/OnScreenDisplay/AlwaysOn[not(/*/Devices/Device[ID='{0}']/Settings/OnScreenDisplay/AlwaysOn)]", device, inheritsFromID);
      }

      return query;
    }

    private void WriteDisableProperty()
    {
      // Writes are skipped until Read has supplied a device.
      if (string.IsNullOrEmpty(device))
      {
        return;
      }

      bool value = !Disable;
      string query = MakeEnabledQuery(device);

      // Remove any existing user node setting if the value changed
      XmlNode userNode = XMLDocs.UserGlobal.SelectSingleNode(query);
      if (userNode != null)
      {
        // A user value that already matches is left alone, which avoids an unneeded save.
        if (value != bool.Parse(userNode.InnerText))
        {
          userNode.Prune();
        }
        else
        {
          // No changes
          return;
        }
      }

      // Check for a default node setting (default values may be removed from user profile)
      XmlNode defaultNode = XMLDocs.DefaultGlobal.SelectSingleNode(query);

      // Default global is consulted before the base configuration.
      if (defaultNode == null)
      {
        // Check the base config for device hierarchy defaults
        defaultNode = XMLDocs.BaseCfg.SelectSingleNode(query);
      }

      // Add a user node setting only if it doesn't match the default node setting (default setting may not exist)
      if (defaultNode != null && value == bool.Parse(defaultNode.InnerText))
      {
        // A stale user value was pruned, so the file is saved even though nothing new is added.
        if (userNode != null)
        {
          XMLDocs.UserGlobal.Save();
        }

        return;
      }

      // Get device prefixed query
      // The setting is stored in the device or the device's parent if it has one - all (3DRA) profiles have the same setting
      string inheritsFromID = XMLDocs.BaseCfg.SelectSingleNode(string.Format("/BaseCfg/Devices/Device[ID='{0}']/InheritsFromID", device))?.InnerText;
      if (string.IsNullOrEmpty(inheritsFromID))
      {
        inheritsFromID = device;
      }

      XmlNode deviceNode = XMLDocs.UserGlobal.SelectSingleNode(string.Format("/*/Devices/Device[ID='{0}']", inheritsFromID));
      if (deviceNode == null)
      {
        deviceNode = XMLDocs.UserGlobal.AppendDeviceNode(inheritsFromID);
      }

      userNode = deviceNode.AppendChild("Settings/OnScreenDisplay/Enabled");
      userNode.InnerText = value.ToXmlString();

      XMLDocs.UserGlobal.Save();
    }

    private void WriteAlwaysShowProperty()
    {
      if (string.IsNullOrEmpty(device))
      {
        return;
      }

      bool value = AlwaysShow;
      string query = MakeAlwaysShowQuery(device);

      // Remove any existing user node setting if the value changed
      XmlNode userNode = XMLDocs.UserGlobal.SelectSingleNode(query);
      if (userNode != null)
      {
        if (value != bool.Parse(userNode.InnerText))
        {
          userNode.Prune();
        }
        else
        {
          // No change
          return;
        }
      }

      // Check for a default node setting (default values may be removed from user profile)
      XmlNode defaultNode = XMLDocs.DefaultGlobal.SelectSingleNode(query);

      if (defaultNode == null)
      {
        // Check the base config for device hierarchy defaults
        defaultNode = XMLDocs.BaseCfg.SelectSingleNode(query);
      }

      // Add a user node setting only if it doesn't match the default node setting (default setting may not exist)
      if (defaultNode != null && value == bool.Parse(defaultNode.InnerText))
      {
        if (userNode != null)
        {
          XMLDocs.UserGlobal.Save();
        }

        return;
      }

      // Get device prefixed query
      XmlNode deviceNode = XMLDocs.UserGlobal.SelectSingleNode(string.Format("/*/Devices/Device[ID='{0}']", device));
      if (deviceNode == null)
      {
        deviceNode = XMLDocs.UserGlobal.AppendDeviceNode(device);
      }

      userNode = deviceNode.AppendChild("Settings/OnScreenDisplay/AlwaysOn");
      userNode.InnerText = value.ToXmlString();

      XMLDocs.UserGlobal.Save();
    }
  }
}
