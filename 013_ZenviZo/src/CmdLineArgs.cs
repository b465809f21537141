/*
 * Turns the command line into a product ID, a culture name and a force-pair flag. Switch names are
 * case-insensitive, and each switch that takes a value consumes the next argument. An argument
 * that fails is written to the console and skipped, so its property keeps its default.
 */
using System;
using System.Globalization;

namespace ZenviZo
{
	public class CmdLineArgs
	{
		public CmdLineArgs(string[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				try
				{
					var arg = args[i].ToLowerInvariant();

					if (arg == "-pid")
					{
						// Read as hexadecimal, so "1a2b" gives 0x1A2B.
						ProductID = (ProductID)Convert.ToUInt16(args[++i], 16);
					}
					else if (arg == "-culture")
					{
						CultureName = GetCultureName(args[++i]);
					}
					else if (arg == "-force_pair")
					{
						ForcePair = true;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine($"Error parsing command line argument {i}: {e.Message}");
				}
			}
		}

		public ProductID ProductID { get; private set; }
		public string CultureName { get; private set; }
		public bool ForcePair { get; private set; }

		string GetCultureName(string name)
		{
			var foundCulture = Array.Find(CultureInfo.GetCultures(CultureTypes.AllCultures), c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
			if (foundCulture == null)
				throw new CultureNotFoundException($"Error. Culture not found for '{name}'");
			return foundCulture?.Name;
		}
	}
}
