using System;
using System.Linq;

using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Option keys to store the smart coding settings of the cross reference view.
	/// </summary>
	internal abstract class SmartCodingOptionsHelper
	{
		private static readonly string ENABLE_AUTOCROSSREF = "EnableAutoCrossRef";
		private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";
		
		/// <summary>
		/// Gets a value indicating wheather cross references should be shown and updated automatically
		/// </summary>
		public static bool EnableAutoCrossRef
		{
			get 
			{
				// When no value is stored, the setting defaults to enabled.
				return !OptionKey.HasValue(ENABLE_AUTOCROSSREF, typeof(Boolean)) || (Boolean)OptionKey[ENABLE_AUTOCROSSREF];
			}
		}

		/// <summary>
		/// Gets the storage location of the current cross reference view options..
		/// </summary>
		private static IOptionKey OptionKey
		{
			// This setting is read from the machine-wide root, unlike the per-user options below.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(SUB_KEY); }
		}
	}

	/// <summary>
	/// Option keys to store the preferences of the cross reference view.
	/// </summary>
	internal abstract class OptionsHelper
	{
		private static readonly string SUB_KEY = "{55A0344F-A5F8-467C-A80E-2A8A651D7E0D}";
		private static readonly string SYMBOLS = "Symbols";
		/// <summary>
		/// Capacity of the recent symbol list, both in memory and in storage.
		/// </summary>
		public const int MAX_RECENT_SYMBOLS = 10;
		/// <summary>
		/// Gets the default save location to store cross reference data on file system.
		/// </summary>
		public static string DefaultSavePath
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
		}

		/// <summary>
		/// Gets or sets the "Last Symbols" combo box list.
		/// </summary>
		public static LRUCache<string, string> Symbols
		{
			get
			{
				// initalize symbol combox box list with last used symbols from option key
				LRUCache<string, string> symbols = new LRUCache<string, string>(MAX_RECENT_SYMBOLS);
				// If the value is unreadable or has the wrong type, an empty list is returned.
				try
				{
					if (OptionKey.HasValue(SYMBOLS, typeof(String[])))
					{
						String[] lastSymbols = (String[])OptionKey[SYMBOLS];
						int count = Math.Min(MAX_RECENT_SYMBOLS, lastSymbols.Count());
						// Symbols are stored most recent first, so they are added oldest first to
						// leave the newest at the front of the LRU cache. For example, {"a","b"}
						// adds "b" then "a".
						for (int i = count - 1; i >= 0; i--)
							symbols.Add(lastSymbols[i], lastSymbols[i]);
					}
				}
				catch
				{
					//we just won't cache any persistent symbol
				}
				return symbols;
			}
			set
			{
				// Only the first 10 entries of the cache are stored, in the cache's enumeration
				// order.
				int count = Math.Min(MAX_RECENT_SYMBOLS, value.Count); // max capacity
				String[] symbols = new String[count];

				for (int i = 0; i < count; i++)
					symbols[i] = value.ElementAt(i).Key;
				OptionKey[SYMBOLS] = symbols;
			}
		}

		/// <summary>
		/// Gets the storage location of the crossReference options.
		/// </summary>
		private static IOptionKey OptionKey
		{
			// Per-user storage; the getter creates the subkey if needed.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY); }
		}
	}
}
