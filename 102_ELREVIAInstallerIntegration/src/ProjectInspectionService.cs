/*
 * Compares the profile a project was saved with against the running environment and, when they
 * differ, shows installer UI that offers to install missing add-ons and plug-ins or to start a
 * matching installation. The handle-based Inspect overloads first read the project's profile,
 * either from a saved-context auxiliary entry or from the object manager. Every Inspect overload
 * checks EnvironmentSupportsInspection and ProfileSupportsInspection and returns true without UI
 * when either fails. Pre-SP17 profiles go to Sp16AndOlderInspector, later ones to
 * TypeAndPlugInInspector, and the profile-only overload uses PluginInspector. Every path returns
 * true unless a dialog, wizard or prompt returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ObjectStorage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;
using InstallerAPI;
using InstallerAPI.JSONConverter;

using Newtonsoft.Json;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// COM servce object that can inspect given <see cref="IProject"/> and offer the user to install missing dependencies.
    /// </summary>
    [TypeGuid("{64334B66-5DF9-41D8-8E93-2D9E025A2EDC}")]
    public class ProjectInspectionService : IProjectInspectionService3
    {
        /// <summary>
        /// UI service that every inspector uses to show its dialog, wizard or prompt; its result
        /// decides what Inspect returns.
        /// </summary>
        private readonly IInstallerUIService4 _uiService;
        /// <summary>
        /// Profile of the running environment that AnalyzeProfile compares the project's profile
        /// against.
        /// </summary>
        private readonly Profile _activeProfile;
        /// <summary>
        /// Cache of installed plug-in versions. It is passed to AnalyzeProfile and queried for the
        /// installed versions of a single plug-in.
        /// </summary>
        private readonly PlugInCache _plugInCache;

        /// <summary>
        /// Ctor that the engine uses when the component is not started with existing parameters.
        /// </summary>
        public ProjectInspectionService()
        {
            // The parameterless path binds to the process-wide environment: a new installer UI
            // service, the environment's current profile and the component manager's plug-in
            // cache.
            _uiService = new InstallerUIService();
            _activeProfile = APEnvironment.Profile;
            _plugInCache = ComponentManager.Singleton.PlugInCache;
        }

        /// <summary>
        /// Ctor for testing purpose.
        /// </summary>
        public ProjectInspectionService(IInstallerUIService4 uiService, Profile activeProfile, PlugInCache cache)
        {
            // Arguments are stored as given, without null checks. The inspectors read them through
            // AbstractInspector.
            _uiService = uiService;
            _activeProfile = activeProfile;
            _plugInCache = cache;
        }

        #region Public static methods

        /// <summary>
        /// True only when every condition allows inspection: no noui switch, no runscript or
        /// executecommand option (compared case-insensitively), an available installer, no OEM
        /// setting disabling it, and the inspection option turned on. The command line is parsed
        /// again on every read.
        /// </summary>
        internal static bool EnvironmentSupportsInspection
        {
            get
            {
                CommandLine commandLine = new CommandLine();
                bool isNoUIOn = commandLine.Switches.Any(s => string.Equals(s, "noui", StringComparison.OrdinalIgnoreCase));
                bool hasRunscript = commandLine.Options.Any(o => string.Equals(o, "runscript", StringComparison.OrdinalIgnoreCase));
                bool hasExecCommand = commandLine.Options.Any(o => string.Equals(o, "executecommand", StringComparison.OrdinalIgnoreCase));

                bool isInstallerAvailable = InstallerService.IsInstallerAvailable;

                IEngine3 engine = APEnvironment.Engine;
                // The OEM flag counts only when the value exists and is true; a missing value
                // leaves inspection enabled.
                bool isInspectionDisabled = engine.OEMCustomization.HasValue("ProjectInspection", "DisableProjectInspection") &&
                    engine.OEMCustomization.GetBoolValue("ProjectInspection", "DisableProjectInspection");

                if (isNoUIOn || !isInstallerAvailable || hasRunscript || hasExecCommand || isInspectionDisabled || !OptionHelper.InspectionEnabled)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// A null profile, or one without the engine entry, cannot be inspected.
        /// </summary>
        internal static bool ProfileSupportsInspection(Profile profile)
        {
            if (profile == null)
                return false;

            // Engine needs to be bound exactly
            Guid engineGuid = profile.GetEntries().FirstOrDefault(p => p == Common.s_GUID_ENGINE);
            // FirstOrDefault yields Guid.Empty when the engine GUID is not among the entries.
            if (engineGuid == Guid.Empty)
                return false;

            // Only an exact engine version constraint qualifies. A range or any other constraint
            // type makes inspection skip the project.
            return profile.GetVersionConstraint(engineGuid) is ExactVersionConstraint;
        }

        /// <summary>
        /// The auxiliary entry holds the profile name as a UTF-8 first line, followed by the
        /// serialized profile. When the entry does not exist, both outputs are null and the method
        /// returns false.
        /// </summary>
        private static bool TryGetSaveContextProfile(int projectHandle, out Profile profile, out string profileName)
        {
            if (((IObjectManager) APEnvironment.ObjectMgr).ExistsAuxiliaryFileEntry(projectHandle, "SaveContext_Profile"))
            {
                using (MemoryStream profileStream = new MemoryStream())
                {
                    ((IObjectManager) APEnvironment.ObjectMgr).GetAuxiliaryFileEntry(projectHandle, "SaveContext_Profile", (Stream) profileStream);
                    // Rewinds the filled stream so reading starts at the name.
                    profileStream.Position = 0;
                    // leaveOpen is true so that disposing the reader does not close the memory
                    // stream before Profile.FromStream reads from it.
                    using (StreamReader rd = new StreamReader(profileStream, Encoding.UTF8, false, 1, true))
                    {
                        profileName = rd.ReadLine();
                        // read offset to continue reading the Profile by the position of the leaveOpen stream
                        profileStream.Position = Encoding.UTF8.GetByteCount(profileName) + 1;
                        profile = Profile.FromStream(profileStream);
                    }
                    return true;
                }
            }
            profileName = null;
            profile = null;
            return false;
        }

        #endregion

        #region IProjectInspectionService Members

        /// <summary>
        /// Profile-only entry point: with no project handle, only plug-ins and add-ons are compared
        /// through PluginInspector, not object types.
        /// </summary>
        public bool Inspect(Profile profile, string profileName, string projectFilename = null, params string[] commandLineArguments)
        {
            // An environment without inspection support is not an error; true lets the caller go
            // on.
            if (!EnvironmentSupportsInspection)
                return true;

            if (!ProfileSupportsInspection(profile))
                return true;

            if (profile == null)
                throw new ArgumentNullException("profile");

            PluginInspector pluginInspector = new PluginInspector(this);

            return pluginInspector.InspectPlugins(profile, profileName, projectFilename, commandLineArguments);
        }

        /// <summary>
        /// Passing null for the additional required types selects the overload that takes
        /// IEnumerable&lt;Guid&gt;.
        /// </summary>
        public bool Inspect(Stream projectStream, string projectFilename = null, params string[] commandLineArguments)
        {
            return Inspect(projectStream, projectFilename, null, commandLineArguments);
        }

        public bool Inspect(int projectHandle, string projectFilename = null, params string[] commandLineArguments)
        {
            return Inspect(projectHandle, projectFilename, null, commandLineArguments);
        }

        /// <summary>
        /// The saved-context profile takes precedence; the object manager's profile for the handle
        /// is used only when that entry is missing. The profile is read before the environment
        /// checks, so it is read even when inspection is then skipped.
        /// </summary>
        public bool Inspect(int projectHandle, string projectFilename = null, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments)
        {
            Profile profile;
            string profileName;

            if (!TryGetSaveContextProfile(projectHandle, out profile, out profileName))
                ((IObjectManager7) APEnvironment.ObjectMgr).GetProfile(projectHandle, out profile, out profileName);
            
            if (!EnvironmentSupportsInspection)
                return true;

            if (!ProfileSupportsInspection(profile))
                return true;

            // Profiles older than SP17 use a prompt driven by a fixed add-on version table instead
            // of the type-based wizard.
            if (IsPriorSP17(profile))
            {
                Sp16AndOlderInspector inspector = new Sp16AndOlderInspector(this);

                return inspector.InspectSp16OrOlder(profileName, projectHandle, projectFilename, commandLineArguments);
            }

            // Only the file name, without directory and extension, reaches the inspector, where it
            // becomes the installation name.
            return Inspect(projectHandle, profile, profileName, Path.GetFileNameWithoutExtension(projectFilename), additionalRequiredTypes, commandLineArguments);
        }

        /// <summary>
        /// Loads a project from a stream just long enough to inspect it. The finally block releases
        /// everything created here, also when loading or inspection throws.
        /// </summary>
        public bool Inspect(Stream projectStream, string projectFilename = null, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments)
        {
            IProject temporaryProject = null;
            string projectPath = null;

            int projectHandle = -1;
            try
            {
                // When no primary project is open, a read-only temporary primary project that
                // provides the language model is created first.
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    projectPath = APEnvironment.Engine.TemporaryFileService.GetTempFile("ProjectInspection", ".project");
                    // Since some plugins/languages need access to sourcecode of libraries
                    temporaryProject = APEnvironment.Engine.Projects.CreateProject(Path.GetDirectoryName(projectPath), Path.GetFileName(projectPath),
                        ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly);
                }

                // The stream is loaded with a working folder taken from the temporary file
                // service.
                projectHandle = APEnvironment.ObjectMgr.LoadProject(projectStream, projectFilename, APEnvironment.Engine.TemporaryFileService.GetTempFolder("ProjectInspection"));

                return Inspect(projectHandle, projectFilename, additionalRequiredTypes, commandLineArguments);
            }
            finally
            {
                // Cleanup closes the temporary primary project and deletes its file, then closes
                // the loaded project if the handle still exists. A handle of -1 means loading
                // never returned.
                if (temporaryProject != null)
                    temporaryProject.Close();
                if (projectPath != null && AuthFile.Exists(projectPath))
                    AuthFile.Delete(projectPath);
                if (projectHandle >= 0 && APEnvironment.ObjectMgr.ExistsProject(projectHandle))
                    APEnvironment.ObjectMgr.CloseProject(projectHandle);
            }
        }

        /// <summary>
        /// Shared tail of the handle-based paths: repeats the environment and profile checks, then
        /// runs the type and plug-in comparison.
        /// </summary>
        private bool Inspect(int projectHandle, Profile profile, string profileName, string projectFilename = null, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments)
        {
            if (!EnvironmentSupportsInspection)
                return true;

            if (!ProfileSupportsInspection(profile))
                return true;

            if (profile == null)
                throw new ArgumentNullException("profile");

            TypeAndPlugInInspector inspector = new TypeAndPlugInInspector(this);

            return inspector.InspectTypesAndPlugins(projectHandle, profile, profileName, projectFilename, additionalRequiredTypes, commandLineArguments);
        }

        #endregion

        #region Prior SP17

        /// <inheritdoc/>
        public bool IsPriorSP17(Profile profile)
        {
            // True when the profile is not at or later than SP17.
            return !Common.IsOrLater(Common.SP17, profile);
        }

        #endregion

        #region Helper

        /// <summary>
        /// Non-greedy and single-line, so it captures the first double-quoted span of an argument,
        /// even across line breaks.
        /// </summary>
        private readonly static Regex s_projectRegex = new Regex("\"(.*?)\"", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Base for the nested inspectors. It holds the owning service and exposes that service's
        /// UI service, active profile and plug-in cache, so all inspectors share the same
        /// dependencies.
        /// </summary>
        private abstract class AbstractInspector
        {
            private readonly ProjectInspectionService _parent;

            protected AbstractInspector(ProjectInspectionService parent)
            {
                _parent = parent;
            }

            protected IInstallerUIService4 UiService { get { return _parent._uiService; } }
            protected Profile ActiveProfile { get { return _parent._activeProfile; } }
            protected PlugInCache PlugInCache { get { return _parent._plugInCache; } }
        }

        /// <summary>
        /// Class that inspects the given profile for differences in plugins and add-ons.
        /// </summary>
        private class PluginInspector : AbstractInspector
        {
            internal PluginInspector(ProjectInspectionService parent)
                : base(parent)
            { }

            /// <summary>
            /// AnalyzeProfile fills profilePlugins, where entries with a false value are treated as
            /// unsatisfied, and reports whether the profile is official. Only a non-official
            /// profile leads to UI. An official profile, or any exception thrown while preparing or
            /// showing the dialog, ends in true.
            /// </summary>
            internal bool InspectPlugins(Profile profile, string profileName, string projectFilename, params string[] commandLineArguments)
            {
                bool officialProfile = true;
                IDictionary<GuidAndVersion, bool> profilePlugins = new Dictionary<GuidAndVersion, bool>();

                Common.AnalyzeProfile(profile, profilePlugins, ActiveProfile, PlugInCache, out officialProfile);

                IProgressCallback progress = null;
                try
                {
                    if (!officialProfile)
                    {
                        progress = APEnvironment.Engine.StartLengthyOperation();
                        progress.Abortable = false;
                        // The task size is the number of unsatisfied entries.
                        progress.NextTask(Strings.ProjectInspectionResolvingPlugins, profilePlugins.Count(p => !p.Value), "Plugins");

                        // Unsatisfied entries are split by whether the profile marks them as
                        // extensions: extensions are handled as plug-ins, the rest as add-ons.
                        List<GuidAndVersion> gavPlugins = profilePlugins.Where(p => !p.Value && profile.IsExtension(p.Key.Guid)).Select(p => p.Key).ToList();
                        List<GuidAndVersion> gavAddOns = profilePlugins.Where(p => !p.Value && !profile.IsExtension(p.Key.Guid)).Select(p => p.Key).ToList();

                        List<IAddOnInformation> missingAddOnInformations = new List<IAddOnInformation>();
                        List<IAddOnInformation> pluginsMovedToAddons = new List<IAddOnInformation>();

                        var allInstalledPackages = Common.AllInstalledPackages;
                        // Add-ons must be handled first. Add-ons the installer cannot resolve are
                        // appended to gavPlugins, and HandlePlugIns then looks them up again as
                        // plug-ins that may have moved into add-ons.
                        missingAddOnInformations = HandleAddOns(gavAddOns, missingAddOnInformations, gavPlugins, allInstalledPackages, Extensions.ToPluginSearchCriteria);
                        pluginsMovedToAddons = HandlePlugIns(gavPlugins, pluginsMovedToAddons, missingAddOnInformations);

                        progress.NextTask(Strings.ProjectInspectionSearchingInstallations, 0, "");
                        // The callbacks let the dialog build a command line either for switching
                        // to a selected installation or for restarting normally with the original
                        // arguments.
                        var inspectionContext = new InspectionPromptContext
                        {
                            InstallationName = projectFilename,
                            All = profilePlugins.Keys,
                            MissingAddOns = missingAddOnInformations.Concat(pluginsMovedToAddons),
                            MissingPlugins = gavPlugins,
                            CanCreateInstallation = InstallerService.CanCreateInstallation(profileName),
                            InstallationCandidates = InstallerService.GetMatchingInstallations(profilePlugins.Keys, false),
                            ProfileName = profileName,
                            CreateInstallationStartArgsCallback = selectedInstallation => CreateInstallationStartArgs(commandLineArguments, selectedInstallation),
                            CreateRegularStartArgsCallback = () => CreateStandardStartArgs(commandLineArguments)
                        };

                        var result = UiService.ShowDialog(inspectionContext);

                        // A dialog closed without a value counts as true; only an explicit false
                        // stops the caller.
                        return !result.HasValue || result.Value;
                    }
                }
                catch
                {
                }
                finally
                {
                    if (progress != null)
                        progress.Finish();
                }

                return true;
            }

            /// <summary>
            /// Asks the installer which add-on now provides each missing plug-in. The lookup result
            /// is indexed with the same i as gavPlugins, so it must hold one entry per plug-in, in
            /// the same order. Plug-ins provided by an add-on leave gavPlugins, and that add-on
            /// joins missingAddOnInformations only if its exact version is not installed.
            /// </summary>
            private static List<IAddOnInformation> HandlePlugIns(List<GuidAndVersion> gavPlugins, List<IAddOnInformation> pluginsMovedToAddons, List<IAddOnInformation> missingAddOnInformations)
            {
                if (gavPlugins.Any())
                {
                    pluginsMovedToAddons = InstallerService.GetAddOns(gavPlugins, true, Extensions.ToPluginSearchCriteria).ToList();

                    int i = pluginsMovedToAddons.Count;
                    // Walks backwards so that RemoveAt does not shift entries still to be visited
                    // in either list.
                    while (i-- > 0)
                    {
                        var ai = pluginsMovedToAddons[i] as AddOnInformation;
                        // Every visited entry is removed, so the returned list is empty whenever
                        // gavPlugins was not. The add-ons to install are reported through
                        // missingAddOnInformations, the list the caller shares with HandleAddOns.
                        pluginsMovedToAddons.RemoveAt(i);
                        // An empty Id means no add-on provides this plugin, so the plugin stays in
                        // gavPlugins. A non-empty Id means the plugin now ships as an add-on. In
                        // that case it is reported as missing only if that exact add-on version is
                        // not installed.
                        if (ai.Id != Guid.Empty)
                        {
                            gavPlugins.RemoveAt(i);
                            if (!APEnvironment.PackageEngine.IsPackageInstalled(ai.Id, ai.Version))
                            {
                                InstallerAPI.SetAddOnAction(ai);
                                missingAddOnInformations.Add(ai);
                            }
                        }
                    }
                }
                return pluginsMovedToAddons;
            }

            /// <summary>
            /// Resolves add-on entries to installer add-on information, matching by index with
            /// gavAddOns. Entries with an empty Id go back to gavPlugins. An add-on stays missing,
            /// with an install action set, unless its exact version is installed and is also the
            /// highest installed version of that Id. When gavAddOns is empty, the passed list is
            /// returned unchanged.
            /// </summary>
            protected static List<IAddOnInformation> HandleAddOns(IList<GuidAndVersion> gavAddOns, List<IAddOnInformation> missingAddOnInformations, List<GuidAndVersion> gavPlugins, IPackageInstallationInfo[] allInstalledPackages, Func<IEnumerable<GuidAndVersion>, string> toStringFunc)
            {
                if (gavAddOns.Any())
                {
                    missingAddOnInformations = InstallerService.GetAddOns(gavAddOns, true, toStringFunc).ToList();

                    int i = missingAddOnInformations.Count;
                    while (i-- > 0)
                    {
                        var addOnInfo = missingAddOnInformations[i] as AddOnInformation;
                        if (addOnInfo.Id == Guid.Empty)
                        {
                            missingAddOnInformations.RemoveAt(i);
                            gavPlugins.Add(gavAddOns[i]);
                        }
                        else
                        {
                            // With no installed package of this Id, Max over the Version
                            // references yields null, so the check below fails and the add-on
                            // stays missing. Example: with 1.0 and 2.0 installed and 1.0 required,
                            // 1.0 is installed but not the highest, so the add-on is kept.
                            var maxVersionForId = allInstalledPackages.Where(p => p.Id == addOnInfo.Id).Max(p => p.Version);
                            var isInstalled = allInstalledPackages.Any(p => p.Id == addOnInfo.Id && p.Version == addOnInfo.Version);

                            if ((maxVersionForId == addOnInfo.Version) && isInstalled)
                                missingAddOnInformations.RemoveAt(i);
                            else
                                InstallerAPI.SetAddOnAction(addOnInfo);
                        }
                    }
                }
                return missingAddOnInformations;
            }
        }
        /// <summary>
        /// Pre-SP17 path: builds a map from add-on Id to version and lets the installer prompt
        /// choose versions through it.
        /// </summary>
        private sealed class Sp16AndOlderInspector : AbstractInspector
        {
            public Sp16AndOlderInspector(ProjectInspectionService parent) : base(parent)
            {
            }

            public bool InspectSp16OrOlder(string profileName, int projectHandle, string projectFilename, string[] commandLineArguments)
            {
                // Embedded defaults are loaded first and OEM values second, so an OEM mapping
                // overrides the default for the same Id.
                var dict = GetVersionsFromAddOnsProfile();
                UpdateVersionsFromOEMCustomization(dict);

                var result = ((IInstallerUIService3) UiService).PromptOpenProject(projectHandle, projectFilename, profileName,
                    (key, missingAddons) => Common.SelectVersionForAddOn(dict, key, missingAddons), commandLineArguments);

                return !result.HasValue || result.Value;
            }

            private static Dictionary<Guid, Version> GetVersionsFromAddOnsProfile()
            {
                var dict = new Dictionary<Guid, Version>();

                using (var stream = new MemoryStream(Strings.AddOnsProfile))
                using (var sr = new StreamReader(stream))
                {
                    // Deserializes the embedded add-on profile with Json.NET. Dictionary.Add
                    // throws if an Id appears twice.
                    var addOnsProfile = (AddOnsProfile)new JsonSerializer().Deserialize(sr, typeof (AddOnsProfile));

                    foreach (var addOn in addOnsProfile.AddOns)
                        dict.Add(addOn.Id, addOn.Version);
                }

                return dict;
            }

            private static void UpdateVersionsFromOEMCustomization(Dictionary<Guid, Version> dict)
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectInspection", "ExactAddonVersions"))
                {
                    // Only a non-empty value of type IDictionary<Guid, Version> is applied; a
                    // value of any other type is ignored. The indexer adds new Ids and replaces
                    // existing ones.
                    var oemMappings = APEnvironment.Engine.OEMCustomization.GetValue("ProjectInspection", "ExactAddonVersions") as IDictionary<Guid, Version>;
                    if (oemMappings != null && oemMappings.Count > 0)
                    {
                        foreach (var mapping in oemMappings)
                        {
                            dict[mapping.Key] = mapping.Value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Type-aware inspector for SP17 and later. It checks whether the project's object types
        /// are served by the plug-in versions the project's profile requires, and only on a
        /// mismatch compares plug-ins and shows the wizard.
        /// </summary>
        private sealed class TypeAndPlugInInspector : PluginInspector
        {
            internal TypeAndPlugInInspector(ProjectInspectionService parent) : base(parent)
            {
            }

            /// <summary>
            /// Maps each extension in the profile to its exact version. If any extension lacks an
            /// exact constraint, the map is cleared and returned empty, and no type is then checked
            /// against a plug-in version.
            /// </summary>
            private IDictionary<Guid, Version> ResolveProfile(Profile profile)
            {
                LDictionary<Guid, Version> guidToExactVersionsForPlugins = new LDictionary<Guid, Version>();

                foreach (Guid component in profile.GetEntries())
                {
                    if (profile.IsExtension(component))
                    {
                        var exactVersionConstraint = profile.GetVersionConstraint(component) as ExactVersionConstraint;

                        if (exactVersionConstraint == null)
                        {
                            // Profile was not built exactly.
                            guidToExactVersionsForPlugins.Clear();
                            return guidToExactVersionsForPlugins;
                        }

                        Version version = exactVersionConstraint.Version;
                        guidToExactVersionsForPlugins.Add(component, version);
                    }
                }

                return guidToExactVersionsForPlugins;
            }

            /// <summary>
            /// Returns the installed version chosen by the environment's current profile constraint
            /// for this plug-in. Returns Common.VersionEmpty when there are no installed versions,
            /// no constraint, or no matching version.
            /// </summary>
            private Version GetPluginVersionFromActiveProfile(Guid pluginGuid)
            {
                IEnumerable<Version> installedPluginVersions = PlugInCache.GetPlugInVersionsFast(pluginGuid);
                VersionConstraint currentVersionConstraintForPlugin = APEnvironment.Profile.GetVersionConstraint(pluginGuid);

                if (installedPluginVersions == null || currentVersionConstraintForPlugin == null)
                    return Common.VersionEmpty;

                Version version = currentVersionConstraintForPlugin.FindVersionFast(installedPluginVersions);

                return version ?? Common.VersionEmpty;
            }

            /// <summary>
            /// CollectTypeGuids fills typeGuids, which seeds the missing list, and
            /// hierarchicalTypeGuids, which seeds the all-types list; both start without versions.
            /// Types whose owning plug-in version differs from the profile are then added as
            /// missing, with the required version. UI is shown only when something is missing;
            /// otherwise, or on an exception, the method returns true.
            /// </summary>
            internal bool InspectTypesAndPlugins(int projectHandle, Profile profile, string profileName, string projectFilename, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments)
            {
                bool officialProfile = true;
                IDictionary<GuidAndVersion, bool> profilePlugins = new Dictionary<GuidAndVersion, bool>();

                LHashSet<Guid> typeGuids = new LHashSet<Guid>();
                LHashSet<Guid> hierarchicalTypeGuids = new LHashSet<Guid>();

                Common.CollectTypeGuids(projectHandle, typeGuids, hierarchicalTypeGuids, additionalRequiredTypes);
                IList<GuidAndVersion> missingTypeGuidsAndVersions = typeGuids.Select(p => new GuidAndVersion(p, null)).ToList();
                IList<GuidAndVersion> allTypeGuidsAndVersions = hierarchicalTypeGuids.Select(p => new GuidAndVersion(p, null)).ToList();
                var pluginGuidAndVersionOfExtension = ResolveProfile(profile);
                CheckTypesBeingPresentWithinTheCorrectPlugin(hierarchicalTypeGuids, pluginGuidAndVersionOfExtension, missingTypeGuidsAndVersions, allTypeGuidsAndVersions);
                officialProfile = !missingTypeGuidsAndVersions.Any();

                IProgressCallback progress = null;
                try
                {
                    if (!officialProfile)
                    {
                        // Plug-ins are compared only at this point, so the wizard receives both
                        // the missing types and the plug-in state.
                        Common.AnalyzeProfile(profile, profilePlugins, ActiveProfile, PlugInCache, out officialProfile);

                        var inspectionContext = new WizardContext
                        {
                            ProfileName = profileName,
                            Profile = profile,
                            AllProjectTypesAndVersions = allTypeGuidsAndVersions,
                            ProfilePlugins = profilePlugins,
                            MissingTypeGuids = missingTypeGuidsAndVersions.Select(p => p.Guid).ToList(),
                            CreateInstallationStartArgsCallback = selectedInstallation => CreateInstallationStartArgs(commandLineArguments, selectedInstallation),
                            InstallationName = projectFilename,
                            CreateRegularStartArgsCallback = () => CreateStandardStartArgs(commandLineArguments),
                            All = profilePlugins.Keys,
                            ProjectHandle = projectHandle
                        };
                        var wizResult = UiService.ShowWizard(inspectionContext);
                        // Same rule as the dialog: no value, or true, lets the caller continue.
                        return !wizResult.HasValue || wizResult.Value;
                    }
                }
                catch
                { }
                finally
                {
                    if (progress != null)
                        progress.Finish();
                }

                return true;
            }

            /// <summary>
            /// For each type that has type information and is owned by a plug-in in the profile's
            /// exact map, compares the active plug-in version with the required one. A mismatch
            /// adds the type as missing with the required version. A match replaces the type's
            /// versionless entry in the all-types list with a versioned one. Types without type
            /// information, or with a non-plug-in owner, are left untouched.
            /// </summary>
            private void CheckTypesBeingPresentWithinTheCorrectPlugin(LHashSet<Guid> allTypeGuids, IDictionary<Guid, Version> pluginGuidAndVersionOfExtensions, IList<GuidAndVersion> missingTypeGuidsAndVersions, IList<GuidAndVersion> allTypteGuidsAndVersions)
            {
                foreach (Guid typeGuid in allTypeGuids)
                {
                    TypeInformation typeInformation = APEnvironment.TryGetTypeInformation(typeGuid);
                    if (typeInformation == null)
                        continue;
                    OwningPlugInComponent owningPlugInComponent = typeInformation?.OwningComponent as OwningPlugInComponent;

                    if (owningPlugInComponent != null)
                    {
                        Version currentPluginVersion;
                        if (pluginGuidAndVersionOfExtensions.TryGetValue(owningPlugInComponent.PlugInName.Guid, out currentPluginVersion))
                        {
                            if (GetPluginVersionFromActiveProfile(owningPlugInComponent.PlugInName.Guid) != currentPluginVersion)
                            {
                                missingTypeGuidsAndVersions.Add(new GuidAndVersion(typeGuid, currentPluginVersion));
                            }
                            else
                            {
                                // First cannot fail here, because the all-types list was built
                                // from the same hierarchical set being iterated.
                                GuidAndVersion gav = allTypteGuidsAndVersions.First(p => p.Guid == typeGuid);
                                allTypteGuidsAndVersions.Remove(gav);
                                allTypteGuidsAndVersions.Add(new GuidAndVersion(typeGuid, currentPluginVersion));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the original command line, joined by single spaces. An argument whose quoted
        /// path the event listener has mapped to an archive is replaced by the start arguments for
        /// that archive; every other argument is copied as is. A null array gives an empty string.
        /// Example: for --x and "a.project", with a.project mapped, the result is --x followed by
        /// that archive's start arguments.
        /// </summary>
        internal static string CreateStandardStartArgs(string[] commandLineArguments)
        {
            if (commandLineArguments != null)
            {
                var builder = new StringBuilder();
                for (int i = 0; i < commandLineArguments.Length; i++)
                {
                    var argument = commandLineArguments[i];
                    string path = GetProjectFromArgument(argument);
                    string archive;
                    if (!string.IsNullOrEmpty(path) && APEnvironment.EventListener.ProjectToArchive.TryGetValue(path, out archive))
                    {
                        builder.Append(Common.GetCommandLineStartArgs(archive));
                    }
                    else
                    {
                        builder.Append(argument);
                    }

                    if (i < commandLineArguments.Length - 1)
                        builder.Append(" ");
                }

                return builder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first quoted span with quotes and escaped quotes removed; for --open="a
        /// b.project" the result is a b.project. Null or empty input is returned as is. An argument
        /// without quotes yields an empty string, which the caller treats as having no path.
        /// </summary>
        private static string GetProjectFromArgument(string argument)
        {
            if (string.IsNullOrEmpty(argument))
                return argument;

            var match = s_projectRegex.Match(argument);
            if (match.Success)
                return match.Value.Replace("\\\"", "").Replace("\"", "");

            return string.Empty;
        }

        /// <summary>
        /// Builds the command line that starts the selected installation and passes the project's
        /// own arguments through. For location L, profile P and no arguments, the result is
        /// --startInstallation --location="L" --startArgs=" --profile=\"P\"" with a trailing space.
        /// </summary>
        internal static string CreateInstallationStartArgs(string[] commandLineArguments, IInstallation selectedInstallation)
        {
            StringBuilder mainFileArgument = new StringBuilder();
            mainFileArgument.Append("--startInstallation");
            mainFileArgument.Append(" --location=\"" + selectedInstallation.Location + "\"");

            // The profile quotes are backslash-escaped because this text is itself placed inside
            // the quoted --startArgs value.
            string profileArgument = " --profile=\\\"" + selectedInstallation.Profile + "\\\"";
            if (commandLineArguments != null)
            {
                // The original arguments, with projects mapped to archives as in
                // CreateStandardStartArgs, follow the profile inside the same quoted value.
                profileArgument = profileArgument + " " + CreateStandardStartArgs(commandLineArguments) + " ";
            }
            
            mainFileArgument.Append(" --startArgs=\"" + profileArgument + "\" ");

            return mainFileArgument.ToString();
        }

        #endregion
    }
}
