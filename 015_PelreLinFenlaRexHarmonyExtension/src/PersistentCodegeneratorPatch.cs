/*
 * In persistent GVL new mode, replaces the body of a parameterless target method with a call to
 * another parameterless void method on the same generator instance. That method is found by
 * reflection and kept in _generateLocalVariables. DoPatching looks it up first and installs Prefix
 * only if it exists, so Prefix never runs with a null field.
 */
using System.Reflection;
using System;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{

    [DiaManualHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}")]
    internal static class PersistentCodegeneratorPatch
    {
        private static MethodInfo _generateLocalVariables;

        private static bool Prefix( object __instance )
        {
            if ( APEnvironment.PersistentGVLService.IsNewMode() )
            {
                _generateLocalVariables?.Invoke( __instance,
                    new object[] { } );
                // Returning false skips the original method; outside new mode the original runs as
                // usual.
                return false;
            }
            return true;
        }

        public static void DoPatching()
        {
            try
            {
                if ( !APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>( typeof(PersistentCodegeneratorPatch) ) )
                {
                    return;
                }
                var harmony = new Harmony("PersistentCodegeneratorPatch");
                Type targetType = AccessTools.TypeByName("PELTELOR.ElreVia.Compiler35180.Features.PersistentCodegenerator");
                if ( targetType == null )
                {
                    return;
                }
                // The first declared method with the escaped name, a void return type and no
                // parameters is taken; any later method of that name is ignored.
                foreach (MethodInfo methodInfo in
                    AccessTools.GetDeclaredMethods( targetType ) )
                {
                    if ( String.Equals( methodInfo.Name, "\u0001", StringComparison.Ordinal ) && methodInfo.ReturnType == typeof(void) &&
                        methodInfo.GetParameters().Length == 0 )
                    {
                        _generateLocalVariables = methodInfo;
                        break;
                    }
                }
                if ( _generateLocalVariables == null )
                {
                    return;
                }

                // The patched target is the parameterless overload with the other escaped name.
                MethodInfo method1 = AccessTools.Method( targetType, "\u0002", new Type[] { } );
                harmony.Patch(
                    method1,
                    prefix: new HarmonyMethod( typeof(PersistentCodegeneratorPatch), "Prefix" ) );
            }
            catch ( Exception )
            {
            }
        }
    }
}
