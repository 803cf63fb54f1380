/*
 * Keeps one project-level on/off flag under a fixed subkey of the project option root, and reads
 * it as true until a boolean value has been stored.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>	
	/// Options helper.	
	/// </summary>
	public static class OptionsHelper
	{
		private static readonly string SUB_KEY = "{F0412240-A679-450D-9B7F-4D3BC1B16C55}";
		private static readonly string ENABLE_COMPILEINFORELOAD = "EnableCompileInfoReload";

		private static IOptionKey ProjectOptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.PROJECT_ROOT).CreateSubKey(SUB_KEY);
			}
		}

		/// <summary>		
		/// Gets or sets whether the plugin is enabled.		
		/// </summary>
		public static bool EnableCompileInfoReload
		{
			get
			{
				// When HasValue finds no bool stored under this name, the getter returns true
				// without writing anything, so the flag stays enabled until the setter runs.
				return ProjectOptionKey.HasValue(ENABLE_COMPILEINFORELOAD, typeof(bool)) ?
					(bool)ProjectOptionKey[ENABLE_COMPILEINFORELOAD] : true;
			}
			set
			{
				ProjectOptionKey[ENABLE_COMPILEINFORELOAD] = value;
			}
		}
	}
}
