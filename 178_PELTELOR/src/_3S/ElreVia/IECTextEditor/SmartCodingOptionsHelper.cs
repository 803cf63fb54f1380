/*
 * Exposes six boolean editor settings, all kept in one sub-key of the compile option root. Each
 * getter returns the stored bool when a bool value of that name exists, and otherwise a fixed
 * default. Each setter writes its value back under the same name. Pre-compile check, auto-declare,
 * IntelliSense and auto-format default to true, while the two IntelliSense variants default to
 * false.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.IECTextEditor
{
	abstract class SmartCodingOptionsHelper
	{

		private static readonly string ENABLE_AUTODECLARE = "EnableAutoDeclare";
		private static readonly string ENABLE_INTELLISENSE = "EnableIntelliSense";
		private static readonly string ENABLE_COOLINTELLISENSE = "EnableCoolIntelliSense";
		private static readonly string ENABLE_INTELLISENSEWITHNAMESPACE = "EnableIntelliSenseWithNamespace";
		private static readonly string ENABLE_AUTOFORMAT = "EnableAutoFormat";
		private static readonly string ENABLE_PRECOMCHECK = "EnablePrecomCheck";
		
		private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

		/// <summary>
		/// The key is looked up again on every property access rather than held in a field, so each
		/// getter and setter goes through the option storage.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Compile).CreateSubKey(SUB_KEY);
			}
		}

		public static bool EnablePreCompileCheck
		{
			get
			{
				// A value of this name stored with a non-bool type fails the check and yields the
				// default; the same type check applies to every getter below.
				if (OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)))
				{
					return (bool)OptionKey[ENABLE_PRECOMCHECK];
				}
				else
					return true;
			}
			set
			{
				OptionKey[ENABLE_PRECOMCHECK] = value;
			}
		}

		public static bool EnableAutoDeclare
		{
			get
			{
				if (OptionKey.HasValue(ENABLE_AUTODECLARE, typeof(bool)))
				{
					return (bool)OptionKey[ENABLE_AUTODECLARE];
				}
				else
					return true;
			}
			set
			{
				OptionKey[ENABLE_AUTODECLARE] = value;
			}
		}

		public static bool EnableIntelliSense
		{
			get
			{
				if (OptionKey.HasValue(ENABLE_INTELLISENSE, typeof(bool)))
				{
					return (bool)OptionKey[ENABLE_INTELLISENSE];
				}
				else
					return true;
			}
			set
			{
				OptionKey[ENABLE_INTELLISENSE] = value;
			}
		}

		public static bool EnableCoolIntelliSense
		{
			get
			{
				if (OptionKey.HasValue(ENABLE_COOLINTELLISENSE, typeof(bool)))
				{
					return (bool)OptionKey[ENABLE_COOLINTELLISENSE];
				}
				else
					return false;
			}
			set
			{
				OptionKey[ENABLE_COOLINTELLISENSE] = value;
			}
		}

		public static bool EnableIntelliSenseWithNamespace
		{
			get
			{
				if (OptionKey.HasValue(ENABLE_INTELLISENSEWITHNAMESPACE, typeof(bool)))
				{
					return (bool)OptionKey[ENABLE_INTELLISENSEWITHNAMESPACE];
				}
				else
					return false;
			}
			set
			{
				OptionKey[ENABLE_INTELLISENSEWITHNAMESPACE] = value;
			}
		}

		public static bool EnableAutoFormat
		{
			get
			{
				if (OptionKey.HasValue(ENABLE_AUTOFORMAT, typeof(bool)))
				{
					return (bool)OptionKey[ENABLE_AUTOFORMAT];
				}
				else
					return true;
			}
			set
			{
				OptionKey[ENABLE_AUTOFORMAT] = value;
			}
		}
	}
}
