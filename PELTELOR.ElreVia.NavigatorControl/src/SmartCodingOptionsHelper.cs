// Written for this build: 181's reading of the coding-aid switch it uses (the part's helper was not shipped; the
// IEC text editor, part 178, keeps the same switch under the same option key).
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// The pre-compile check switch, kept under the compile options root; on when nothing of type
	/// bool is stored.
	/// </summary>
	abstract class SmartCodingOptionsHelper
	{
		private static readonly string ENABLE_PRECOMCHECK = "EnablePrecomCheck";

		private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Compile).CreateSubKey(SUB_KEY); }
		}

		public static bool EnablePreCompileCheck
		{
			get
			{
				if (OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)))
					return (bool)OptionKey[ENABLE_PRECOMCHECK];
				return true;
			}
		}
	}
}
