/*
 * Exposes the Harmony patch helper statically, taking it from a dependency bag that is created
 * lazily, once, on first access.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.ReadMemoryPatch
{
    internal static class APEnvironment
    {
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        public static void Initialize() { }

        public static IHarmonyPatchHelper HarmonyPatchHelper => s_bag.Value.HarmonyPatchHelperProvider.Value;
    }
}
