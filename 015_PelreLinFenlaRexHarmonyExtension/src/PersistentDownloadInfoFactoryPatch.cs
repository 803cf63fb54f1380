/*
 * In persistent GVL new mode, makes the download-info factory's (bool, uint, uint, uint) method
 * return true without running, unless its skip flag argument is set. DoPatching installs Prefix
 * only when the patch is enabled and the factory type is found; any failure is swallowed.
 */
using System;
using System.Reflection;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{

    [DiaManualHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}")]
    internal static class PersistentDownloadInfoFactoryPatch
    {
        /// <summary>
        /// Binds the original parameter with the escaped name to bSkipCheck.
        /// </summary>
        [HarmonyArgument( "\u0002", "bSkipCheck" )]
        private static bool Prefix( bool bSkipCheck, ref bool __result )
        {
            // With bSkipCheck true or new mode off, Prefix returns true and the original computes
            // the result itself.
            if ( !bSkipCheck && APEnvironment.PersistentGVLService.IsNewMode() )
            {
                __result = true;
                return false;
            }
            return true;
        }

        public static void DoPatching()
        {
            try
            {
                if ( !APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>( typeof(PersistentDownloadInfoFactoryPatch) ) )
                {
                    return;
                }
                var harmony = new Harmony("PersistentDownloadInfoFactoryPatch");
                Type targetType = AccessTools.TypeByName("PELTELOR.ElreVia.Compiler35180.Services.PersistentDownloadInfoFactory");
                if ( targetType == null )
                {
                    return;
                }
                MethodInfo method1 = AccessTools.Method( targetType, "\u0001",
                    new Type[] { typeof(bool), typeof(uint), typeof(uint), typeof(uint) } );

                harmony.Patch( method1,
                    prefix: new HarmonyMethod( typeof(PersistentDownloadInfoFactoryPatch), "Prefix" ) );
            }
            catch ( Exception )
            {
            }
        }
    }
}
