/*
 * Keeps the swap setting of button HIDButton_2 for a 2D mouse device, stored as Button mappings in
 * the XML configuration documents. Read records the device ID, checks the base configuration for
 * the 2D mouse class, sets LeftHanded from the product ID and loads SwapRight from the user
 * document, falling back to the default document. Changing SwapRight, or calling Write, rewrites
 * the user mapping. That write is skipped unless Read has found the device to be a mouse.
 */
using System.IO;
using System.Xml;

namespace BriteZa.SmartUi
{
  public class Mouse : NotifyPropertyChanged
  {
    private bool swapRight;
    private bool leftHanded;
    private string device;

    public Mouse()
    {
    }

    public bool SwapRight
    {
      get { return swapRight; }

      set
      {
        if (swapRight != value)
        {
          swapRight = value;

          WriteSwapRightProperty();

          OnPropertyChanged("SwapRight");
        }
      }
    }

    public bool LeftHanded
    {
      get { return leftHanded; }

      private set
      {
        if (leftHanded != value)
        {
          leftHanded = value;

          OnPropertyChanged("LeftHanded");
        }
      }
    }

    private bool IsMouse { get; set; }

    public void Read(string device)
    {
      this.device = device;

      // IsMouse must be set before SwapRight is assigned below, because the setter's write step
      // returns early unless IsMouse is true.
      IsMouse = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/Class", device))?.InnerText == "SI_CLASS_2DMOUSE";
      if (!IsMouse)
      {
        LeftHanded = false;
        SwapRight = false;
        return;
      }

      // LeftHanded is true only when the product ID taken from the device ID is "c657", and it
      // later picks which button the swap targets.
      LeftHanded = DeviceHelper.ConvertDeviceIDToPID(device) == "c657";

      string query = string.Format("//Devices/Device[ID='{0}']/ButtonMap/Button[Input/ActionID='HIDButton_2']/Output/ActionID", this.device);

      XmlNode node = XMLDocs.UserGlobal.DocumentElement?.SelectSingleNode(query);
      if (node == null) node = XMLDocs.DefaultGlobal.DocumentElement?.SelectSingleNode(query);

      // Swap is on when button 2 outputs anything but itself, and off when neither document has an
      // entry. Assigning through the setter rewrites the user mapping whenever the value changes.
      SwapRight = node != null ? node.InnerText != "HIDButton_2" : false;
    }

    public void Write()
    {
      WriteSwapRightProperty();
    }

    private void WriteSwapRightProperty()
    {
      if (!IsMouse)
      {
        return;
      }

      bool value = SwapRight;
      string query = string.Format("//Devices/Device[ID='{0}']/ButtonMap/Button[Input/ActionID='HIDButton_2']/Output/ActionID", device);

      // The default is derived the same way but from the default document alone, so a user entry
      // is kept only when it differs.
      XmlNode defaultNode = XMLDocs.DefaultGlobal.DocumentElement.SelectSingleNode(query);
      bool defaultValue = false;
      if (defaultNode != null)
      {
        defaultValue = defaultNode.InnerText != "HIDButton_2";
      }

      // Any existing user entry for button 2 is removed first, and an emptied ButtonMap is dropped
      // too, so a value equal to the default leaves no user entry behind.
      XmlNode userNode = XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/ButtonMap/Button[Input/ActionID='HIDButton_2']", device));
      if (userNode != null)
      {
        string appOutput = userNode.SelectSingleNode("Output/ActionID")?.InnerText;
        XmlNode parentNode = userNode.ParentNode;

        parentNode.RemoveChild(userNode);

        // The swap is stored as two mirrored Button entries, and the partner is found through the
        // first entry's output. A missing partner is skipped.
        userNode = XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']/ButtonMap/Button[Input/ActionID='{1}']", device, appOutput));
        if (userNode != null)
        {
          userNode.ParentNode.RemoveChild(userNode);
        }

        if (parentNode.ChildNodes.Count == 0)
        {
          parentNode.ParentNode.RemoveChild(parentNode);
        }
      }

      // Example: the default has no swap, the value is true and the device is not left-handed, so
      // button 2 maps to HIDButton_3 and HIDButton_3 maps back to button 2. Device and ButtonMap
      // nodes are created when absent.
      if (defaultValue != value)
      {
        XmlNode deviceNode = XMLDocs.UserGlobal.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']", device));
        if (deviceNode == null)
        {
          deviceNode = XMLDocs.UserGlobal.AppendDeviceNode(device);
        }

        XmlNode buttonMapNode = deviceNode.SelectSingleNode("ButtonMap");
        if (buttonMapNode == null)
        {
          buttonMapNode = XMLDocs.UserGlobal.CreateElement("ButtonMap");
          deviceNode.AppendChild(buttonMapNode);
        }

        string outputAction;
        if (!value)
        {
          outputAction = "HIDButton_2";    // No swap
        }
        else if (LeftHanded)
        {
          outputAction = "HIDButton_1";    // LeftMouse
        }
        else
        {
          outputAction = "HIDButton_3";    // RightMouse
        }

        // For a swap two entries are written: button 2 maps to the target and the target maps back
        // to button 2, making the swap symmetric. Otherwise button 2 maps to itself.
        string xmlString = string.Format("<Button><Input><ActionID>HIDButton_2</ActionID></Input><Output><ActionID>{0}</ActionID></Output></Button>", outputAction);
        XmlNode newNode = XMLDocs.UserGlobal.ReadNode(XmlReader.Create(new StringReader(xmlString)));
        buttonMapNode.AppendChild(newNode);

        if (outputAction != "HIDButton_2")
        {
          xmlString = string.Format("<Button><Input><ActionID>{0}</ActionID></Input><Output><ActionID>HIDButton_2</ActionID></Output></Button>", outputAction);
          newNode = XMLDocs.UserGlobal.ReadNode(XmlReader.Create(new StringReader(xmlString)));
          buttonMapNode.AppendChild(newNode);
        }
      }
    }
  }
}
