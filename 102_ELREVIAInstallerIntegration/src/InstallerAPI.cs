/*
 * Wraps a lazily created installer console service to find which add-ons a project needs and to
 * classify each one against the installed packages. GetRequiredAddOns and CalculateAddOns query
 * the service, then SetAddOnAction sets each result's action text and type by comparing its
 * version with the newest installed one. The behaviour splits on whether the wizard's profile is
 * older than SP17: older profiles resolve add-ons from all project types, newer ones only from
 * profile plugins that are extensions.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.PackageManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ELREVIA.InstallerIntegration
{
    internal static class InstallerAPI
    {
        private static InstallerConsoleService _installerService;
        /// <summary>
        /// Created on first access and reused for every later call.
        /// </summary>
        internal static InstallerConsoleService InstallerService => _installerService ?? (_installerService = new InstallerConsoleService());

        internal static IList<IAddOnInformation> GetRequiredAddOns(IEnumerable<GuidAndVersion> missingTypes, IEnumerable<GuidAndVersion> allTypeGuids, Action<GuidAndVersion, bool> missingTypeAction)
        {
            return GetRequiredAddOns(missingTypes, allTypeGuids, missingTypeAction, null);
        }

        internal static IList<IAddOnInformation> GetRequiredAddOns(IEnumerable<GuidAndVersion> missingTypes, IEnumerable<GuidAndVersion> allTypeGuids,
                                                                   Action<GuidAndVersion, bool> missingTypeAction, AddOnVersionSelector addOnVersionSelector)
        {
            IList<IAddOnInformation> requiredAddons = new List<IAddOnInformation>();
            // With no type guids the service is not called and the empty list is returned.
            if (allTypeGuids.Any())
            {
                // Any exception is swallowed, so the caller gets whatever list was last assigned:
                // the initial empty list, or the service result even if classifying it failed.
                try
                {
                    // Becomes null if the service returns null, and null is then returned.
                    requiredAddons = InstallerService.GetNecessaryAddOns(missingTypes, addOnVersionSelector)?.ToList();

                    if (requiredAddons != null)
                    {
                        // The cast assumes every result is an AddOnInformation.
                        foreach (AddOnInformation addon in requiredAddons.Cast<AddOnInformation>())
                        {
                            SetAddOnAction(addon);
                        }
                    }
                }
                catch
                {
                }
            }

            return requiredAddons;
        }

        internal static void SetAddOnAction(AddOnInformation addOnInfo)
        {
            var installed = Common.AllInstalledPackages.Any(p => p.Id == addOnInfo.Id && p.Version == addOnInfo.Version);
            // Max over no matching packages yields null, which marks the add-on as not installed
            // in any version.
            var newest = Common.AllInstalledPackages.Where(p => p.Id == addOnInfo.Id).Max(p => p.Version);

            // With 1.0 and 2.0 installed, requesting 1.0 gives SUPERCEEDED, 1.5 gives REMOVED (a
            // downgrade), 3.0 gives UPDATED and 2.0 gives MIGRATED; with nothing installed the
            // result is NONE.
            if (!installed && newest == null)
            {
                addOnInfo.Action = Strings.AddOnMissing;
                addOnInfo.ActionType = AddOnAction.NONE;
            }
            else if (newest.CompareTo(addOnInfo.Version) > 0 && installed)
            {
                addOnInfo.Action = string.Format(Strings.Overshadowed, addOnInfo.Version, newest);
                addOnInfo.ActionType = AddOnAction.SUPERCEEDED;
            }
            else if (newest.CompareTo(addOnInfo.Version) > 0)
            {
                addOnInfo.Action = string.Format(Strings.DowngradeAddOnAction, newest, addOnInfo.Version);
                addOnInfo.ActionType = AddOnAction.REMOVED;
            }
            else if (newest < addOnInfo.Version)
            {
                addOnInfo.Action = string.Format(Strings.UpdateAddOnAction, newest, addOnInfo.Version);
                addOnInfo.ActionType = AddOnAction.UPDATED;
            }
            else
            {
                addOnInfo.Action = Strings.UpdateAddOnActionMatching;
                addOnInfo.ActionType = AddOnAction.MIGRATED;
            }
        }

        internal static void DetermineMatchingInstallations(WizardContext context, out IEnumerable<IInstallation> installations)
        {
            // Before SP17, installations are matched for all project types (flag true) plus every
            // profile plugin; from SP17 on, only extension plugins are used.
            if (!Common.IsOrLater(Common.SP17, context.Profile))
            {
                var all = InstallerService.GetMatchingInstallations(context.AllProjectTypesAndVersions, true);
                var plugin = InstallerService.GetMatchingInstallations(context.ProfilePlugins.Keys, false);
                installations = all.Concat(plugin);
            }
            else
            {
                var pluginsWithExtensions = context.ProfilePlugins.Where(p => context.Profile.IsExtension(p.Key.Guid));
                var plugin = InstallerService.GetMatchingInstallations(pluginsWithExtensions.Select(p => p.Key), false);

                installations = plugin;
            }
        }

        internal static bool IsPriorSp17(WizardContext context)
        {
            return !Common.IsOrLater(Common.SP17, context.Profile);
        }

        internal static void CalculateAddOns(WizardContext context, out IEnumerable<IAddOnInformation> requiredAddons, out IEnumerable<IAddOnInformation> optionalAddOns,
                                                out IEnumerable<GuidAndVersion> unknownTypes, out IDictionary<GuidAndVersion, IAddOnInformation> allPluginsToAddOn,
                                                    out IDictionary<GuidAndVersion, IAddOnInformation> typeToAddon)
        {

            // UpdateLists reads this result by index, so it must hold one entry per project type,
            // in the same order.
            var available = InstallerService.DiscoverAddOns(context.AllProjectTypesAndVersions, true, Extensions.ToTypeSearchCriteria).ToList();
            typeToAddon = new Dictionary<GuidAndVersion, IAddOnInformation>(context.AllProjectTypesAndVersions.Count());

            var extensionPlugins = context.ProfilePlugins.Where(p => context.Profile.IsExtension(p.Key.Guid)).Select(p => p.Key).ToList();

            var allPlugins = InstallerService.DiscoverAddOns(extensionPlugins, true, Extensions.ToPluginSearchCriteria).ToList();

            // Each extension-plugin add-on gets its action set before UpdateLists compares against
            // it.
            foreach (var addOnInfo in allPlugins)
            {
                SetAddOnAction(addOnInfo as AddOnInformation);
            }

            var missingAddOnInformations = new List<IAddOnInformation>();
            var unknown = new List<GuidAndVersion>();
            UpdateLists(available, context.AllProjectTypesAndVersions.ToList(), context.MissingTypeGuids, unknown, allPlugins, missingAddOnInformations, typeToAddon);

            IList<IAddOnInformation> requiredByProfilePlugins = null;
            if (IsPriorSp17(context))
            {
                // Only older profiles ask for the necessary add-ons of the missing type guids,
                // each with an empty version.
                requiredByProfilePlugins = GetRequiredAddOns(context.MissingTypeGuids.Select(p => new GuidAndVersion(p, Common.VersionEmpty)), context.AllProjectTypesAndVersions, null, context.VersionSelector);
            }

            // Older profiles map all project types to the add-ons found by type; newer ones map
            // extension plugins to the add-ons found by plugin.
            allPluginsToAddOn = Common.MapToAddonDictionary(IsPriorSp17(context) ? context.AllProjectTypesAndVersions.ToList() : extensionPlugins,
                                                            IsPriorSp17(context) ? available : allPlugins, requiredByProfilePlugins);

            var requiredByProfile = !IsPriorSp17(context)
                ? missingAddOnInformations
                : allPluginsToAddOn.Where(p => context.MissingTypeGuids.Contains(p.Key.Guid)).Select(kvp => kvp.Value);
            // Distinct removes repeats, since UpdateLists can add the same add-on once for each
            // type it serves.
            requiredAddons = requiredByProfile.Distinct();

            unknownTypes = unknown;

            var candidates = allPlugins.Where(p => p.Id != Guid.Empty).Distinct();
            // Optional add-ons are the known plugin add-ons that are not already required; this
            // query is lazy and runs when the caller enumerates it.
            var optional = candidates.Where(p => !missingAddOnInformations.Contains(p));

            optionalAddOns = optional;
        }

        /// <summary>
        /// Walks the discovered add-ons in step with the type list and records each type's add-on
        /// in typeToAddon. A type without an add-on (empty Id) counts as unknown only when it is
        /// missing. Otherwise the matching extension-plugin add-on is reclassified and added to the
        /// missing list when no version of it is installed or its type is missing.
        /// </summary>
        private static void UpdateLists(List<IAddOnInformation> addOns, IList<GuidAndVersion> allTypeGuidsAndVersions, IEnumerable<Guid> missingTypeGuids, List<GuidAndVersion> unknownTypes,
                                        List<IAddOnInformation> byProfile, List<IAddOnInformation> missingAddOnInformations, IDictionary<GuidAndVersion, IAddOnInformation> typeToAddon)
        {
            for (int i = 0; i < addOns.Count; i++)
            {
                var requiredAddOnByType = addOns[i];
                typeToAddon[allTypeGuidsAndVersions[i]] = requiredAddOnByType;
                if (requiredAddOnByType.Id == Guid.Empty)
                {
                    var t = allTypeGuidsAndVersions[i];
                    if (missingTypeGuids.Contains(t.Guid))
                        unknownTypes.Add(allTypeGuidsAndVersions[i]);
                    continue;
                }

                // Add-ons found by type but absent from the plugin list are skipped.
                var item = byProfile.FirstOrDefault(p => p.Id == requiredAddOnByType.Id) as AddOnInformation;
                if (item == null)
                {
                    continue;
                }

                SetAddOnAction(item);
                if (item.ActionType == AddOnAction.NONE || missingTypeGuids.Contains(allTypeGuidsAndVersions[i].Guid))
                {
                    missingAddOnInformations.Add(item);
                }

                var version = new GuidAndVersion(allTypeGuidsAndVersions[i].Guid, item.Version);
                // The type's entry is replaced by one carrying the add-on's version; typeToAddon
                // was already keyed with the original entry.
                allTypeGuidsAndVersions.RemoveAt(i);
                allTypeGuidsAndVersions.Insert(i, version);
            }
        }
    }
}
