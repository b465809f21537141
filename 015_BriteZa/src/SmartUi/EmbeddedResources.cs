/*
 * Provides localized UI strings read from text resources embedded in the executing assembly, one
 * resource per two-letter language code. The static constructor loads the English text as a
 * fallback and picks a language from the UI culture's parent. Setting Language or Culture maps the
 * request to one of five supported cultures and reloads stringResources. GetString searches that
 * text first and falls back to the English text. Lookups are plain text searches for lines of the
 * form key = value.
 */
namespace BriteZa.SmartUi
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Threading;

    internal static class EmbeddedResources
    {
        private const string ResourcePath = "BriteZa.Manuals.LocalisedStrings.strings.";
        /// <summary>
        /// English text, loaded once, which GetString uses as its fallback.
        /// </summary>
        private static readonly string DefaultStringResources;
        /// <summary>
        /// Text for the current culture. It stays null until LoadLanguageResources runs, and while
        /// it is null every lookup falls back to English.
        /// </summary>
        private static string stringResources;
        private static int languageID = 1033;
        private static string culture = "en-US";
        private static string resourceDirectory = null;

        static EmbeddedResources()
        {
            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourcePath + 'e' + 'n')))
            {
                DefaultStringResources = reader.ReadToEnd();
            }

            // Using the parent culture lets a regional culture such as de-AT map to its neutral
            // language, de.
            switch (Thread.CurrentThread.CurrentUICulture.Parent.LCID)
            {
                case (int)CultureNumbers.en:
                    Language = (int)Languages.English;
                    SystemLanguageFound = true;
                    break;
                case (int)CultureNumbers.de:
                    Language = (int)Languages.German;
                    SystemLanguageFound = true;
                    break;
                case (int)CultureNumbers.fr:
                    Language = (int)Languages.French;
                    SystemLanguageFound = true;
                    break;
                case (int)CultureNumbers.ja:
                    Language = (int)Languages.Japanese;
                    SystemLanguageFound = true;
                    break;
                case (int)CultureNumbers.zh:
                    Language = (int)Languages.Chinese_Simplified;
                    SystemLanguageFound = true;
                    break;
                // Any other language falls back to English and records that the system language
                // wasn't matched.
                default:
                    Language = (int)Languages.English;
                    SystemLanguageFound = false;
                    break;
            }
        }

        public static bool SystemLanguageFound { get; private set; }

        public static string ResourceDirectory
        {
            get
            {
                return resourceDirectory;
            }

            set
            {
                resourceDirectory = value;
                LoadLanguageResources();
            }
        }

        public static int Language
        {
            get
            {
                return languageID;
            }

            set
            {
                // Setting the same value does nothing. Otherwise only the five listed IDs are
                // accepted, and any other value leaves the language, culture and text unchanged.
                if (languageID != value)
                {
                    string cul = null;
                    switch (value)
                    {
                        case (int)Languages.German:
                            cul = "de-DE";
                            break;
                        case (int)Languages.English:
                            cul = "en-US";
                            break;
                        case (int)Languages.French:
                            cul = "fr-FR";
                            break;
                        case (int)Languages.Japanese:
                            cul = "ja-JP";
                            break;
                        case (int)Languages.Chinese_Simplified:
                            cul = "zh-CN";
                            break;
                    }

                    if (!string.IsNullOrEmpty(cul))
                    {
                        languageID = value;
                        culture = cul;
                        LoadLanguageResources();
                    }
                }
            }
        }

        public static string Culture
        {
            get
            {
                return culture;
            }

            set
            {
                // Null or empty input is ignored.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // Only the language part counts, so fr-CA selects French with culture fr-FR. An
                // unknown name throws an ArgumentException-derived exception, which is caught here
                // and leaves the settings unchanged.
                try
                {
                    switch (CultureInfo.GetCultureInfo(value).TwoLetterISOLanguageName)
                    {
                        case "de":
                            Language = (int)Languages.German;
                            break;
                        case "en":
                            Language = (int)Languages.English;
                            break;
                        case "fr":
                            Language = (int)Languages.French;
                            break;
                        case "ja":
                            Language = (int)Languages.Japanese;
                            break;
                        case "zh":
                            Language = (int)Languages.Chinese_Simplified;
                            break;
                    }
                }
                catch (ArgumentException)
                { }
            }
        }

        /// <summary>
        /// An empty result, whether from a missing key or an empty value, falls back to English and
        /// logs, even when English has the same key. The result is empty if neither text has the
        /// key.
        /// </summary>
        public static string GetString(string key)
        {
            string value = GetResourceString(stringResources, key);

            if (string.IsNullOrEmpty(value))
            {
                value = GetResourceString(DefaultStringResources, key);
                Log.Message(string.Format("Not found resource string for key '{0}'. English value is used", key));
            }

            return value;
        }

        /// <summary>
        /// Finds the key at the start of a line: first after a CRLF, otherwise at the very start of
        /// the text. The key must be followed by exactly one space, an equals sign and one space.
        /// </summary>
        private static string GetResourceString(string dictionary, string key)
        {
            if (string.IsNullOrEmpty(dictionary))
            {
                return string.Empty;
            }

            var k = "\r\n" + key + ' ' + '=' + ' ';
            var startIndex = dictionary.IndexOf(k);
            if (startIndex != -1)
            {
                startIndex += k.Length;
            }
            else
            {
                k = key + ' ' + '=' + ' ';
                if (dictionary.Length >= k.Length && dictionary.Substring(0, k.Length) == k)
                {
                    startIndex = k.Length;
                }
                else
                {
                    return string.Empty;
                }
            }

            // The value runs to the next CRLF or to the end of the text.
            var endIndex = dictionary.IndexOf("\r\n", startIndex);
            if (endIndex == -1)
            {
                endIndex = dictionary.Length;
            }

            // Drops the first and last character of that span: for the line key = "Hi", start
            // points at the opening quote and the result is Hi.
            return dictionary.Substring(startIndex + 1, endIndex - startIndex - 2);
        }

        private static void LoadLanguageResources()
        {
            // The resource name is ResourcePath plus the culture's first two letters, so de-DE
            // reads the de resource.
            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourcePath + Culture.Substring(0, 2))))
            {
                stringResources = reader.ReadToEnd();
            }
        }
    }
}
