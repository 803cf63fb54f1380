using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.ResourcesPatch
{

	/// <summary>
	/// Class patching with Harmony.
	///  - DiaManualHarmonyPatchAttribute(": This attribute describes a Harmony patch class that will not be automatically started. 
	///            It must be activated by an DIAPatcher e.g. WaitForUiReadyEventAttribute"
	/// </summary>
	[DiaManualHarmonyPatchAttribute("{F37D8244-8573-4EE0-B529-44E48DDD5322}")]
	public static class ResourcesPatch
	{
        public static ResourceConfig ResouceConfigData { get; set; }

        public static string CurrentCulture { get; set; }

        /// <summary>
        /// Method startes harmony patch, Method called by DIAPatcher e.g. WaitForUiReadyEventAttribute
        /// </summary>
        public static void DoPatching()
        {
            Harmony l_harmony;
            try
            {
                // load config data from embedded resource file
                ResouceConfigData = ModifiedStrings.Instance;
                // load current ui assembly language
                CurrentCulture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                

                // Stops before any patch when this patch class is not enabled, but the config and
                // culture above are still loaded, which the postfix relies on.
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(ResourcesPatch)))
                {
                   return; 
                }

                l_harmony = new Harmony("ResourcesPatch");

                // One getter patch per config entry, all using the same postfix; the postfix then
                // finds which entry applies.
                foreach (var item in ResouceConfigData.ModifiedStrings)
                {
                    MethodInfo l_methodInfo = AccessTools.PropertyGetter(APEnvironment.HarmonyService.GetTargetClass(item.PluginName, item.Namespace), item.Methodname);

                    if (l_methodInfo == null)
                    {
                        // A getter that cannot be found ends the whole loop, so the entries after
                        // it stay unpatched while earlier ones remain patched.
                        return;
                    }
                    _ = l_harmony.Patch(l_methodInfo, transpiler: null, postfix: new HarmonyMethod(typeof(ResourcesPatch), nameof(GetStringPostfix)));
                }
            }
            catch (Exception)
            {                
            }

        }

        /// <summary>
        /// Harmony Postfix Method.
        /// </summary>
        /// <param name="__originalMethod"></param>
        /// <param name="__result"></param>
        private static void GetStringPostfix(MethodBase __originalMethod, ref string __result)
        {
            if (__originalMethod != null)
            {
                // Matches when the method text contains the configured name, e.g. "System.String
                // get_label_CDS_Export_AFHP()", or when the metadata token equals the configured
                // string; the first match wins.
                var model = ResouceConfigData.ModifiedStrings.FirstOrDefault(r => __originalMethod.ToString().Contains(r.Methodname) || __originalMethod.MetadataToken.ToString().Equals(r.MetadataToken));

                if (model != null)
                {
                    // Compared exactly with the two-letter UI language read in DoPatching, e.g.
                    // "ko"; with no matching entry the original text is kept.
                    var cultureItem = model.Culture.FirstOrDefault(c => c.Language == CurrentCulture);

                    if (cultureItem != null)
                    {
                        __result = cultureItem.String;
                    }
                }
            }
        }
    }
}
