/*
 * Answers whether Harmony patches are enabled by looking up their guids in a configuration read
 * once from the Harmony extension folder under the common folder, or under the assembly's folder
 * when no component manager exists. Without a loaded configuration everything is enabled.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PelreLin.FenlaRex.HarmonyHub
{
	[TypeGuid("{C3760795-2C93-4ACA-AE85-FC8B6948CDB7}")]
	public class LorleriaHarmonyPatchHelper : IHarmonyPatchHelper
	{
		private static IHarmonyExtensionConfiguration _harmonyExtConfiguraiton = null;

		public bool IsEnabled(string id)
		{
			Guid guid = new Guid(id);
			return IsEnabled(guid);
		}
		public bool IsEnabled(Guid id)
		{
			if (HarmonyExtConfiguration == null)
				return true;

			return !HarmonyExtConfiguration.IsDisabled(id);
		}

		public bool IsEnabled<TAttr>(Type patchClassType) where TAttr : IDiaHarmonyPatchAttr
		{
			// A class without any TAttr attribute counts as disabled; with several, all their ids
			// must be enabled.
			var patchAttrs = Attribute.GetCustomAttributes(patchClassType, typeof(TAttr)) as TAttr[];

			if (!patchAttrs.Any())
			{
				return false;
			}

			return Array.TrueForAll(patchAttrs, x => IsEnabled(x.Id));
		}

		internal static IHarmonyExtensionConfiguration HarmonyExtConfiguration
		{
			get
			{
				if (_harmonyExtConfiguraiton == null)
				{
					var instDir = ComponentManager.Singleton != null ?
						ComponentManager.Singleton.CommonFolder : Path.GetDirectoryName(typeof(LorleriaHarmonyPatchHelper).Assembly.Location);
					var configFile = Path.Combine(Path.Combine(instDir, Constants.HARMONY_EXT_DIR), Constants.HARMONY_CONFIG_FILE);
					// Stays null when no component manager or factory is available, so loading is
					// retried at the next access.
					_harmonyExtConfiguraiton = ComponentManager.Singleton?.TryGetSystemInstance<IHarmonyConfigurationFactory>()?.CreateHarmonyExtConfig(configFile);
				}
				return _harmonyExtConfiguraiton;
			}
		}
	}
}
