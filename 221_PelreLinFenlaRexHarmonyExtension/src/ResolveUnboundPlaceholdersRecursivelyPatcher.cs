/*
 * Replaces a placeholder-resolution method with a level-by-level walk over library items. Starting
 * from one item id, it skips items whose names are already in processedLibraryNames. For each
 * remaining placeholder item it sets a redirection to a candidate, which the original service
 * finds through private methods reached by reflection. It then loads those libraries and moves on
 * to their dependencies. The caller's processedLibraryNames set is changed in place and is what
 * ends the walk. Changes are written through a modifiable object taken from ObjectMgr and
 * committed with SetObject, and the loop then reads the object again.
 */
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.LibManObject;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.HarmonyExtension.ResolveUnboundPlaceholdersPatch
{
    /// <summary>
    /// Both attributes carry the same patch id. The second lists the four parameter types of the
    /// target overload, each passed as a normal argument.
    /// </summary>
    [DiaAutoHarmonyPatch(
        Constants.UNBOUND_PLACEHOLDER_PATCH_ID,
        "PELTELOR.ElreVia.LibManObject.UnboundPlaceholderService",
        "ResolveUnboundPlaceholdersRecursively"
    )]
    [DiaAutoHarmonyPatch(
        Constants.UNBOUND_PLACEHOLDER_PATCH_ID,
        new[]
        {
            typeof(IMetaObject),
            typeof(long),
            typeof(HashSet<string>),
            typeof(HashSet<string>)
        },
        new[]
        {
            ArgumentType.Normal,
            ArgumentType.Normal,
            ArgumentType.Normal,
            ArgumentType.Normal
        }
    )]
    public static class ResolveUnboundPlaceholdersRecursivelyPatcher
    {
        // Harmony supplies __instance, the service object whose private methods are called later.
        // Returning false means the original method body never runs.
        public static bool Prefix(
            IMetaObject moToRead,
            long itemId,
            HashSet<string> processedLibraryNames,
            HashSet<string> filterForAutoResolveUnbound,
            object __instance)
        {
            ResolveUnboundPlaceholdersRecursively(
                moToRead,
                new[] { itemId },
                processedLibraryNames,
                filterForAutoResolveUnbound,
                __instance);

            return false;
        }

        private static void ResolveUnboundPlaceholdersRecursively(
            IMetaObject moToRead,
            long[] itemIds,
            HashSet<string> processedLibraryNames,
            HashSet<string> filterForAutoResolveUnbound,
            object __instance)
        {
            while (itemIds.Length > 0)
            {
                // Cast again on every round because moToRead is replaced at the end of each round.
                // A wrong object type throws here.
                var lmo = (ILibManObject5)moToRead.Object;

                var dependencyLibraries = itemIds.Select(id =>
                        {
                            var lmi = lmo.Find(id);
                            // Ids that Find cannot resolve, and libraries already handled, drop
                            // out. A first call on an already processed item therefore ends at
                            // once.
                            if (lmi == null || processedLibraryNames.Contains(lmi.Name))
                            {
                                return null;
                            }

                            return lmi;
                        })
                    .Where(item => item != null)
                    .ToArray();

                if (dependencyLibraries.Length == 0)
                {
                    return;
                }

                // Only placeholder items are resolved. Other libraries are still marked, loaded
                // and followed.
                ResolveUnboundPlaceholders(
                    moToRead,
                    lmo,
                    dependencyLibraries.OfType<IPlaceholderLibManItem5>(),
                    filterForAutoResolveUnbound,
                    __instance);

                // Names are marked only after resolution. Two ids with the same name in one round
                // both get through the filter.
                foreach (var dependencyLibrary in dependencyLibraries)
                {
                    processedLibraryNames.Add(dependencyLibrary.Name);
                }

                // Read again so the next round sees any redirections that
                // ResolveUnboundPlaceholders stored.
                moToRead = ObjectMgr.GetObjectToRead(
                    moToRead.ProjectHandle,
                    moToRead.ObjectGuid
                );

                foreach (var dependencyLibrary in dependencyLibraries)
                {
                    try
                    {
                        // A failed load is ignored. The library stays marked as processed and its
                        // dependencies are still followed.
                        dependencyLibrary.Load();
                    }
                    catch
                    {
                    }
                }

                // For example, if this round handled A, which depends on B and C, the next round
                // handles B and C. Any of them already marked are filtered out there.
                itemIds = dependencyLibraries
                    .SelectMany(lmi => lmi.GetDependencies())
                    .Select(lmi => lmi.Id)
                    .ToArray();
            }
        }

        // Collects every new redirection first, so the object is fetched for modification and
        // committed at most once.
        private static void ResolveUnboundPlaceholders(
            IMetaObject moToRead,
            ILibManObject5 lmo,
            IEnumerable<IPlaceholderLibManItem4> lmi4s,
            HashSet<string> filterForAutoResolveUnbound,
            object __instance)
        {
            var candidates = new Dictionary<string, string>();

            foreach (var placeholderLibManItem
                in lmi4s)
            {
                try
                {
                    if (!IsUnresolvedPlaceholderWithoutRedirection(
                        __instance,
                        lmo,
                        placeholderLibManItem))
                    {
                        // Skip already resolved placeholders or resolved through redirection.
                        continue;
                    }

                    var placeholderName = placeholderLibManItem.PlaceholderName;
                    // If the private method returns a value that is not a string, candidate
                    // becomes null and the item is skipped.
                    var candidate = __instance.InvokePrivateMethod(
                        "FindCandidateForPlaceholder",
                        new object[]
                        {
                            placeholderLibManItem,
                            filterForAutoResolveUnbound
                        }
                    ) as string;

                    // Skips the item when there is no candidate, or when the current redirection
                    // already points to it, so an unchanged state causes no write.
                    if (string.IsNullOrEmpty(candidate)
                        || lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(
                            placeholderName
                        ) == candidate)
                    {
                        continue;
                    }

                    // A second candidate for the same placeholder name makes Add throw. The catch
                    // swallows this and the first candidate is kept.
                    candidates.Add(placeholderName, candidate);
                }
                catch
                {
                }
            }

            // With nothing to change, no modifiable object is requested.
            if (!candidates.Any())
            {
                return;
            }

            var moToModify = ObjectMgr.GetObjectToModify(
                moToRead.ProjectHandle,
                moToRead.ObjectGuid
            );

            try
            {
                // If the object is not ILibManObject5, nothing is set, but the finally block still
                // commits.
                if (moToModify.Object is ILibManObject5 lmo2)
                {
                    foreach (var kvp in candidates)
                    {
                        lmo2.PlaceholderRedirection.SetRedirectedPlaceholderResolution(
                            kvp.Key,
                            kvp.Value
                        );
                    }
                }
            }
            finally
            {
                // Runs even when setting a redirection throws, so the modifiable object is always
                // handed back.
                ObjectMgr.SetObject(moToModify, true, null);
            }
        }

        // If no matching method is found, the result is false. The placeholder then counts as
        // resolved and is skipped.
        private static bool IsUnresolvedPlaceholderWithoutRedirection(
            object __instance,
            ILibManObject5 lmo,
            IPlaceholderLibManItem4 placeholderLibManItem)
            => (bool)(__instance
                .GetType()
                .GetMethod(
                    "IsUnresolvedPlaceholderWithoutRedirection",
                    System.Reflection.BindingFlags.Static | Reflection.NON_PUBLIC_INSTANCE
                )?.Invoke(
                    __instance,
                    new object[] { lmo, placeholderLibManItem }) 
                ?? false);

    }
}
