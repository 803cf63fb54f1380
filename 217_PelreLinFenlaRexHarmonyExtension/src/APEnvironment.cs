/*
 * Gives static access to the shared Harmony service and patch helper. Both come from one
 * DependencyBag, which is created lazily on first use. Initialize does nothing.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf; // for IHarmonyService, IHarmonyPatchHelper...
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeSaveValuesPatch
{
    internal static class APEnvironment
    {
        public static void Initialize() { }

        public static IHarmonyService HarmonyService => s_bag.Value.HarmonyServiceProvider.Value;
        public static IHarmonyPatchHelper HarmonyPatchHelper => s_bag.Value.HarmonyPatchHelperProvider.Value;

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
