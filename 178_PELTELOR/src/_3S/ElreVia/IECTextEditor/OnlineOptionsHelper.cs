/*
 * Reads and writes one integer display-mode setting under a fixed sub-key of the user-interface
 * option root. The getter returns DISPLAYMODE_DECIMAL (1) when nothing is stored, and the setter
 * writes whatever int it is given.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.IECTextEditor
{
	abstract class OnlineOptionsHelper
	{
		public static readonly string DISPLAY_MODE = "DisplayMode";

		public static readonly string SUB_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

		public const int DISPLAYMODE_BINARY = 0;
		public const int DISPLAYMODE_DECIMAL = 1;
		public const int DISPLAYMODE_HEXADECIMAL = 2;

		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserInterface).CreateSubKey(SUB_KEY);
			}
		}

		public static int DisplayMode
		{
			get
			{
				// HasValue also checks the type, so a value stored under this name with a non-int
				// type is ignored and the default 1 is returned.
				if (OptionKey.HasValue(DISPLAY_MODE, typeof(int)))
				{
					return (int)OptionKey[DISPLAY_MODE];
				}
				else
				{
					return DISPLAYMODE_DECIMAL;
				}
			}

			set
			{
				OptionKey[DISPLAY_MODE] = value;
			}
		}
	}
}
