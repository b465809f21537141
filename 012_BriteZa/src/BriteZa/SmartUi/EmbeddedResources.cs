/*
 * Supplies localised UI text and key-label bitmaps for the SmartUi code. It keeps two string
 * sources side by side, both with an English fallback. One is key/value dictionaries parsed from
 * text resources embedded in the assembly, read by GetString. The other is XML string tables
 * loaded from ResourceDirectory, read by Translate and FindStringNode. The static constructor
 * loads the English dictionary first, then picks Language from the current UI culture's parent,
 * which loads that language's dictionary. A recognised change of Language or Culture reloads the
 * dictionary and, once ResourceDirectory is set, the XML tables.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace BriteZa.SmartUi
{
	internal static class EmbeddedResources
	{
		/// <summary>
		/// Prefix of the manifest resource names of the string files; LoadStringResourceAsync
		/// appends the culture's two-letter language code to it.
		/// </summary>
		private const string ResourcePath = "BriteZa.SmartUi.LocalisedStrings.strings.";

		/// <summary>
		/// English dictionary that GetString uses when the current dictionary lacks a key; the
		/// static constructor replaces this empty instance with the parsed en-US resource.
		/// </summary>
		private static readonly Dictionary<string, string> DefaultStringResources = new Dictionary<string, string>();

		/// <summary>
		/// Dictionary for the current Language, replaced as a whole by the Language setter only
		/// after the new one has been fully parsed.
		/// </summary>
		private static Dictionary<string, string> stringResources = new Dictionary<string, string>();

		/// <summary>
		/// Starts at 0, which matches no case in the Language setter, so the first assignment in
		/// the static constructor always differs and triggers a load.
		/// </summary>
		private static int languageID = 0;

		/// <summary>
		/// Culture name matching languageID, one of the five names in the Language setter once the
		/// static constructor has run; LoadXMLLanguageResource uses it to build the XML file name.
		/// </summary>
		private static string culture = string.Empty;

		/// <summary>
		/// Folder prefix for the XML string tables; while it is null or empty,
		/// LoadXMLLanguageResource does nothing and both documents stay empty.
		/// </summary>
		private static string resourceDirectory = null;

		/// <summary>
		/// XML table for the current culture, searched first by FindStringNode.
		/// </summary>
		private static XmlDocument languageDoc = new XmlDocument();

		/// <summary>
		/// English XML table searched when languageDoc has no match; it stays empty when the
		/// current culture is en-US, since languageDoc then already holds English.
		/// </summary>
		private static XmlDocument defaultLanguageDoc = new XmlDocument();

		static EmbeddedResources()
		{
			// Loaded before Language is set so GetString has an English fallback from the start;
			// blocking on .Result works here because the loader's awaits use
			// ConfigureAwait(false).
			EmbeddedResources.DefaultStringResources = EmbeddedResources.LoadStringResourceAsync("en-US").Result;
			// The parent of a specific UI culture is its neutral culture, so every regional
			// variant of one language shares a parent LCID and gets the same Language value.
			int lcid = Thread.CurrentThread.CurrentUICulture.Parent.LCID;
			// Handled apart from the switch; it selects 2052, which the Language setter maps to
			// zh-CN.
			if (lcid == 4)
			{
				EmbeddedResources.Language = 2052;
				EmbeddedResources.SystemLanguageFound = true;
				return;
			}
			// Each matched parent LCID becomes a specific LCID that the Language setter maps to a
			// culture name: 1031 to de-DE, 1033 to en-US, 1036 to fr-FR and 1041 to ja-JP.
			switch (lcid)
			{
			case 7:
				EmbeddedResources.Language = 1031;
				EmbeddedResources.SystemLanguageFound = true;
				return;
			case 9:
				EmbeddedResources.Language = 1033;
				EmbeddedResources.SystemLanguageFound = true;
				return;
			case 12:
				EmbeddedResources.Language = 1036;
				EmbeddedResources.SystemLanguageFound = true;
				return;
			case 17:
				EmbeddedResources.Language = 1041;
				EmbeddedResources.SystemLanguageFound = true;
				return;
			// Any other language falls back to English, and SystemLanguageFound records that the
			// system language had no match.
			default:
				EmbeddedResources.Language = 1033;
				EmbeddedResources.SystemLanguageFound = false;
				return;
			}
		}

		/// <summary>
		/// True when the UI culture at start-up matched one of the supported languages; only the
		/// static constructor sets it.
		/// </summary>
		public static bool SystemLanguageFound { get; private set; }

		public static string ResourceDirectory
		{
			get
			{
				return EmbeddedResources.resourceDirectory;
			}
			// Setting this reloads the XML tables at once for the current Culture. The name is
			// formed by plain concatenation with no separator added, so "lang/" with fr-FR gives
			// "lang/fr-FR.xml", and that file must exist.
			set
			{
				EmbeddedResources.resourceDirectory = value;
				EmbeddedResources.LoadXMLLanguageResource();
			}
		}

		public static int Language
		{
			get
			{
				return EmbeddedResources.languageID;
			}
			set
			{
				// Assigning the current value again does nothing, so no reload happens.
				if (EmbeddedResources.languageID != value)
				{
					string cultureName = null;
					// Only these five LCIDs are accepted; any other value leaves cultureName null,
					// and the setter keeps the old language without any error.
					switch (value)
					{
					case 1031:
						cultureName = "de-DE";
						break;
					case 1033:
						cultureName = "en-US";
						break;
					case 1036:
						cultureName = "fr-FR";
						break;
					case 1041:
						cultureName = "ja-JP";
						break;
					case 2052:
						cultureName = "zh-CN";
						break;
					}
					if (!string.IsNullOrEmpty(cultureName))
					{
						// languageID and culture are assigned before loading because
						// LoadXMLLanguageResource reads Culture to pick its file.
						EmbeddedResources.languageID = value;
						EmbeddedResources.culture = cultureName;
						// The dictionary load starts before the XML load so the two can overlap.
						// The setter then blocks on task.Result, so GetString keeps using the old
						// dictionary until parsing has finished.
						Task<Dictionary<string, string>> task = EmbeddedResources.LoadStringResourceAsync(cultureName);
						EmbeddedResources.LoadXMLLanguageResource();
						EmbeddedResources.stringResources = task.Result;
					}
				}
			}
		}

		public static string Culture
		{
			get
			{
				return EmbeddedResources.culture;
			}
			set
			{
				// Null or empty is ignored and leaves the language unchanged.
				if (string.IsNullOrEmpty(value))
				{
					return;
				}
				// For unknown names GetCultureInfo throws CultureNotFoundException, a subclass of
				// ArgumentException; the catch below makes an invalid name behave like an
				// unsupported one.
				try
				{
					// Only the language part counts. "fr-CA" gives "fr", so Language becomes 1036
					// and Culture then reads back "fr-FR", not the value that was set; languages
					// outside the five cases are ignored.
					string twoLetterISOLanguageName = CultureInfo.GetCultureInfo(value).TwoLetterISOLanguageName;
					switch (twoLetterISOLanguageName)
					{
					case "de":
						EmbeddedResources.Language = 1031;
						break;
					case "en":
						EmbeddedResources.Language = 1033;
						break;
					case "fr":
						EmbeddedResources.Language = 1036;
						break;
					case "ja":
						EmbeddedResources.Language = 1041;
						break;
					case "zh":
						EmbeddedResources.Language = 2052;
						break;
					}
				}
				catch (ArgumentException)
				{
				}
			}
		}

		/// <summary>
		/// Maps a label key to its button image, and several keys share one image: "STR_3",
		/// "STR_V3DK_3", "STR_V3DX_F3" and "STR_V3DX_NP_F3" all give SmartUI_FunctionKey_3. A null
		/// or unrecognised label is logged and returns null, so callers must handle a missing
		/// image.
		/// </summary>
		public static Bitmap GetButtonLabelBitmap(string label)
		{
			string key;
			// A null label skips every comparison and goes straight to the log-and-null path.
			if ((key = label) != null)
			{
				if (key == "STR_1" || key == "STR_V3DK_1")
				{
					return Resource.SmartUI_FunctionKey_1;
				}
				if (key == "STR_2" || key == "STR_V3DK_2")
				{
					return Resource.SmartUI_FunctionKey_2;
				}
				if (key == "STR_3" || key == "STR_V3DK_3")
				{
					return Resource.SmartUI_FunctionKey_3;
				}
				if (key == "STR_4" || key == "STR_V3DK_4")
				{
					return Resource.SmartUI_FunctionKey_4;
				}
				if (key == "STR_5" || key == "STR_V3DK_5")
				{
					return Resource.SmartUI_FunctionKey_5;
				}
				if (key == "STR_6" || key == "STR_V3DK_6")
				{
					return Resource.SmartUI_FunctionKey_6;
				}
				if (key == "STR_7" || key == "STR_V3DK_7")
				{
					return Resource.SmartUI_FunctionKey_7;
				}
				if (key == "STR_8" || key == "STR_V3DK_8")
				{
					return Resource.SmartUI_FunctionKey_8;
				}
				if (key == "STR_9" || key == "STR_V3DK_9")
				{
					return Resource.SmartUI_FunctionKey_9;
				}
				if (key == "STR_10" || key == "STR_V3DK_10")
				{
					return Resource.SmartUI_FunctionKey_10;
				}
				if (key == "STR_11" || key == "STR_V3DK_11")
				{
					return Resource.SmartUI_FunctionKey_11;
				}
				if (key == "STR_12" || key == "STR_V3DK_12")
				{
					return Resource.SmartUI_FunctionKey_12;
				}
				if (key == "STR_13" || key == "STR_V3DK_13")
				{
					return Resource.SmartUI_FunctionKey_13;
				}
				if (key == "STR_14" || key == "STR_V3DK_14")
				{
					return Resource.SmartUI_FunctionKey_14;
				}
				if (key == "STR_15" || key == "STR_V3DK_15")
				{
					return Resource.SmartUI_FunctionKey_15;
				}
				if (key == "STR_16" || key == "STR_V3DK_16")
				{
					return Resource.SmartUI_FunctionKey_16;
				}
				if (key == "STR_17" || key == "STR_V3DK_17")
				{
					return Resource.SmartUI_FunctionKey_17;
				}
				if (key == "STR_18" || key == "STR_V3DK_18")
				{
					return Resource.SmartUI_FunctionKey_18;
				}
				if (key == "STR_19" || key == "STR_V3DK_19")
				{
					return Resource.SmartUI_FunctionKey_19;
				}
				if (key == "STR_20" || key == "STR_V3DK_20")
				{
					return Resource.SmartUI_FunctionKey_20;
				}
				if (key == "STR_21" || key == "STR_V3DK_21")
				{
					return Resource.SmartUI_FunctionKey_21;
				}
				if (key == "STR_22" || key == "STR_V3DK_22")
				{
					return Resource.SmartUI_FunctionKey_22;
				}
				if (key == "STR_23" || key == "STR_V3DK_23")
				{
					return Resource.SmartUI_FunctionKey_23;
				}
				if (key == "STR_24" || key == "STR_V3DK_24")
				{
					return Resource.SmartUI_FunctionKey_24;
				}
				// These keys reuse the function-key images 1 to 24 from the checks above.
				if (key == "STR_V3DX_F1")
				{
					return Resource.SmartUI_FunctionKey_1;
				}
				if (key == "STR_V3DX_F2")
				{
					return Resource.SmartUI_FunctionKey_2;
				}
				if (key == "STR_V3DX_F3")
				{
					return Resource.SmartUI_FunctionKey_3;
				}
				if (key == "STR_V3DX_F4")
				{
					return Resource.SmartUI_FunctionKey_4;
				}
				if (key == "STR_V3DX_F5")
				{
					return Resource.SmartUI_FunctionKey_5;
				}
				if (key == "STR_V3DX_F6")
				{
					return Resource.SmartUI_FunctionKey_6;
				}
				if (key == "STR_V3DX_F7")
				{
					return Resource.SmartUI_FunctionKey_7;
				}
				if (key == "STR_V3DX_F8")
				{
					return Resource.SmartUI_FunctionKey_8;
				}
				if (key == "STR_V3DX_F9")
				{
					return Resource.SmartUI_FunctionKey_9;
				}
				if (key == "STR_V3DX_F10")
				{
					return Resource.SmartUI_FunctionKey_10;
				}
				if (key == "STR_V3DX_F11")
				{
					return Resource.SmartUI_FunctionKey_11;
				}
				if (key == "STR_V3DX_F12")
				{
					return Resource.SmartUI_FunctionKey_12;
				}
				if (key == "STR_V3DX_F13")
				{
					return Resource.SmartUI_FunctionKey_13;
				}
				if (key == "STR_V3DX_F14")
				{
					return Resource.SmartUI_FunctionKey_14;
				}
				if (key == "STR_V3DX_F15")
				{
					return Resource.SmartUI_FunctionKey_15;
				}
				if (key == "STR_V3DX_F16")
				{
					return Resource.SmartUI_FunctionKey_16;
				}
				if (key == "STR_V3DX_F17")
				{
					return Resource.SmartUI_FunctionKey_17;
				}
				if (key == "STR_V3DX_F18")
				{
					return Resource.SmartUI_FunctionKey_18;
				}
				if (key == "STR_V3DX_F19")
				{
					return Resource.SmartUI_FunctionKey_19;
				}
				if (key == "STR_V3DX_F20")
				{
					return Resource.SmartUI_FunctionKey_20;
				}
				if (key == "STR_V3DX_F21")
				{
					return Resource.SmartUI_FunctionKey_21;
				}
				if (key == "STR_V3DX_F22")
				{
					return Resource.SmartUI_FunctionKey_22;
				}
				if (key == "STR_V3DX_F23")
				{
					return Resource.SmartUI_FunctionKey_23;
				}
				if (key == "STR_V3DX_F24")
				{
					return Resource.SmartUI_FunctionKey_24;
				}
				if (key == "STR_V3DX_EXPLORER")
				{
					return Resource.SmartUI_OtherKey_Explorer;
				}
				if (key == "STR_V3DX_LOCK")
				{
					return Resource.SmartUI_OtherKey_Lock;
				}
				// Only F1 to F4 exist for this prefix.
				if (key == "STR_V3DX_NP_F1")
				{
					return Resource.SmartUI_FunctionKey_1;
				}
				if (key == "STR_V3DX_NP_F2")
				{
					return Resource.SmartUI_FunctionKey_2;
				}
				if (key == "STR_V3DX_NP_F3")
				{
					return Resource.SmartUI_FunctionKey_3;
				}
				if (key == "STR_V3DX_NP_F4")
				{
					return Resource.SmartUI_FunctionKey_4;
				}
				if (key == "STR_V3DK_MENU" || key == "STR_Menu")
				{
					return Resource.SmartUI_obviRoKey_MENU;
				}
				if (key == "STR_V3DK_FIT" || key == "STR_Fit")
				{
					return Resource.SmartUI_obviRoKey_FIT;
				}
				if (key == "STR_V3DK_PLUS" || key == "STR_Plus")
				{
					return Resource.SmartUI_obviRoKey__1;
				}
				if (key == "STR_V3DK_MINUS" || key == "STR_Minus")
				{
					return Resource.SmartUI_obviRoKey__;
				}
				if (key == "STR_V3DK_DOMINANT" || key == "STR_Dom")
				{
					return Resource.SmartUI_obviRoKey_DOM;
				}
				if (key == "STR_3DLock" || key == "STR_Rot" || key == "STR_V3DK_ROTATE")
				{
					return Resource.SmartUI_obviRoKey_ROT;
				}
				if (key == "STR_PanZoom" || key == "STR_V3DK_PANZOOM")
				{
					return Resource.SmartUI_obviRoKey_PANZOOM;
				}
				if (key == "STR_V3DK_USER" || key == "STR_Panel")
				{
					return Resource.SmartUI_obviRoKey_PANEL;
				}
				if (key == "STR_Left")
				{
					return Resource.SmartUI_2_BtnDevice_Key_Left;
				}
				if (key == "STR_Right")
				{
					return Resource.SmartUI_2_BtnDevice_Key_Right;
				}
				if (key == "STR_2D")
				{
					return Resource.SmartUI_obviRoKey_2D;
				}
				if (key == "STR_Config")
				{
					return Resource.SmartUI_obviRoKey_CONFIG;
				}
				if (key == "STR_T" || key == "STR_V3DK_TOP")
				{
					return Resource.SmartUI_OtherKey_T;
				}
				if (key == "STR_L" || key == "STR_V3DK_LEFT")
				{
					return Resource.SmartUI_OtherKey_L;
				}
				if (key == "STR_R" || key == "STR_V3DK_RIGHT")
				{
					return Resource.SmartUI_OtherKey_R;
				}
				if (key == "STR_F" || key == "STR_V3DK_FRONT")
				{
					return Resource.SmartUI_OtherKey_F;
				}
				if (key == "STR_B" || key == "STR_V3DK_BOTTOM")
				{
					return Resource.SmartUI_OtherKey_B;
				}
				if (key == "STR_Bk" || key == "STR_V3DK_BACK")
				{
					return Resource.SmartUI_OtherKey_BK;
				}
				if (key == "STR_RollPlus" || key == "STR_V3DK_ROLL_CW")
				{
					return Resource.SmartUI_OtherKey_ROL_1;
				}
				if (key == "STR_V3DK_ROLL_CCW" || key == "STR_RollMinus")
				{
					return Resource.SmartUI_OtherKey_ROL_;
				}
				if (key == "STR_V3DK_ISO1" || key == "STR_ISO1")
				{
					return Resource.SmartUI_OtherKey_ISO1;
				}
				if (key == "STR_V3DK_ISO2" || key == "STR_ISO2")
				{
					return Resource.SmartUI_OtherKey_ISO2;
				}
				if (key == "STR_V3DK_ESC" || key == "STR_Esc")
				{
					return Resource.SmartUI_OtherKey_ESC;
				}
				if (key == "STR_V3DK_ENTER" || key == "STR_Enter")
				{
					return Resource.SmartUI_OtherKey_ENTER;
				}
				if (key == "STR_V3DK_ALT" || key == "STR_Alt")
				{
					return Resource.SmartUI_OtherKey_ALT;
				}
				if (key == "STR_V3DK_SHIFT" || key == "STR_Shift")
				{
					return Resource.SmartUI_OtherKey_SHIFT;
				}
				if (key == "STR_V3DK_CTRL" || key == "STR_Ctrl")
				{
					return Resource.SmartUI_OtherKey_CTRL;
				}
				if (key == "STR_V3DK_TAB" || key == "STR_Tab")
				{
					return Resource.SmartUI_OtherKey_TAB;
				}
				if (key == "STR_Delete" || key == "STR_V3DK_DELETE")
				{
					return Resource.SmartUI_OtherKey_DELETE;
				}
				if (key == "STR_V3DK_SPACE" || key == "STR_Space")
				{
					return Resource.SmartUI_OtherKey_SPACE;
				}
				if (key == "STR_View_1" || key == "STR_V3DK_VIEW_1")
				{
					return Resource.SmartUI_OtherKey_VIEW_1;
				}
				if (key == "STR_View_2" || key == "STR_V3DK_VIEW_2")
				{
					return Resource.SmartUI_OtherKey_VIEW_2;
				}
				if (key == "STR_View_3" || key == "STR_V3DK_VIEW_3")
				{
					return Resource.SmartUI_OtherKey_VIEW_3;
				}
				if (key == "STR_Save_View_1" || key == "STR_V3DK_SAVE_VIEW_1")
				{
					return Resource.SmartUI_OtherKey_SAVE_VIEW_1;
				}
				if (key == "STR_Save_View_2" || key == "STR_V3DK_SAVE_VIEW_2")
				{
					return Resource.SmartUI_OtherKey_SAVE_VIEW_2;
				}
				if (key == "STR_Save_View_3" || key == "STR_V3DK_SAVE_VIEW_3")
				{
					return Resource.SmartUI_OtherKey_SAVE_VIEW_3;
				}
				if (key == "STR_Normal")
				{
					return Resource.SmartUI_Key_NormalTo;
				}
				if (key == "STR_Views")
				{
					return Resource.SmartUI_Key_VIEW_1;
				}
				if (key == "STR_SaveViews")
				{
					return Resource.SmartUI_Key_VIEW_2;
				}
				if (key == "STR_V2DK_LEFT")
				{
					return Resource.SmartUI_V2DKey_Left;
				}
				if (key == "STR_V2DK_MIDDLE")
				{
					return Resource.SmartUI_V2DKey_Middle;
				}
				if (key == "STR_V2DK_RIGHT")
				{
					return Resource.SmartUI_V2DKey_Right;
				}
				if (key == "STR_V2DK_WHEEL")
				{
					return Resource.SmartUI_V2DKey_Wheel;
				}
				if (key == "STR_V2DK_RADIALMENU")
				{
					return Resource.SmartUI_V2DKey_RadialMenu;
				}
				if (key == "STR_V2DK_FORWARD")
				{
					return Resource.SmartUI_V2DKey_Forward;
				}
				if (key == "STR_V2DK_BACKWARD")
				{
					return Resource.SmartUI_V2DKey_Backward;
				}
				if (key == "STR_V3DK_MENU_1")
				{
					return Resource.SmartUI_OtherKey_MENU1;
				}
				if (key == "STR_V3DK_MENU_2")
				{
					return Resource.SmartUI_OtherKey_MENU2;
				}
				if (key == "STR_V3DK_MENU_3")
				{
					return Resource.SmartUI_OtherKey_MENU3;
				}
				if (key == "STR_V3DK_MENU_4")
				{
					return Resource.SmartUI_OtherKey_MENU4;
				}
				if (key == "STR_V3DK_MENU_5")
				{
					return Resource.SmartUI_OtherKey_MENU5;
				}
				if (key == "STR_V3DK_MENU_6")
				{
					return Resource.SmartUI_OtherKey_MENU6;
				}
				if (key == "STR_V3DK_MENU_7")
				{
					return Resource.SmartUI_OtherKey_MENU7;
				}
				if (key == "STR_V3DK_MENU_8")
				{
					return Resource.SmartUI_OtherKey_MENU8;
				}
				if (key == "STR_V3DK_SPIN_CW")
				{
					return Resource.SmartUI_OtherKey_SpinCW;
				}
				if (key == "STR_V3DK_SPIN_CCW")
				{
					return Resource.SmartUI_OtherKey_SpinCCW;
				}
				if (key == "STR_V3DK_TILT_CW")
				{
					return Resource.SmartUI_OtherKey_TiltCW;
				}
				if (key == "STR_V3DK_TILT_CCW")
				{
					return Resource.SmartUI_OtherKey_TiltCCW;
				}
				if (key == "STR_V3DK_VIRTUALLCD")
				{
					return Resource.SmartUI_OtherKey_VirtualLCD;
				}
			}
			// Reached for null and for any label without a match.
			Log.MessageAsync(string.Format("Did not find an image for label {0}", label));
			return null;
		}

		/// <summary>
		/// Looks in the current-language dictionary, then the English dictionary, then falls back
		/// to the key itself, so a non-empty key always yields a non-null string; both fallbacks
		/// are logged.
		/// </summary>
		public static string GetString(string key)
		{
			// An empty key is rejected too, and it gets ArgumentNullException rather than
			// ArgumentException.
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentNullException("key");
			}
			string result;
			if (!EmbeddedResources.stringResources.TryGetValue(key, out result))
			{
				if (!EmbeddedResources.DefaultStringResources.TryGetValue(key, out result))
				{
					Log.MessageAsync(string.Format("No resource string for key '{0}' found. Using key", key));
					result = key;
				}
				else
				{
					Log.MessageAsync(string.Format("Not found resource string for key '{0}'. English value is used", key));
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the XML tables rather than the embedded dictionaries; when no entry matches,
		/// including when ResourceDirectory was never set, the input text comes back unchanged.
		/// </summary>
		public static string Translate(string text)
		{
			XmlNode xmlNode = EmbeddedResources.FindStringNode(text);
			if (xmlNode != null)
			{
				return xmlNode.InnerText;
			}
			return text;
		}

		/// <summary>
		/// Returns the Value node of the StringEntry whose Key matches, trying the current-culture
		/// table and then the English one, or null when neither has it. The key is inserted through
		/// XMLDocs.XPathCustomFormatter with the V format instead of being concatenated directly.
		/// </summary>
		public static XmlNode FindStringNode(string key)
		{
			string xpath = string.Format(XMLDocs.XPathCustomFormatter, "//StringTable/StringEntry[Key={0:V}]/Value", key);
			// DocumentElement is null for a document never loaded, and the ?. then yields null
			// instead of throwing, which covers an unset ResourceDirectory.
			XmlNode xmlNode = EmbeddedResources.languageDoc.DocumentElement?.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				// For en-US this document is empty, so a miss here stays null.
				xmlNode = EmbeddedResources.defaultLanguageDoc.DocumentElement?.SelectSingleNode(xpath);
			}
			return xmlNode;
		}

		/// <summary>
		/// The resource name ends with the two-letter code. For example, "ja-JP" reads
		/// "BriteZa.SmartUi.LocalisedStrings.strings.ja". Each entry is KEY = "value". Entries are
		/// separated by a closing quote plus LF or CRLF, so a value may not span lines.
		/// </summary>
		private static async Task<Dictionary<string, string>> LoadStringResourceAsync(string cultureName)
		{
			string value;
			// GetManifestResourceStream returns null when no resource has that name, and the
			// StreamReader constructor then throws ArgumentNullException, so only cultures with an
			// embedded file may be passed.
			StreamReader streamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourcePath + CultureInfo.GetCultureInfo(cultureName).TwoLetterISOLanguageName));
			Dictionary<string, string> result;
			try
			{
				// ConfigureAwait(false) keeps the continuations off the caller's synchronisation
				// context. The static constructor, the Language setter and LoadStringResource all
				// block on .Result, and with a captured UI context they could end up waiting on
				// themselves.
				value = await streamReader.ReadToEndAsync().ConfigureAwait(false);
				streamReader.Close();
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				// Parsing runs on a thread-pool thread; dictionary is filled only there and is
				// returned once that task has completed.
				await Task.Run(delegate()
				{
					// Each piece is one entry without its closing quote: the line STR_OK = "OK"
					// followed by LF becomes STR_OK = "OK. RemoveEmptyEntries drops empty pieces.
					foreach (string text in value.Split(new string[]
					{
						"\"\n",
						"\"\r\n"
					}, StringSplitOptions.RemoveEmptyEntries))
					{
						try
						{
							// Splitting STR_OK = "OK at the separator gives ["STR_OK", "OK"]; for
							// KEY = "" the piece KEY = " gives ["KEY", ""], which is stored as an
							// empty string.
							string[] parts = text.Split(new string[]
							{
								" = \""
							}, StringSplitOptions.None);
							// A later entry with the same key overwrites an earlier one. The
							// two-character sequence backslash-n in the file becomes a real line
							// break, which is how a value gets several lines.
							dictionary[parts[0]] = (string.IsNullOrEmpty(parts[1]) ? string.Empty : parts[1].Replace("\\n", "\n"));
						}
						catch (IndexOutOfRangeException)
						{
							// A piece without the separator has only one part, so parts[1] throws;
							// that entry is logged and skipped, and parsing goes on with the next
							// piece.
							Log.MessageAsync(string.Format("Syntax error BriteZa.SmartUi.LocalisedStrings.strings." + CultureInfo.GetCultureInfo(cultureName).TwoLetterISOLanguageName + " in line '" + text + "'", Array.Empty<object>()));
						}
					}
				}).ConfigureAwait(false);
				result = dictionary;
			}
			finally
			{
				if (streamReader != null)
				{
					((IDisposable)streamReader).Dispose();
				}
			}
			return result;
		}

		/// <summary>
		/// Reloads both XML tables for the current culture and does nothing until ResourceDirectory
		/// is set. Load throws if a file is missing or malformed, and that exception reaches
		/// whichever setter called this.
		/// </summary>
		private static void LoadXMLLanguageResource()
		{
			if (!string.IsNullOrEmpty(EmbeddedResources.ResourceDirectory))
			{
				EmbeddedResources.languageDoc.Load(string.Format("{0}{1}.xml", EmbeddedResources.ResourceDirectory, EmbeddedResources.Culture));
				// A fresh document drops the English table left from a previous culture, so
				// switching to en-US leaves the fallback empty.
				EmbeddedResources.defaultLanguageDoc = new XmlDocument();
				if (EmbeddedResources.culture != "en-US")
				{
					EmbeddedResources.defaultLanguageDoc.Load(string.Format("{0}{1}.xml", EmbeddedResources.ResourceDirectory, "en-US"));
				}
			}
		}

		/// <summary>
		/// Synchronous form of LoadStringResourceAsync; it blocks the calling thread until parsing
		/// is done.
		/// </summary>
		private static Dictionary<string, string> LoadStringResource(string cultureName)
		{
			return EmbeddedResources.LoadStringResourceAsync(cultureName).Result;
		}
	}
}
