/*
 * Supplies localized text for German, English, French, Japanese and Simplified Chinese from two
 * sources: embedded key/value string resources and XML string tables in a configuration directory.
 * The static constructor keeps the English resource as a fallback, picks a language from the UI
 * culture and loads it; either SetLanguage overload switches language later. XML documents in
 * XMLDocs are loaded only once SetConfigDirectory supplies a directory, which reloads the current
 * language. GetString reads the embedded strings with English fallback, while TranslateName and
 * FindStringNode query the XML tables with the en-US table as fallback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;

namespace _dorbeTo
{
    internal static class EmbeddedResources
    {
        // String resources
        private static String userEnUSPath;
        /// <summary>
        /// Manifest resource name prefix; LoadLanguageResources appends the two-letter language,
        /// e.g. "de" for "de-DE".
        /// </summary>
        private const string resourcePath = "_telraNo.LocalisedStrings.strings.";
        private static string resourceStr; // user-selected language resources
        private static string resourceStrEng; // english language resources
        /// <summary>
        /// Holds one of the five LCIDs handled by SetLanguage, since both overloads assign it only
        /// for a recognised value.
        /// </summary>
        private static int languageID;
        /// <summary>
        /// Stays null until SetConfigDirectory runs; while null, only the embedded strings load and
        /// the XMLDocs documents are left untouched.
        /// </summary>
        private static string configDirectory = null;

        static EmbeddedResources()
        {
            StreamReader streamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("_telraNo.LocalisedStrings.strings.en"));
            resourceStrEng = streamReader.ReadToEnd();

            // Switches on the parent culture's LCID so regional variants map to their language,
            // e.g. de-AT and de-DE both have parent LCID 7 and select 0x407.
            switch (Thread.CurrentThread.CurrentUICulture.Parent.LCID)
            {
                case 9: // en
                    languageID = 0x409;
                    SystemLanguageFound = true;
                    break;
                case 7: // de
                    languageID = 0x407;
                    SystemLanguageFound = true;
                    break;
                case 12: // fr
                    languageID = 0x40c;
                    SystemLanguageFound = true;
                    break;
                case 17: // ja
                    languageID = 0x411;
                    SystemLanguageFound = true;
                    break;
                case 4: // zh-CHS
                    languageID = 0x804;
                    SystemLanguageFound = true;
                    break;
                // Unsupported languages fall back to English, and SystemLanguageFound records that
                // no match was made.
                default:
                    languageID = 0x409;
                    SystemLanguageFound = false;
                    break;
            }

            // At this point configDirectory is still null, so only the embedded string resource is
            // loaded.
            SetLanguage(languageID);
        }

        public static bool SystemLanguageFound { get; private set; }

        public static string userDefPath { get; private set; }

        /// <summary>
        /// The value is concatenated directly with the culture name, so it must already end with a
        /// path separator.
        /// </summary>
        public static void SetConfigDirectory(string _configDirectory)
        {
            configDirectory = _configDirectory;
            // Reloads the current language so the XML documents get loaded now that a directory is
            // known.
            SetLanguage(languageID);
        }

        public static string ConvertCulture(string culture)
        {
            // Reduces any culture name to its two-letter language, e.g. "fr-CA" becomes "fr" and
            // then "fr-FR"; a name .NET does not recognise throws an ArgumentException-derived
            // error and yields null.
            if (!string.IsNullOrEmpty(culture))
            {
                try
                {
                    var cultureInfo = CultureInfo.GetCultureInfo(culture);
                    culture = cultureInfo.TwoLetterISOLanguageName;
                }
                catch (ArgumentException)
                {
                    culture = null;
                }
            }
            switch (culture)
            {
                case "de":
                    return "de-DE";
                case "en":
                    return "en-US";
                case "fr":
                    return "fr-FR";
                case "ja":
                    return "ja-JP";
                case "zh":
                    return "zh-CN";
            }
            return null;
        }

        public static int GetLanguage()
        {
            return languageID;
        }

        public static string GetCulture()
        {
            switch (languageID)
            {
                case 0x407:
                    return "de-DE";
                case 0x409:
                    return "en-US";
                case 0x40c:
                    return "fr-FR";
                case 0x411:
                    return "ja-JP";
                case 0x804:
                    return "zh-CN";
            }
            return null;
        }

        public static void SetLanguage(int _languageID)
        {
            string culture = null;
            switch (_languageID)
            {
                case 0x407: // de
                    culture = "de-DE";
                    break;
                case 0x409: // en
                    culture = "en-US";
                    break;
                case 0x40c: // fr
                    culture = "fr-FR";
                    break;
                case 0x411: // ja
                    culture = "ja-JP";
                    break;
                case 0x804: // zh-CHS
                    culture = "zh-CN";
                    break;
            }
            // Unknown IDs are ignored, leaving the current language and loaded resources
            // unchanged.
            if (!String.IsNullOrEmpty(culture))
            {
                languageID = _languageID;
                LoadLanguageResources(culture);
            }
        }

        public static void SetLanguage(string culture)
        {
            int languageID = -1;
            switch (culture)
            {
                case "de-DE":
                    languageID = 0x407;
                    break;
                case "en-US":
                    languageID = 0x409;
                    break;
                case "fr-FR":
                    languageID = 0x40c;
                    break;
                case "ja-JP":
                    languageID = 0x411;
                    break;
                case "zh-CN":
                    languageID = 0x804;
                    break;
            }
            // An unrecognised culture name leaves the -1 sentinel and changes nothing.
            if (languageID != -1)
            {
                EmbeddedResources.languageID = languageID;
                LoadLanguageResources(culture);
            }
        }

        private static string GetResourceString(string resources, string key)
        {
            // Matching from a line break with " = " after the key keeps "Title" from matching
            // "SubTitle = " or "TitleBar = ".
            string searchKey = "\r\n" + key + " = ";
            int posBeg = resources.IndexOf(searchKey);
            if (posBeg != -1)
            {
                posBeg += searchKey.Length;
            }
            else
            {
                // The first key in the resource has no preceding line break, so it is checked only
                // at the very start.
                searchKey = key + " = ";
                if ((resources.Length >= searchKey.Length) &&
                    (resources.Substring(0, searchKey.Length) == searchKey))
                {
                    posBeg = searchKey.Length;
                }
                else
                {
                    return "";
                }
            }
            int posEnd = resources.IndexOf("\r\n", posBeg);
            if (posEnd == -1)
            {
                posEnd = resources.Length;
            }
            // Drops the first and last character of the value, e.g. for Title = "Hello" posBeg
            // points at the opening quote, and the length posEnd - posBeg - 2 stops before the
            // closing quote, giving Hello.
            return resources.Substring(posBeg + 1, posEnd - posBeg - 2);
        }

        public static string GetString(string key)
        {
            string s_str = GetResourceString(resourceStr, key);

            // An empty value in the selected language counts as missing, so the English value is
            // used and the miss is logged.
            if (string.IsNullOrEmpty(s_str))
            {
                s_str = GetResourceString(resourceStrEng, key);
                Log.WriteLine(String.Format("Not found resource string for key '{0}'. English value is used", key));
            }
            return s_str;
        }

        private static void LoadLanguageResources(string culture)
        {
            // Only the language part of the culture picks the embedded resource, so the region
            // does not matter here.
            StreamReader streamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath + culture.Substring(0, 2)));
            resourceStr = streamReader.ReadToEnd();
            if (!string.IsNullOrEmpty(configDirectory))
            {
                // The shipped table is required; the per-user copy under the application data
                // folder is optional.
                XMLDocs.defDoc.Load(string.Format("{0}{1}.xml", configDirectory, culture));
                userDefPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), string.Format("dravaNo\\obviRoWare\\Cfg\\{0}.xml", culture));
                if (System.IO.File.Exists(userDefPath))
                {
                    XMLDocs.userDefDoc.Load(userDefPath);
                }
                else
                {
                    // Without a user file, an empty document is started with the default's XML
                    // declaration and a shallow copy of its root element, so no child entries are
                    // copied.
                    XMLDocs.userDefDoc = new XmlDocument();
                    if (XMLDocs.defDoc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        XMLDocs.userDefDoc.AppendChild(XMLDocs.userDefDoc.ImportNode(XMLDocs.defDoc.FirstChild, deep: false));
                    }
                    XMLDocs.userDefDoc.AppendChild(XMLDocs.userDefDoc.ImportNode(XMLDocs.defDoc.DocumentElement, deep: false));
                }

                // Prepare second language parameters
                XMLDocs.EnUSDoc.Load(string.Format("{0}{1}.xml", configDirectory, "en-US"));
                userEnUSPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), string.Format("dravaNo\\obviRoWare\\Cfg\\{0}.xml", "en-US"));
                if (System.IO.File.Exists(userEnUSPath))
                {
                    XMLDocs.userEnUSDoc.Load(userEnUSPath);
                }
                else
                {
                    XMLDocs.userEnUSDoc = new XmlDocument();
                    if (XMLDocs.EnUSDoc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        XMLDocs.userEnUSDoc.AppendChild(XMLDocs.userEnUSDoc.ImportNode(XMLDocs.EnUSDoc.FirstChild, deep: false));
                    }
                    XMLDocs.userEnUSDoc.AppendChild(XMLDocs.userEnUSDoc.ImportNode(XMLDocs.EnUSDoc.DocumentElement, deep: false));
                }
            }
        }

        public static string TranslateName(string name)
        {
            XmlNode stringNode = FindStringNode(name);
            // An untranslated name is returned unchanged, so callers always get non-null text for
            // a non-null name.
            return (stringNode != null ? stringNode.InnerText : name);
        }

        public static XmlNode FindStringNode(string name)
        {
            // The key is written as an XPath string literal, so an apostrophe in it cannot close
            // the literal early.
            name = XPathLiteral(name);
            XmlNode rtNode = XMLDocs.defDoc.DocumentElement.SelectSingleNode(string.Format("//StringTable/StringEntry[Key={0}]/Value", name));
            if (rtNode != null) return rtNode;
            else
            {
                // Comparing base URIs skips a second identical query when the current language is
                // already en-US.
                if (XMLDocs.defDoc.BaseURI.CompareTo(XMLDocs.EnUSDoc.BaseURI) != 0)
                    rtNode = XMLDocs.EnUSDoc.DocumentElement.SelectSingleNode(string.Format("//StringTable/StringEntry[Key={0}]/Value", name));
                return rtNode;
            }
        }

        private static string XPathLiteral(string value)
        {
            // Picks whichever quote the value lacks; when it has both, it is split into concat
            // parts, e.g. a'b"c becomes concat('a',"'",'b"c').
            if (!value.Contains("'")) return "'" + value + "'";
            if (!value.Contains("\"")) return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }
    }
}
