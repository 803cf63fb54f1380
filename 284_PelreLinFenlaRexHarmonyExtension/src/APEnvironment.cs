/*
 * Gives static access to the option storage and the Harmony patch helper. Both are read through
 * one lazily created DependencyBag, whose constructor injects the shared providers.
 */
using System;
using PELTELOR.ElreVia.Core.Options;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.WatcherListColWidthPatch;

internal static class APEnvironment
{
    public static void Initialize() { }

    /// <inheritdoc cref="IOptionStorage"/>
    public static IOptionStorage OptionStorage
    {
        get { return s_bag.Value.OptionStorageProvider.Value; }
    }
    /// <inheritdoc cref="IHarmonyPatchHelper"/>
    public static IHarmonyPatchHelper HarmonyPatchHelper
    {
        get { return s_bag.Value.HarmonyPatchHelperProvider.Value; }
    }

    /// <summary>
    /// The bag is built on the first property read. The default Lazy mode runs the constructor, and
    /// so the injection, only once.
    /// </summary>
    private static Lazy<DependencyBag> s_bag = new(static () => new DependencyBag());
}
