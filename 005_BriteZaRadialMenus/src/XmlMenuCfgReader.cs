using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

namespace BriteZa.RadialMenus
{
	/// <summary>
	/// Source of menu configurations; a null result means nothing usable was read.
	/// </summary>
	public abstract class Reader
	{
		public abstract void Read(out MenuCfgData data);
	}

	/// <summary>
	/// Reads MenuCfg.xml: under its root element DeviceContext, CurrentMenu (a menu ID), the
	/// radial menus in the form the settings program writes them (Menus/Menu[@Type='Radial'] with
	/// ID, GesturesEnabled, Style and Buttons whose Input ActionID names the slice) and the
	/// ButtonActions whose Name and Image/Data label the slices.
	/// </summary>
	public class XmlMenuCfgReader : Reader
	{
		public XmlMenuCfgReader(string filename)
		{
			Filename = filename;
		}

		public string Filename { get; private set; }

		public override void Read(out MenuCfgData data)
		{
			data = null;
			XPathNavigator root;
			using (StreamReader streamReader = File.OpenText(Filename))
			{
				root = new XPathDocument(streamReader).CreateNavigator().SelectSingleNode("/*");
			}
			if (root == null)
			{
				return;
			}

			data = new MenuCfgData
			{
				DeviceContext = root.SelectSingleNode("DeviceContext")?.ValueAsInt ?? 0,
				CurrentMenu = root.SelectSingleNode("CurrentMenu")?.Value
			};

			var actions = new Dictionary<string, XPathNavigator>();
			foreach (XPathNavigator action in root.Select("//ButtonActions/ButtonAction[ID]"))
			{
				actions[action.SelectSingleNode("ID").Value] = action;
			}

			foreach (XPathNavigator menu in root.Select("//Menus/Menu[@Type='Radial'][ID]"))
			{
				var menuData = new MenuData();
				menuData.Gestures = menu.SelectSingleNode("GesturesEnabled")?.ValueAsBoolean ?? true;
				// A menu without a Style, or with an unknown one, is a four-button menu.
				if (Enum.TryParse(menu.SelectSingleNode("Style")?.Value, out MenuStyle style))
				{
					menuData.Layout.Style = style;
				}

				foreach (XPathNavigator button in menu.Select("Button"))
				{
					if (!Enum.TryParse(button.SelectSingleNode("Input/ActionID")?.Value, out VButton slice))
					{
						continue;
					}
					string actionID = button.SelectSingleNode("Output/ActionID")?.Value ?? string.Empty;
					actions.TryGetValue(actionID, out XPathNavigator action);
					string image = action?.SelectSingleNode("Image/Data")?.Value;
					menuData.Buttons[slice] = new ButtonData
					{
						ActionID = actionID,
						Text = action?.SelectSingleNode("Name")?.Value ?? actionID,
						ImageStream = image is null ? null : new MemoryStream(Convert.FromBase64String(image))
					};
				}
				data[menu.SelectSingleNode("ID").Value] = menuData;
			}
		}
	}
}
