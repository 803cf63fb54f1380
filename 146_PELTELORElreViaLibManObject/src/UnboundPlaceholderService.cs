/*
 * Finds and stores resolutions for placeholder libraries that have none yet in library-manager
 * objects. Candidates are installed managed libraries whose project info declares the same
 * placeholder name. If there are none, the candidates are libraries matching the title and company
 * of the placeholder's default resolution. Only the newest exact version per title and company is
 * kept, and a placeholder is redirected automatically only when exactly one candidate remains.
 * Resolution walks a library's dependencies recursively and saves each redirection on the owning
 * library manager. During a complete environment update reported by the version compatibility
 * manager, requests are queued and then processed together in one undo action when that stage
 * ends.
 */
namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.VersionCompatibilityManager;

    [SystemInterface("PELTELOR.ElreVia.LibManObject.IUnboundPlaceholderService")]
    [TypeGuid("{984D56BD-B49C-4930-962E-F6A9415B19B2}")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Only slightly above, acceptable")]
    public class UnboundPlaceholderService : IUnboundPlaceholderService, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// This is non-null only between the begin and end events of the CompleteUpdateEnvironment
        /// stage. While it is set and the stage is not UpdatePlaceholders, resolution requests are
        /// collected here instead of being run.
        /// </summary>
        private IList<PlaceholderResolutionItem> _delayedPlaceholders;

        /// <summary>
        /// This holds the last stage reported by the begin event, and it is set back to Default at
        /// every end event.
        /// </summary>
        internal UpdateEnvironmentStage UpdateStage { get; private set; } = UpdateEnvironmentStage.Default;

        /// <summary>
        /// Without a version compatibility manager no stage events arrive, so _delayedPlaceholders
        /// stays null and resolution always runs immediately.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            if (APEnvironment.VersionCompatibilityManager4OrNull != null)
            {
                APEnvironment.VersionCompatibilityManager4OrNull.BeginUpdateEnvironmentStage += VersionCompatibilityMgrOrNull_BeginUpdateEnvironmentStage;
                APEnvironment.VersionCompatibilityManager4OrNull.EndUpdateEnvironmentStage += VersionCompatibilityMgrOrNull_EndUpdateEnvironmentStage;
            }
        }

        void IUnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, IList<string> filter)
        {
            // A null filter stays null, which means every placeholder may be resolved; a given
            // list is copied into a set for lookups.
            ResolveUnboundPlaceholdersRecursively(projectHandle, objectGuid, lmi, filter == null ? null : new HashSet<string>(filter));
        }

        public IEnumerable<string> FindNewestCandidatesForPlaceholder(IPlaceholderLibManItem4 placeholder)
        {
            var candidates = new Dictionary<string, Version>();

            FindNewestCandidatesForPlaceholderUsingPlaceholderName(placeholder.PlaceholderName, candidates);

            // Matches by placeholder name take precedence. Title and company are used only when no
            // library declares that placeholder name.
            if (!candidates.Any())
            {
                FindNewestCandidatesForPlaceholderUsingTitleAndCompany(placeholder, candidates);
            }

            return CreateLibraryIdWithCandidateVersions(candidates);
        }

        public IEnumerable<string> FindNewestCandidatesForPlaceholderUsingNameOnly(string placeholderName)
        {
            var candidates = new Dictionary<string, Version>();

            FindNewestCandidatesForPlaceholderUsingPlaceholderName(placeholderName, candidates);

            return CreateLibraryIdWithCandidateVersions(candidates);
        }

        /// <summary>
        /// Keys have the form 'Title, * (Company)', and the asterisk is replaced by the best
        /// version found; for example, 'Lib, * (Vendor)' with version 3.5.1 becomes 'Lib, 3.5.1
        /// (Vendor)'. Sorting makes the order independent of the dictionary's order.
        /// </summary>
        private static List<string> CreateLibraryIdWithCandidateVersions(Dictionary<string, Version> candidates)
        {
            var result = new List<string>();
            foreach (KeyValuePair<string, Version> candidate in candidates)
            {
                string keyPart = candidate.Key;
                Version version = candidate.Value;
                string replacedKey = keyPart.Replace("*", version.ToString());
                result.Add(replacedKey);
            }

            result.Sort();

            return result;
        }

        public bool ProposeUnboundPlaceholderResolution(int projectHandle, Guid appObjectGuid, string placeholderName, string proposedResolution)
        {
            // An empty application GUID selects the top-level library manager; otherwise the
            // application's own manager is used. If neither exists, the method returns false.
            Guid lmoGuid = (appObjectGuid == System.Guid.Empty) ? LibraryLoader.GetTopLevelLibMan(projectHandle) : LibraryLoader.GetApplicationLibMan(projectHandle, appObjectGuid);
            if (lmoGuid == Guid.Empty)
                return false;

            string actualResolution;
            bool isResolutionFromResolver;
            string resolutionResult = APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(
                                        projectHandle, appObjectGuid, placeholderName, proposedResolution, false,
                                        APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid, out actualResolution,
                                        out isResolutionFromResolver);
            bool resolveOk;

            // An empty result from the resolver is taken to mean the proposal may be stored. For
            // any other result nothing is written, and false is returned.
            if (string.IsNullOrEmpty(resolutionResult))
            {
                // A wildcard proposal is replaced by the display name of a concrete library found
                // by the managed library manager. If no library matches, the method returns false
                // before anything is written.
                if (proposedResolution.Contains("*"))
                {
                    var lib = APEnvironment.ManagedLibraryMgr.FindLibrary(context: null, proposedResolution, out _);
                    if (lib != null)
                    {
                        proposedResolution = lib.DisplayName;
                    }
                    else
                    {
                        return false;
                    }
                }

                IMetaObject lmoToModify = null;
                try
                {
                    lmoToModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, lmoGuid);
                    if (!(lmoToModify.Object is ILibManObject5 lmoToModify5))
                        return false;
                    lmoToModify5.PlaceholderRedirection.SetRedirectedPlaceholderResolution(placeholderName, proposedResolution);
                }
                finally
                {
                    // SetObject also runs when the object is not an ILibManObject5 and false is
                    // returned, so an object fetched for modification is always handed back.
                    if (lmoToModify != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(lmoToModify, store: true, nPositionInHistory: null);
                    }
                }

                resolveOk = true;
            }
            else
            {
                resolveOk = false;
            }

            // The placeholder item is found by '#' followed by its name. Its dependencies are
            // resolved whether or not the proposal was stored.
            ILibManItem newLmi = LibraryLoader.FindLibraryInLibMan(projectHandle, lmoGuid, "#" + placeholderName, true);
            ResolveUnboundPlaceholdersRecursively(projectHandle, lmoGuid, newLmi, null);

            return resolveOk;
        }

        internal void FindAndResolveUnboundPlaceholders(IProject project, Guid deviceGuid)
        {
            var parentPlcGuid = MetaObjectSearchingService.GetParentPlcGuid(project.Handle, deviceGuid);
            var allLibMans = MetaObjectSearchingService.GetAllLibMansOfDevice(project.Handle, parentPlcGuid);

            // All resolution for the device's library managers is grouped into one compound undo
            // action on the primary project, and that action is ended even if resolution throws.
            IUndoManager undoMgr = null;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int nDeviceProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nDeviceProjectHandle);
                undoMgr?.BeginCompoundAction("Update environment");
            }

            try
            {
                foreach (var application in allLibMans)
                {
                    var moRead = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, application);
                    var lmo = moRead.Object as ILibManObject5;
                    foreach (var lmi in lmo.GetAllLibraries(true))
                    {
                        ResolveUnboundPlaceholdersRecursively(project.Handle, application, lmi, null);
                    }
                }
            }
            finally
            {
                undoMgr?.EndCompoundAction();
            }
        }

        /// <summary>
        /// Null items and libraries of a device that is not installed are skipped; objects without
        /// a parent device are processed. Work runs at once when no complete update is active or
        /// when the placeholder stage has begun. Otherwise the request is queued once, with
        /// duplicates detected through PlaceholderResolutionItem equality.
        /// </summary>
        internal void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, HashSet<string> filter)
        {
            if (lmi != null)
            {
                IMetaObjectStub deviceObject = Common.GetParentDeviceObject(projectHandle, objectGuid);
                if (deviceObject == null || LibraryLoader.IsDeviceInstalled(deviceObject))
                {
                    if (UpdateStage == UpdateEnvironmentStage.UpdatePlaceholders || _delayedPlaceholders == null)
                    {
                        IMetaObject moToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                        // Each direct call starts the walk with a new, empty set of processed
                        // names.
                        ResolveUnboundPlaceholdersRecursively(moToRead, lmi.Id, new HashSet<string>(), filter);
                    }
                    else
                    {
                        PlaceholderResolutionItem item = new PlaceholderResolutionItem(projectHandle, objectGuid, lmi, filter);
                        if (!_delayedPlaceholders.Contains(item))
                        {
                            _delayedPlaceholders.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is a depth-first walk over the dependencies. processedLibraryNames stops endless
        /// recursion through cycles, and it means each library name is handled once per walk even
        /// if it appears in several places.
        /// </summary>
        private void ResolveUnboundPlaceholdersRecursively(IMetaObject moToRead, long itemId, HashSet<string> processedLibraryNames, HashSet<string> filterForAutoResolveUnbound)
        {
            // Find library
            ILibManObject5 lmo = (moToRead.Object as ILibManObject5);
            ILibManItem item = (lmo == null) ? null : lmo.Find(itemId);
            if (item == null || processedLibraryNames.Contains(item.Name))
                return;
            processedLibraryNames.Add(item.Name);

            if (item is IPlaceholderLibManItem5 placeholder)
            {
                try
                {
                    // An error while resolving one placeholder is swallowed, so the walk still
                    // continues into that placeholder's dependencies.
                    ResolveUnboundPlaceholder(moToRead, lmo, placeholder, filterForAutoResolveUnbound);
                }
                catch { }
            }

            // The object is read again because ResolveUnboundPlaceholder may have stored a change
            // on it. The children are looked up on this fresh copy.
            moToRead = APEnvironment.ObjectMgr.GetObjectToRead(moToRead.ProjectHandle, moToRead.ObjectGuid);

            // Handle child libraries
            try
            {
                // A load failure is ignored, and GetDependencies is queried anyway.
                item.Load();
            }
            catch { }

            foreach (ILibManItem child in item.GetDependencies())
            {
                ResolveUnboundPlaceholdersRecursively(moToRead, child.Id, processedLibraryNames, filterForAutoResolveUnbound);
            }
        }

        private void ResolveUnboundPlaceholder(IMetaObject moToRead, ILibManObject5 lmo, IPlaceholderLibManItem4 lmi4, HashSet<string> filterForAutoResolveUnbound)
        {
            IMetaObject moToSave = null;
            try
            {
                // Only unresolved, non-optional placeholders get a redirection, and only when a
                // single candidate exists. The object is saved only if it was obtained for
                // modification, and any exception is swallowed.
                if (IsUnresolvedPlaceholderWithoutRedirection(lmo, lmi4))
                {
                    string placeholderName = lmi4.PlaceholderName;
                    string candidateForPlaceholder = FindCandidateForPlaceholder(lmi4, filterForAutoResolveUnbound);
                    if (!string.IsNullOrEmpty(candidateForPlaceholder))
                    {
                        moToSave = APEnvironment.ObjectMgr.GetObjectToModify(moToRead.ProjectHandle, moToRead.ObjectGuid);
                        (moToSave.Object as ILibManObject5)?.PlaceholderRedirection.SetRedirectedPlaceholderResolution(placeholderName, candidateForPlaceholder);
                    }
                }
                return;
            }
            catch { }
            finally
            {
                if (moToSave != null && moToSave.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(moToSave, store: true, nPositionInHistory: null);
                }
            }
        }

        private string FindCandidateForPlaceholder(IPlaceholderLibManItem4 lmi4, HashSet<string> filterForAutoResolveUnbound)
        {
            IEnumerable<string> candidates = FilterCandidatesForUnboundPlaceholder(filterForAutoResolveUnbound, lmi4);
            // With zero candidates or several of them, null is returned and no redirection is
            // written.
            string candidateForPlaceholder = (candidates.Count() == 1) ? candidates.First() : null;
            return candidateForPlaceholder;
        }

        private IEnumerable<string> FilterCandidatesForUnboundPlaceholder(HashSet<string> filterForAutoResolveUnbound, IPlaceholderLibManItem4 placeholder)
        {
            IEnumerable<string> candidates = Array.Empty<string>();
            // Without a filter, all candidates are allowed. With a filter, only placeholders named
            // in it are handled, and only libraries whose project info sets AutoResolveUnbound to
            // true count. Placeholders not in the filter get an empty result.
            if (filterForAutoResolveUnbound == null)
            {
                candidates = FindNewestCandidatesForPlaceholder(placeholder);
            }
            else if (filterForAutoResolveUnbound.Contains(placeholder.PlaceholderName))
            {
                candidates = FindNewestCandidatesForPlaceholder(placeholder)?
                    .Where(displayName => IsSuitableForAutoResolveUnbound(displayName))
                    .ToArray();
            }
            return candidates;
        }

        private static void FindNewestCandidatesForPlaceholderUsingPlaceholderName(string placeholder, Dictionary<string, Version> candidates)
        {
            foreach (IManagedLibrary manLib in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
            {
                try
                {
                    string placeholderOfLibrary = manLib.ProjectInfo?.GetValue("Placeholder") as string;
                    // This is an exact, case-sensitive comparison with the library's Placeholder
                    // project info value. A library that throws while being read is skipped.
                    if (placeholderOfLibrary != null && placeholderOfLibrary == placeholder)
                    {
                        UpdateBetterCandidate(candidates, manLib);
                    }
                }
                catch { }
            }
        }

        private static bool IsUnresolvedPlaceholderWithoutRedirection(ILibManObject5 lmo, IPlaceholderLibManItem4 child5)
        {
            // The placeholder is resolved with an empty proposal, and an empty result means no
            // resolution applies. Optional placeholders are never reported as unresolved.
            string resolutionResult = Common.ResolvePlaceholderLibrary(null,
                lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid, child5.PlaceholderName, string.Empty, true,
                child5.ResolverGuid, out _, out _, out _);

            return string.IsNullOrEmpty(resolutionResult) && !ExtendedLibManItemAttributes.CreateFromItem(child5).Optional;
        }

        private static bool IsSuitableForAutoResolveUnbound(string displayName)
        {
            try
            {
                IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(displayName, out _);
                object value = library?.ProjectInfo?.GetValue("AutoResolveUnbound");
                // Only a boolean true counts. A missing library, a missing value or a value of
                // another type yields false.
                return value is bool boolVal && boolVal;
            }
            catch { }

            return false;
        }

        private static void FindNewestCandidatesForPlaceholderUsingTitleAndCompany(IPlaceholderLibManItem4 placeholder, Dictionary<string, Version> candidates)
        {
            // If the default resolution cannot be parsed into title and company, no fallback
            // search is made.
            if (!Common.ParseDisplayName(placeholder.DefaultResolution, out string title, out _, out string company))
                return;
            foreach (IManagedLibrary manLib in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
            {
                try
                {
                    // Libraries that declare any placeholder are skipped here; only libraries
                    // without one can match by title and company.
                    if (manLib.ProjectInfo?.GetValue("Placeholder") != null)
                        continue;

                    if (manLib.Title == title && manLib.Company == company)
                    {
                        UpdateBetterCandidate(candidates, manLib);
                    }
                }
                catch { }

            }
        }

        private static void UpdateBetterCandidate(Dictionary<string, Version> candidates, IManagedLibrary manLib)
        {
            // Only exact versions are considered. For each 'Title, * (Company)' key the higher
            // version wins; for example, 1.2 replaces 1.1 but does not replace 1.3.
            if (Common.ParseDisplayName(manLib.DisplayName, out string title, out AbstractVersion version, out string company))
            {
                if (version is ExactVersion exVersion)
                {
                    string key = title + ", * (" + company + ")";

                    candidates.TryGetValue(key, out Version currBest);
                    if (currBest == null || currBest < exVersion.ToVersion())
                    {
                        candidates[key] = exVersion.ToVersion();
                    }
                }
            }
        }

        internal void ResolveUnboundPlaceholdersAfterCompilerVersionChange()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // This covers every library-manager object of the primary project. Unlike
            // FindAndResolveUnboundPlaceholders, it passes false to GetAllLibraries, and recursion
            // then covers the dependencies of each returned item.
            IEnumerable<IMetaObjectStub> moStubs = APEnvironment.CreateObjectMgrUtilities().GetAllMetaObjectStubs(projHandle, typeof(ILibManObject));
            foreach (IMetaObjectStub moStub in moStubs)
            {
                Guid lmoGuid = moStub.ObjectGuid;
                IMetaObject moRead = APEnvironment.ObjectMgr.GetObjectToRead(moStub.ProjectHandle, moStub.ObjectGuid);
                ILibManObject lmo = (moRead?.Object as ILibManObject);
                IEnumerable<ILibManItem> items = lmo?.GetAllLibraries(false) ?? Array.Empty<ILibManItem>();
                foreach (ILibManItem manItem in items)
                {
                    ResolveUnboundPlaceholdersRecursively(projHandle, lmoGuid, manItem, null);
                }
            }
        }

        private void VersionCompatibilityMgrOrNull_BeginUpdateEnvironmentStage(object sender, UpdateEnvironmentEventArgs e)
        {
            if (e == null)
                return;

            // The queue is created only when a complete environment update begins. Other stages
            // only change UpdateStage, which lets queued-up work run once UpdatePlaceholders
            // starts.
            if (e.Stage == UpdateEnvironmentStage.CompleteUpdateEnvironment)
            {
                _delayedPlaceholders = new LList<PlaceholderResolutionItem>();
            }
            UpdateStage = e.Stage;
        }

        private void VersionCompatibilityMgrOrNull_EndUpdateEnvironmentStage(object sender, UpdateEnvironmentEventArgs e)
        {
            if (e != null && e.Stage == UpdateEnvironmentStage.CompleteUpdateEnvironment)
            {
                if (_delayedPlaceholders != null)
                {
                    IUndoManager undoMgr = null;
                    if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        int nDeviceProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                        undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nDeviceProjectHandle);
                        undoMgr?.BeginCompoundAction("Resolve placeholders");
                    }
                    try
                    {
                        //The object guid and a set of processed placeholder names to avoid endless recursion.
                        //We may end up with multiple placeholder resolutions defined on different levels in the library hierarchy.
                        //Therefore, the filter list is not updated during recursion but must be maintained for multiple object guids
                        //whose placeholder resolutions are changed.
                        IDictionary<Guid, HashSet<string>> placeholderNamesPerLibrary = new LDictionary<Guid, HashSet<string>>();

                        foreach (PlaceholderResolutionItem item in _delayedPlaceholders)
                        {
                            IMetaObject moRead = APEnvironment.ObjectMgr.GetObjectToRead(item.Handle, item.ObjectGuid);
                            // Processed names are shared per library manager across all queued
                            // items, so a library reached from several queued items is resolved
                            // only once.
                            if (!placeholderNamesPerLibrary.ContainsKey(item.ObjectGuid))
                            {
                                placeholderNamesPerLibrary[item.ObjectGuid] = new HashSet<string>();
                            }
                            ResolveUnboundPlaceholdersRecursively(moRead, item.Item.Id, placeholderNamesPerLibrary[item.ObjectGuid], item.Filter);
                        }
                    }
                    finally
                    {
                        undoMgr?.EndCompoundAction();
                    }
                    // Setting the queue back to null switches the service back to immediate
                    // resolution.
                    _delayedPlaceholders = null;
                }
                // This runs at the end of every complete update, even if nothing was queued.
                APEnvironment.LibraryLoader.CloseUnusedLibraryProjects(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            }
            UpdateStage = UpdateEnvironmentStage.Default;
        }
    }
}
