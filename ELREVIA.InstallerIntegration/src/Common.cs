using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>What the installer integration needs to know of profiles, projects and installed add-ons.</summary>
    public static class Common
    {
        /// <summary>The engine plug-in; a profile binds it exactly to the engine version it was made with.</summary>
        public static readonly Guid s_GUID_ENGINE = new Guid("{D8C4A3F1-6B2E-4E7A-9C15-3A8F0E6B7D92}");

        /// <summary>Stands for "no version": any version.</summary>
        public static readonly Version VersionEmpty = new Version(0, 0, 0, 0);

        /// <summary>The engine versions of service packs 17 and 18.</summary>
        public static readonly Version SP17 = new Version(3, 5, 17, 0);

        public static readonly Version SP18 = new Version(3, 5, 18, 0);

        /// <summary>The add-ons installed into this installation.</summary>
        public static IPackageInstallationInfo[] AllInstalledPackages
        {
            get { return APEnvironment.PackageEngine.GetInstalledPackages(); }
        }

        /// <summary>Whether the profile binds the engine to <paramref name="version"/> or a later one.</summary>
        public static bool IsOrLater(Version version, Profile profile)
        {
            var engine = profile?.GetVersionConstraint(s_GUID_ENGINE) as ExactVersionConstraint;
            return engine != null && engine.Version >= version;
        }

        /// <summary>
        /// Each plug-in of <paramref name="profile"/> in the version it names (exactly, or the one the plug-in cache
        /// picks) with whether this installation has it: installed in that version and allowed by the active
        /// profile. <paramref name="officialProfile"/>: whether it has all of them.
        /// </summary>
        public static void AnalyzeProfile(Profile profile, IDictionary<GuidAndVersion, bool> profilePlugins, Profile activeProfile, PlugInCache plugInCache, out bool officialProfile)
        {
            officialProfile = true;
            foreach (Guid plugIn in profile.GetEntries())
            {
                IEnumerable<Version> installed = plugInCache.GetPlugInVersionsFast(plugIn);
                VersionConstraint constraint = profile.GetVersionConstraint(plugIn);
                Version version = (constraint as ExactVersionConstraint)?.Version ?? constraint.FindVersionFast(installed) ?? VersionEmpty;
                bool bPresent = installed.Contains(version) && activeProfile?.GetVersionConstraint(plugIn) != null;
                profilePlugins[new GuidAndVersion(plugIn, version)] = bPresent;
                officialProfile &= bPresent;
            }
        }

        /// <summary>
        /// The types of the project's objects and the additional ones into <paramref name="allTypes"/>; those that
        /// no loaded plug-in holds also into <paramref name="missingTypes"/>.
        /// </summary>
        public static void CollectTypeGuids(int projectHandle, LHashSet<Guid> missingTypes, LHashSet<Guid> allTypes, IEnumerable<Guid> additionalRequiredTypes)
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            foreach (Guid objectGuid in objectMgr.GetAllObjects(projectHandle))
            {
                IObject obj = objectMgr.GetObjectToRead(projectHandle, objectGuid).Object;
                TypeGuidAttribute type = obj == null ? null : TypeGuidAttribute.FromType(obj.GetType());
                if (type != null)
                    allTypes.Add(type.Guid);
            }
            foreach (Guid type in additionalRequiredTypes ?? new Guid[0])
                allTypes.Add(type);
            foreach (Guid type in allTypes)
            {
                if (!ComponentManager.Singleton.IsPlugInTypeExisting(type))
                    missingTypes.Add(type);
            }
        }

        /// <summary>
        /// Maps each key to the add-on found for it (the lists are index-aligned; add-ons with an empty id are left
        /// out), then each key that one of the <paramref name="required"/> add-ons provides (as plug-in or type) to that one.
        /// </summary>
        public static IDictionary<GuidAndVersion, IAddOnInformation> MapToAddonDictionary(IList<GuidAndVersion> keys, IList<IAddOnInformation> addOns, IList<IAddOnInformation> required)
        {
            var map = new Dictionary<GuidAndVersion, IAddOnInformation>();
            for (int i = 0; i < Math.Min(keys.Count, addOns.Count); i++)
            {
                if (addOns[i].Id != Guid.Empty)
                    map[keys[i]] = addOns[i];
            }
            foreach (AddOnInformation addOn in (required ?? new IAddOnInformation[0]).OfType<AddOnInformation>())
            {
                foreach (GuidAndVersion key in keys.Where(k => addOn.PlugIns.Any(p => p.Guid == k.Guid || p.Types.Contains(k.Guid))))
                    map[key] = addOn;
            }
            return map;
        }

        /// <summary>Writes the types that no add-on provides to a temporary file (one a line); returns its path.</summary>
        public static string WriteErrorFile(IEnumerable<GuidAndVersion> unknownTypes)
        {
            string stPath = APEnvironment.Engine.TemporaryFileService.GetTempFile("MissingPlugIns", ".txt");
            File.WriteAllLines(stPath, unknownTypes.Select(t => t.ToString()));
            return stPath;
        }

        /// <summary>The arguments that open a project (file or archive) on start.</summary>
        public static string GetCommandLineStartArgs(string stProject)
        {
            return "--project=\"" + stProject + "\"";
        }

        /// <summary>The version that <paramref name="versions"/> names for the add-on, among the candidates; null where it names none.</summary>
        public static IAddOnInformation SelectVersionForAddOn(Dictionary<Guid, Version> versions, Guid addOnId, IEnumerable<IAddOnInformation> candidates)
        {
            Version version;
            return versions.TryGetValue(addOnId, out version) ? candidates.FirstOrDefault(c => Equals(c.Version, version)) : null;
        }
    }
}
