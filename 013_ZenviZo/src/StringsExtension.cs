/*
 * Supplies localized strings to XAML and code from embedded text resources, one per culture, held
 * in one static dictionary. Setting Culture reloads the dictionary, and Dictionary builds it on
 * first use, starting from en-US. ProvideValue resolves its key once, when the XAML loads, and
 * returns a plain string, so text already on screen does not follow a later culture change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Markup;

namespace ZenviZo
{
	public sealed class StringsExtension : MarkupExtension
	{
		public StringsExtension()
		{
			Key = String.Empty;
		}

		public StringsExtension(string key)
		{
			Key = key;
		}

		// the current UI culture
		public static CultureInfo Culture
		{
			get => culture;
			set
			{
				if (culture != value)
				{
					culture = value;
					dictionary = GetDictionary(Culture.Name);
				}
			}
		}

		public static Dictionary<string, string> Dictionary
		{
			get
			{
				if (dictionary == null) // recreate the dictionary if needed
				{
					dictionary = GetDictionary(Culture.Name);
				}

				return dictionary;
			}
		}

		public string Key { get; set; }

		// get string by key
		public static string GetString(string key)
		{
			if (Dictionary.TryGetValue(key, out string result))
			{
				return result;
			}

			Log.Message($"Error: key '{key}' not found in dictionary.");
			// A missing key is logged and yields null instead of throwing.
			return null;
		}

		public static bool IsCultureSupported(string cultureName)
		{
			return GetResourceNameFromCultureName(cultureName) != null;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return GetString(Key);
		}

		// create a dictionary from the embedded resource
		static Dictionary<string, string> GetDictionary(string cultureName)
		{
			var result = new Dictionary<string, string> { };

			try
			{
				Assembly assembly = Assembly.GetExecutingAssembly();

				var resource = GetResourceNameFromCultureName(cultureName);
				using (Stream stream = assembly.GetManifestResourceStream(resource))
				{
					using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
					{
						string line;
						int lineNo = 0;
						while ((line = reader.ReadLine()) != null)
						{
							// Each line is split at its first '=' only, both parts are trimmed and
							// quotes are stripped from the ends of the value: key = "A = B" gives
							// key "key" and value "A = B". A line with no '=', blank lines
							// included, stops the load, and the reported line numbers start at 0.
							var keyValue = line.Split(new[] { '=' }, 2);
							if (keyValue.Length != 2)
								throw new InvalidDataException($"Invalid key value pair in line {lineNo} of {resource}");
							string key = keyValue[0].Trim();
							string value = keyValue[1].Trim().Trim('"');
							// A duplicate key makes Add throw; the catch below logs it and keeps
							// the entries read so far.
							result.Add(key, value);
							lineNo++;
						}
					}
				}

				if (result.Count == 0)
					throw new CultureNotFoundException("Dictionary is empty.");
			}
			catch(Exception e)
			{
				Log.Message("Exception: " + e.Message);
			}

			return result;
		}

		static string GetResourceNameFromCultureName(string cultureName)
		{
			var resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
			var cultureResource = $"ZenviZo.Resources.Strings_{cultureName}.txt";
			// Looks for the exact file for the culture first, then the first resource sharing its
			// two-letter prefix, so "de-AT" can fall back to a "Strings_de..." file. Returns null
			// when neither exists, and cultureName must be at least two characters long.
			if (!Array.Exists(resources, res => res.EndsWith(cultureResource)))
			{
				// no match for the full name, use first 2 letters of language code
				cultureResource = Array.Find(resources, res => res.StartsWith($"ZenviZo.Resources.Strings_{cultureName.Substring(0, 2)}") && res.EndsWith(".txt"));
			}

			return cultureResource;
		}

		static Dictionary<string, string> dictionary = null;
		// localization using the syntax {briteza:Strings Key}
		// default culture
		static CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
	}
}
