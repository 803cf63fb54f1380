// Stand-in of the host's Subversion integration plug-in (type SvnProjectServices): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RevisionControlHooks;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>
    /// The project operations of the integration on the working copy of a project and its local repository: import,
    /// checkout, status, commit, update (also to a revision and switched to another URL), revert, lock, changelists,
    /// conflicts, info, log, version summary, copy, merge and disconnect. An object's state is its data file (see
    /// ObjectData): an object is modified when its data differs from its base copy. Objects that can't be archived
    /// stay out of version control. No selection hooks are registered, so a selection is checked as it is.
    /// </summary>
    public class SvnProjectServices : ISvnProjectServices17
    {
        readonly SvnIntegration _integration;
        /// <summary>The modes of the open projects (one plug-in a process: every instance sees the same).</summary>
        static readonly Dictionary<int, SvnProjectConfiguration> _configurations = new Dictionary<int, SvnProjectConfiguration>();

        public SvnProjectServices(SvnIntegration integration)
        {
            _integration = integration;
        }

        static NotSupportedException NotInStandIn() => new NotSupportedException("The stand-in Subversion integration has no such operation.");

        static string Author => Environment.UserName;

        #region Contexts

        internal static IProject ProjectOf(int nProjectHandle)
        {
            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if (project == null)
                throw new ArgumentException(string.Format("No open project has the handle {0}.", nProjectHandle), "nProjectHandle");
            return project;
        }

        /// <summary>The project's working copy and repository, or null if the project is not under version control.</summary>
        internal static ProjectContext TryContext(int nProjectHandle)
        {
            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle);
            WorkingCopy wc = project == null ? null : WorkingCopy.Load(project.Path);
            return wc == null ? null : new ProjectContext(project, wc);
        }

        internal static ProjectContext Context(int nProjectHandle)
        {
            ProjectContext context = TryContext(nProjectHandle);
            if (context == null)
                throw new SvnException(string.Format("The project {0} is not under version control.", ProjectOf(nProjectHandle).Path));
            return context;
        }

        /// <summary>The number of the revision in the context's repository.</summary>
        internal static long Resolve(ISvnRevision revision, ProjectContext context, LocalRepository repository = null)
        {
            repository = repository ?? context.Repository;
            if (revision == null)
                return repository.Head;
            switch (revision.RevisionType)
            {
                case SvnRevisionType.Number:
                    if (revision.Revision < 0 || revision.Revision > repository.Head)
                        throw new SvnException(string.Format("No such revision {0}.", revision.Revision));
                    return revision.Revision;
                case SvnRevisionType.Time:
                    return repository.RevisionAt(revision.Time);
                case SvnRevisionType.Base:
                case SvnRevisionType.Working:
                case SvnRevisionType.Committed:
                    if (context == null)
                        throw new SvnException("The revision " + revision.DisplayString + " needs a working copy.");
                    return context.WorkingCopy.Revision;
                case SvnRevisionType.Previous:
                    if (context == null)
                        throw new SvnException("The revision " + revision.DisplayString + " needs a working copy.");
                    return Math.Max(0, context.WorkingCopy.Revision - 1);
                default:
                    return repository.Head;
            }
        }

        static void Run(ISvnReporter reporter, Func<long> operation)
        {
            reporter?.ReportStart();
            long nRevision;
            try
            {
                nRevision = operation();
            }
            catch (Exception e)
            {
                reporter?.HandlePluginNotify(PELTELOR.ElreVia.Core.Messages.Severity.Error, SvnNotificationType.Error, e.Message);
                reporter?.ReportFinish(false, -1);
                throw;
            }
            reporter?.ReportFinish(true, nRevision);
        }

        #endregion

        #region States of objects

        /// <summary>The local state of one object of a working copy.</summary>
        internal class ObjectState
        {
            internal Guid Guid;
            internal WorkingCopyEntry Entry;
            internal byte[] Current;
            internal byte[] Pristine;
            internal bool Exists;

            internal SvnStatus Status
            {
                get
                {
                    if (Entry == null)
                        return Current == null ? SvnStatus.None : SvnStatus.NotVersioned;
                    if (Entry.Conflicted)
                        return SvnStatus.Conflicted;
                    if (!Exists)
                        return SvnStatus.Deleted;
                    if (Entry.ScheduledForAddition)
                        return SvnStatus.Added;
                    return ObjectData.Same(Current, Pristine) ? SvnStatus.Normal : SvnStatus.Modified;
                }
            }

            internal bool LocallyChanged => Status != SvnStatus.Normal && Status != SvnStatus.None;
        }

        /// <summary>The states of the objects of the project (versioned, unversioned, and deleted ones), parents first.</summary>
        internal static List<ObjectState> States(ProjectContext context)
        {
            var result = new List<ObjectState>();
            foreach (Guid guid in context.ObjectGuids)
            {
                byte[] current = ObjectData.Export(context.Handle, guid);
                WorkingCopyEntry entry;
                context.WorkingCopy.Entries.TryGetValue(guid, out entry);
                if (current == null && entry == null)
                    continue;
                result.Add(new ObjectState { Guid = guid, Entry = entry, Current = current, Exists = true, Pristine = entry == null ? null : context.WorkingCopy.ReadPristine(guid) });
            }
            foreach (WorkingCopyEntry entry in context.WorkingCopy.Entries.Values.Where(e => !context.Exists(e.ObjectGuid)).ToList())
                result.Add(new ObjectState { Guid = entry.ObjectGuid, Entry = entry, Exists = false, Pristine = context.WorkingCopy.ReadPristine(entry.ObjectGuid) });
            return result;
        }

        /// <summary>The guids an id stands for: the project gives all objects; an object itself, with those below it at infinite depth.</summary>
        internal static HashSet<Guid> Scope(ProjectContext context, IEnumerable<ISvnObjectId> ids, SvnDepth depth, List<ObjectState> states)
        {
            var result = new HashSet<Guid>();
            foreach (ISvnObjectId id in ids)
            {
                if (id.ObjectGuid == Guid.Empty)
                {
                    result.UnionWith(states.Select(s => s.Guid));
                    continue;
                }
                result.Add(id.ObjectGuid);
                if (depth == SvnDepth.Infinity || depth == SvnDepth.Immediates || depth == SvnDepth.Files)
                    AddBelow(context, id.ObjectGuid, depth == SvnDepth.Infinity, result, states);
            }
            return result;
        }

        static void AddBelow(ProjectContext context, Guid parent, bool bRecursive, HashSet<Guid> result, List<ObjectState> states)
        {
            foreach (ObjectState state in states)
            {
                Guid stateParent = ParentOf(context, state);
                if (stateParent == parent && result.Add(state.Guid) && bRecursive)
                    AddBelow(context, state.Guid, true, result, states);
            }
        }

        static Guid ParentOf(ProjectContext context, ObjectState state)
        {
            if (state.Exists)
                return SystemInstances.ObjectMgr.GetObjectToRead(context.Handle, state.Guid).ParentObjectGuid;
            return state.Pristine == null ? Guid.Empty : ObjectData.Read(state.Pristine).ParentGuid;
        }

        /// <summary>Puts the object of the data file into the project: adds it, or replaces, renames and moves the object of the guid.</summary>
        internal static void Apply(ProjectContext context, Guid objectGuid, byte[] file)
        {
            ObjectData data = ObjectData.Read(file);
            IObjectManager objectManager = SystemInstances.ObjectMgr;
            Guid parent = data.ParentGuid != Guid.Empty && !context.Exists(data.ParentGuid) ? Guid.Empty : data.ParentGuid;
            if (!context.Exists(objectGuid))
            {
                objectManager.AddObject(context.Handle, parent, objectGuid, data.CreateObject(), data.Name, -1);
                return;
            }
            IMetaObject current = objectManager.GetObjectToRead(context.Handle, objectGuid);
            if (current.Name != data.Name)
                objectManager.RenameObject(context.Handle, objectGuid, data.Name);
            if (current.ParentObjectGuid != parent)
                ((IObjectManager8)objectManager).MoveObject(context.Handle, objectGuid, parent, -1);
            byte[] now = ObjectData.Export(context.Handle, objectGuid);
            if (!ObjectData.Same(now, file))
            {
                var toModify = (IMetaObject2)objectManager.GetObjectToModify(context.Handle, objectGuid);
                toModify.ReplaceObject(data.CreateObject());
                objectManager.SetObject(toModify, true, null);
            }
        }

        /// <summary>Adds the objects of the data files that the project lacks, parents before children.</summary>
        static void AddAll(ProjectContext context, IDictionary<Guid, byte[]> files)
        {
            var left = files.Where(f => !context.Exists(f.Key)).ToDictionary(f => f.Key, f => f.Value);
            bool bProgress = true;
            while (left.Count > 0 && bProgress)
            {
                bProgress = false;
                foreach (KeyValuePair<Guid, byte[]> file in left.ToList())
                {
                    Guid parent = ObjectData.Read(file.Value).ParentGuid;
                    if (parent != Guid.Empty && !context.Exists(parent) && left.ContainsKey(parent))
                        continue;
                    Apply(context, file.Key, file.Value);
                    left.Remove(file.Key);
                    bProgress = true;
                }
            }
        }

        static void RemoveObject(ProjectContext context, Guid objectGuid)
        {
            if (context.Exists(objectGuid))
                SystemInstances.ObjectMgr.RemoveObject(context.Handle, objectGuid);
        }

        #endregion

        #region Import, checkout, disconnect

        /// <summary>Puts the project's objects into the repository at the URL (which must not exist) in one new revision; the project becomes its working copy.</summary>
        public void ImportProject(int nProjectHandle, Uri url, string stMessage, ISvnReporter reporter)
        {
            Run(reporter, () =>
            {
                IProject project = ProjectOf(nProjectHandle);
                if (string.IsNullOrEmpty(project.Path))
                    throw new SvnException("A project needs a file to be imported.");
                if (WorkingCopy.Exists(project.Path))
                    throw new SvnException(string.Format("The project {0} is under version control already.", project.Path));
                string stPath;
                LocalRepository repository = LocalRepository.Open(url, out stPath);
                if (repository.IsDirectory(stPath, repository.Head) || repository.IsFile(stPath, repository.Head))
                    throw new SvnException(string.Format("Path '{0}' already exists.", url));
                var files = new Dictionary<Guid, byte[]>();
                foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle))
                {
                    byte[] file = ObjectData.Export(nProjectHandle, guid);
                    if (file != null)
                        files[guid] = file;
                }
                long nRevision = repository.Commit(Author, stMessage, new[] { stPath }, files.ToDictionary(f => WorkingCopy.ObjectPath(stPath, f.Key), f => f.Value));
                WorkingCopy wc = WorkingCopy.Create(project.Path, url, nRevision);
                foreach (KeyValuePair<Guid, byte[]> file in files)
                {
                    wc.Entries[file.Key] = new WorkingCopyEntry { ObjectGuid = file.Key, Revision = nRevision };
                    wc.WritePristine(file.Key, file.Value);
                    wc.WriteWorkingFile(file.Key, file.Value);
                }
                wc.Save();
                return nRevision;
            });
        }

        public void ImportProject(int nProjectHandle, Uri url, string stMessage, SvnVersionInfoMode versionInfoMode, ISvnReporter reporter)
        {
            ImportProject(nProjectHandle, url, stMessage, reporter);
            GetProjectConfigurationOf(nProjectHandle).VersionInfoMode = versionInfoMode;
        }

        /// <summary>The default: the project is opened as the primary project.</summary>
        public SvnCheckoutFlags DefaultCheckoutFlags => SvnCheckoutFlags.ForceProjectSource;

        public void ValidateCheckoutFlags(SvnCheckoutFlags flags)
        {
            if ((flags & SvnCheckoutFlags.UpdateAsLibrary) != 0 && (flags & SvnCheckoutFlags.UpdateAsProject) != 0)
                throw new ArgumentException("A checkout can't be both a library and a project.", "flags");
            if ((flags & SvnCheckoutFlags.ForceAsLibrary) != 0 && (flags & SvnCheckoutFlags.ForceAsProject) != 0)
                throw new ArgumentException("A checkout can't be both a library and a project.", "flags");
        }

        public int CheckoutProject(Uri url, ISvnRevision revision, string stProjectPath, string stProjectName, bool bLoadAsPrimaryProject, bool bOmitExternals, ISvnReporter reporter)
        {
            return Checkout(url, revision, stProjectPath, stProjectName, false, reporter, bLoadAsPrimaryProject ? new[] { ProjectAttributes.Primary } : new Guid[0]);
        }

        public int CheckoutProject(Uri url, ISvnRevision revision, string stProjectPath, string stProjectName, bool bLoadAsPrimaryProject, bool bOmitExternals, bool bAsLibrary, ISvnReporter reporter)
        {
            return Checkout(url, revision, stProjectPath, stProjectName, bAsLibrary, reporter, bLoadAsPrimaryProject ? new[] { ProjectAttributes.Primary } : new Guid[0]);
        }

        /// <summary>Without attributes the project opens as the primary project; as a library when the flags ask for it (or its name ends in .library).</summary>
        public int CheckoutProject(Uri url, ISvnRevision revision, string stProjectPath, string stProjectName, SvnCheckoutFlags flags, VersionUpdateFlags updateFlags, ISvnReporter reporter, params Guid[] engineProjectAttributes)
        {
            ValidateCheckoutFlags(flags);
            bool bAsLibrary = (flags & (SvnCheckoutFlags.UpdateAsLibrary | SvnCheckoutFlags.ForceAsLibrary)) != 0;
            if (engineProjectAttributes == null || engineProjectAttributes.Length == 0)
                engineProjectAttributes = bAsLibrary ? new Guid[0] : new[] { ProjectAttributes.Primary };
            return Checkout(url, revision, stProjectPath, stProjectName, bAsLibrary, reporter, engineProjectAttributes);
        }

        int Checkout(Uri url, ISvnRevision revision, string stProjectPath, string stProjectName, bool bAsLibrary, ISvnReporter reporter, Guid[] attributes)
        {
            if (string.IsNullOrEmpty(stProjectPath) || string.IsNullOrEmpty(stProjectName))
                throw new ArgumentException("A checkout needs the folder and the name of the project file.");
            int nHandle = -1;
            Run(reporter, () =>
            {
                string stPath;
                LocalRepository repository = LocalRepository.Open(url, out stPath);
                long nRevision = Resolve(revision, null, repository);
                if (!repository.IsDirectory(stPath, nRevision))
                    throw new SvnException(string.Format("URL '{0}' doesn't exist in revision {1}.", url, nRevision));
                string stName = bAsLibrary && !stProjectName.EndsWith(".library", StringComparison.OrdinalIgnoreCase) && !stProjectName.EndsWith(".project", StringComparison.OrdinalIgnoreCase)
                    ? stProjectName + ".library" : stProjectName;
                System.IO.Directory.CreateDirectory(stProjectPath);
                IProject project = SystemInstances.Engine.Projects.CreateProject(stProjectPath, stName, attributes);
                nHandle = project.Handle;
                WorkingCopy wc = WorkingCopy.Create(project.Path, url, nRevision);
                var context = new ProjectContext(project, wc);
                Dictionary<Guid, byte[]> files = context.RepositoryObjects(nRevision);
                AddAll(context, files);
                foreach (KeyValuePair<Guid, byte[]> file in files)
                {
                    wc.Entries[file.Key] = new WorkingCopyEntry { ObjectGuid = file.Key, Revision = nRevision };
                    wc.WritePristine(file.Key, file.Value);
                    wc.WriteWorkingFile(file.Key, file.Value);
                }
                wc.Save();
                project.Save();
                return nRevision;
            });
            return nHandle;
        }

        public void DisconnectProject(int nProjectHandle, ISvnReporter reporter)
        {
            DisconnectProject(nProjectHandle, reporter, false);
        }

        /// <summary>Drops the working copy (releasing its locks if asked); the project stays, without version control.</summary>
        public void DisconnectProject(int nProjectHandle, ISvnReporter reporter, bool releaseLocks)
        {
            Run(reporter, () =>
            {
                ProjectContext context = Context(nProjectHandle);
                if (releaseLocks)
                    foreach (WorkingCopyEntry entry in context.WorkingCopy.Entries.Values.Where(e => e.Locked))
                        context.Repository.Unlock(WorkingCopy.ObjectPath(context.RepositoryPath, entry.ObjectGuid), context.WorkingCopy.Id);
                context.WorkingCopy.Delete();
                return -1;
            });
        }

        public string GetWcRootDir(int nProjectHandle)
        {
            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle);
            return project != null && WorkingCopy.Exists(project.Path) ? WorkingCopy.RootFor(project.Path) : null;
        }

        public bool HasWorkingCopyData(int nProjectHandle) => GetWcRootDir(nProjectHandle) != null;

        public bool IsSubversionActive(int nProjectHandle) => GetWcRootDir(nProjectHandle) != null;

        #endregion

        #region Status

        public bool IsVersioned(ISvnObjectId objectId)
        {
            ProjectContext context = TryContext(objectId.ProjectHandle);
            if (context == null)
                return false;
            return objectId.ObjectGuid == Guid.Empty || context.WorkingCopy.Entries.ContainsKey(objectId.ObjectGuid);
        }

        public IList<ISvnStatusInfo> GetStatus(ISvnObjectId objectId, bool bRetrieveAllEntries, SvnDepth depth, bool bCheckRepository, IEnumerable<string> changeLists, ISvnReporter reporter)
        {
            SvnGetStatusFlags flags = SvnGetStatusFlags.IncludeUnversioned
                | (bRetrieveAllEntries ? SvnGetStatusFlags.RetrieveAllEntries : SvnGetStatusFlags.None)
                | (bCheckRepository ? SvnGetStatusFlags.ShowIncomingChangesAndDetails : SvnGetStatusFlags.None);
            return GetStatus(objectId, flags, depth, changeLists, reporter).Cast<ISvnStatusInfo>().ToList();
        }

        public IList<ISvnStatusInfo> GetStatus(ISvnObjectId objectId, bool bRetrieveAllEntries, bool bRecursive, bool bCheckRepository, IEnumerable<string> changeLists, ISvnReporter reporter)
        {
            return GetStatus(objectId, bRetrieveAllEntries, bRecursive ? SvnDepth.Infinity : SvnDepth.Empty, bCheckRepository, changeLists, reporter);
        }

        /// <summary>
        /// One entry per object in the scope: the changed ones, or all with RetrieveAllEntries; unversioned ones with
        /// IncludeUnversioned (or RetrieveAllEntries); with ShowIncomingChangesAndDetails also whether the head
        /// revision of the repository holds another version of the object (and the objects new there).
        /// The working files are brought up to the project's objects.
        /// </summary>
        public IList<ISvnStatusInfo3> GetStatus(ISvnObjectId objectId, SvnGetStatusFlags flags, SvnDepth depth, IEnumerable<string> changeLists, ISvnReporter reporter)
        {
            ProjectContext context = Context(objectId.ProjectHandle);
            List<ObjectState> states = States(context);
            HashSet<Guid> scope = Scope(context, new[] { objectId }, depth, states);
            bool bAll = (flags & SvnGetStatusFlags.RetrieveAllEntries) != 0;
            bool bUnversioned = bAll || (flags & SvnGetStatusFlags.IncludeUnversioned) != 0;
            bool bRemote = (flags & SvnGetStatusFlags.ShowIncomingChangesAndDetails) != 0;
            List<string> lists = changeLists?.ToList();
            Dictionary<Guid, byte[]> head = bRemote ? context.RepositoryObjects(context.Repository.Head) : null;
            var result = new List<ISvnStatusInfo3>();
            foreach (ObjectState state in states.Where(s => scope.Contains(s.Guid)))
            {
                SvnStatus status = state.Status;
                if (state.Exists && state.Current != null)
                    context.WorkingCopy.WriteWorkingFile(state.Guid, state.Current);
                else if (!state.Exists)
                    context.WorkingCopy.WriteWorkingFile(state.Guid, null);
                bool bRemoteUpdated = head != null && state.Entry != null && !state.Entry.ScheduledForAddition
                    && !ObjectData.Same(head.ContainsKey(state.Guid) ? head[state.Guid] : null, state.Pristine);
                if (lists != null && (state.Entry?.ChangeList == null || !lists.Contains(state.Entry.ChangeList)))
                    continue;
                if (status == SvnStatus.NotVersioned && !bUnversioned)
                    continue;
                if (status == SvnStatus.Normal && !bAll && !bRemoteUpdated && state.Entry?.ChangeList == null && !(state.Entry?.Locked ?? false))
                    continue;
                result.Add(StatusInfo(context, state.Guid, status, state.Entry, bRemoteUpdated, head));
            }
            if (head != null && objectId.ObjectGuid == Guid.Empty)
            {
                foreach (Guid guid in head.Keys.Where(g => !context.WorkingCopy.Entries.ContainsKey(g) && !context.Exists(g)))
                    result.Add(StatusInfo(context, guid, SvnStatus.None, null, true, head));
            }
            context.WorkingCopy.Save();
            return result;
        }

        SvnStatusInfo StatusInfo(ProjectContext context, Guid guid, SvnStatus status, WorkingCopyEntry entry, bool bRemoteUpdated, Dictionary<Guid, byte[]> head)
        {
            var id = new SvnObjectId(context.Handle, guid);
            long nHead = head == null ? -1 : context.Repository.Head;
            return new SvnStatusInfo
            {
                ObjectInfo = _integration.Common.GetObjectInfo(id),
                Url = context.ObjectUrl(guid),
                LocalContentStatus = status,
                Versioned = entry != null,
                Revision = entry?.Revision ?? -1,
                ChangeList = entry?.ChangeList,
                Conflicted = entry?.Conflicted ?? false,
                LocalLocked = entry?.Locked ?? false,
                FullPath = context.WorkingCopy.WorkingFile(guid),
                RemoteUpdated = bRemoteUpdated,
                RemoteContentStatus = !bRemoteUpdated ? SvnStatus.None : (head.ContainsKey(guid) ? (entry == null ? SvnStatus.Added : SvnStatus.Modified) : SvnStatus.Deleted),
                RemoteUpdateRevision = bRemoteUpdated ? nHead : -1,
                RepositoryRoot = context.Repository.RootUrl,
                RepositoryId = context.Repository.Uuid,
            };
        }

        /// <summary>The summary of the working copy: its lowest and highest revision and whether it is modified (unversioned objects don't count).</summary>
        public ISvnWorkingCopyVersionSummary GetVersionSummary(int nProjectHandle, Uri trailUri = null, ISvnReporter reporter = null)
        {
            ProjectContext context = TryContext(nProjectHandle);
            if (context == null)
                return new SvnWorkingCopyVersionSummary { Disconnected = true };
            List<ObjectState> states = States(context);
            var revisions = context.WorkingCopy.Entries.Values.Where(e => !e.ScheduledForAddition).Select(e => e.Revision).Concat(new[] { context.WorkingCopy.Revision }).ToList();
            long nLast = context.Repository.LastChanged(context.RepositoryPath, revisions.Max());
            RepositoryLogEntry log = context.Repository.ReadLog(nLast);
            return new SvnWorkingCopyVersionSummary
            {
                MinVersion = revisions.Min(),
                MaxVersion = revisions.Max(),
                Modified = states.Any(s => s.LocallyChanged && s.Status != SvnStatus.NotVersioned),
                LastChangeUtc = log.Time,
                LastChangeAuthor = log.Author,
            };
        }

        #endregion
            #region Commit

        public void Commit(IEnumerable<ISvnObjectId> objectIds, string stMessage, bool bKeepLocks, bool bKeepChangelists, IEnumerable<string> changeLists, ISvnReporter reporter)
        {
            Commit(objectIds, stMessage, bKeepLocks, bKeepChangelists, SvnDepth.Infinity, changeLists, reporter);
        }

        /// <summary>
        /// Commits the changes of the objects (the project id: all its objects; new objects are added on the way) in
        /// one new revision. Objects in the changelist "ignore-on-commit" stay out unless named; an object that another
        /// working copy locked, or that changed in the repository since its base revision (out of date), stops the commit.
        /// </summary>
        public void Commit(IEnumerable<ISvnObjectId> objectIds, string stMessage, bool bKeepLocks, bool bKeepChangelists, SvnDepth depth, IEnumerable<string> changeLists, ISvnReporter reporter)
        {
            List<ISvnObjectId> ids = objectIds.ToList();
            if (ids.Count == 0)
                return;
            Run(reporter, () =>
            {
                ProjectContext context = Context(ids[0].ProjectHandle);
                WorkingCopy wc = context.WorkingCopy;
                List<ObjectState> states = States(context);
                HashSet<Guid> scope = Scope(context, ids, depth == SvnDepth.Unknown || depth == SvnDepth.Undefined ? SvnDepth.Empty : depth, states);
                HashSet<Guid> named = new HashSet<Guid>(ids.Select(i => i.ObjectGuid));
                List<string> lists = changeLists?.ToList();
                var toCommit = states.Where(s => scope.Contains(s.Guid) && s.LocallyChanged
                    && (named.Contains(s.Guid) || s.Entry?.ChangeList != "ignore-on-commit")
                    && (lists == null || (s.Entry?.ChangeList != null && lists.Contains(s.Entry.ChangeList)))).ToList();
                if (toCommit.Any(s => s.Entry != null && s.Entry.Conflicted))
                    throw new SvnException("Commit failed: an object is still in conflict; resolve the conflict first.");
                long nHead = context.Repository.Head;
                Dictionary<Guid, byte[]> head = context.RepositoryObjects(nHead);
                var files = new Dictionary<string, byte[]>();
                foreach (ObjectState state in toCommit)
                {
                    string stPath = WorkingCopy.ObjectPath(context.RepositoryPath, state.Guid);
                    byte[] inHead;
                    head.TryGetValue(state.Guid, out inHead);
                    bool bNew = state.Entry == null || state.Entry.ScheduledForAddition;
                    if ((bNew && inHead != null) || (!bNew && !ObjectData.Same(inHead, state.Pristine)))
                        throw new SvnException(string.Format("Commit failed: '{0}' is out of date; update first.", NameOf(context, state)));
                    Tuple<string, string> lockInfo = context.Repository.GetLock(stPath);
                    if (lockInfo != null && lockInfo.Item1 != wc.Id)
                        throw new SvnException(string.Format("Commit failed: '{0}' is locked in another working copy.", NameOf(context, state)));
                    files[stPath] = state.Exists ? state.Current : null;
                }
                long nRevision = context.Repository.Commit(Author, stMessage, null, files);
                if (nRevision < 0)
                    return wc.Revision;
                foreach (ObjectState state in toCommit)
                {
                    string stPath = WorkingCopy.ObjectPath(context.RepositoryPath, state.Guid);
                    if (!state.Exists)
                    {
                        wc.Entries.Remove(state.Guid);
                        wc.WritePristine(state.Guid, null);
                        wc.WriteWorkingFile(state.Guid, null);
                        continue;
                    }
                    WorkingCopyEntry entry = state.Entry ?? (wc.Entries[state.Guid] = new WorkingCopyEntry { ObjectGuid = state.Guid });
                    entry.Revision = nRevision;
                    entry.ScheduledForAddition = false;
                    if (!bKeepChangelists)
                        entry.ChangeList = null;
                    if (entry.Locked && !bKeepLocks)
                    {
                        context.Repository.Unlock(stPath, wc.Id);
                        entry.Locked = false;
                    }
                    wc.WritePristine(state.Guid, state.Current);
                    wc.WriteWorkingFile(state.Guid, state.Current);
                }
                wc.Save();
                return nRevision;
            });
        }

        static string NameOf(ProjectContext context, ObjectState state)
        {
            if (state.Exists)
                return SystemInstances.ObjectMgr.GetObjectToRead(context.Handle, state.Guid).Name;
            return state.Pristine == null ? state.Guid.ToString() : ObjectData.Read(state.Pristine).Name;
        }

        /// <summary>Schedules unversioned objects to be added by the next commit.</summary>
        public void Add(IEnumerable<ISvnObjectId> objectIds)
        {
            foreach (var group in objectIds.GroupBy(i => i.ProjectHandle))
            {
                ProjectContext context = Context(group.Key);
                foreach (ISvnObjectId id in group)
                {
                    if (id.ObjectGuid == Guid.Empty || context.WorkingCopy.Entries.ContainsKey(id.ObjectGuid))
                        continue;
                    if (ObjectData.Export(context.Handle, id.ObjectGuid) == null)
                        throw new SvnException(string.Format("The object {0} can't be put under version control.", id.ObjectGuid));
                    context.WorkingCopy.Entries[id.ObjectGuid] = new WorkingCopyEntry { ObjectGuid = id.ObjectGuid, Revision = 0, ScheduledForAddition = true };
                }
                context.WorkingCopy.Save();
            }
        }

        #endregion

        #region Update and switch

        public void Update(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, bool bRecursive, bool bOmitExternals, ISvnReporter reporter)
        {
            Update(objectIds, revision, bRecursive ? SvnDepth.Infinity : SvnDepth.Files, bOmitExternals, reporter, false, true, true);
        }

        public void Update(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, SvnDepth depth, bool bOmitExternals, ISvnReporter reporter)
        {
            Update(objectIds, revision, depth, bOmitExternals, reporter, false, true, true);
        }

        public void Update(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, SvnDepth depth, bool bOmitExternals, ISvnReporter reporter, bool bThrowOnPredictedTreeConflict)
        {
            Update(objectIds, revision, depth, bOmitExternals, reporter, bThrowOnPredictedTreeConflict, true, true);
        }

        /// <summary>
        /// Brings the objects (the project id: the whole project) to the revision: objects unchanged here take the
        /// repository's version; objects changed here and in the repository are in conflict (their change here is kept);
        /// objects new in the repository are added, objects deleted there are removed (unless changed here).
        /// </summary>
        public void Update(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, SvnDepth depth, bool bOmitExternals, ISvnReporter reporter, bool bThrowOnPredictedTreeConflict, bool bInspectIncomingProfile, bool isProjectOperation)
        {
            List<ISvnObjectId> ids = objectIds.ToList();
            if (ids.Count == 0)
                return;
            Run(reporter, () =>
            {
                ProjectContext context = Context(ids[0].ProjectHandle);
                long nRevision = Resolve(revision, context);
                UpdateTo(context, ids, nRevision, depth, bThrowOnPredictedTreeConflict, null);
                return nRevision;
            });
        }

        void UpdateTo(ProjectContext context, List<ISvnObjectId> ids, long nRevision, SvnDepth depth, bool bThrowOnTreeConflict, Uri newUrl)
        {
            WorkingCopy wc = context.WorkingCopy;
            Dictionary<Guid, byte[]> target = context.RepositoryObjects(nRevision, newUrl);
            List<ObjectState> states = States(context);
            bool bWhole = ids.Any(i => i.ObjectGuid == Guid.Empty);
            HashSet<Guid> scope = Scope(context, ids, depth, states);
            if (bWhole)
                scope.UnionWith(target.Keys);
            Dictionary<Guid, ObjectState> byGuid = states.ToDictionary(s => s.Guid);
            if (bThrowOnTreeConflict)
            {
                foreach (Guid guid in scope)
                {
                    ObjectState state;
                    byGuid.TryGetValue(guid, out state);
                    if (state != null && state.LocallyChanged && state.Entry != null && !target.ContainsKey(guid))
                        throw new SvnException(string.Format("The update would make a tree conflict at '{0}'.", NameOf(context, state)));
                }
            }
            var toAdd = new Dictionary<Guid, byte[]>();
            foreach (Guid guid in scope)
            {
                ObjectState state;
                byGuid.TryGetValue(guid, out state);
                byte[] incoming;
                target.TryGetValue(guid, out incoming);
                WorkingCopyEntry entry = state?.Entry;
                if (entry == null)
                {
                    if (incoming == null)
                        continue;
                    if (state != null && state.Exists)
                    {
                        // An unversioned object of the same guid obstructs: it is taken over as modified.
                        wc.Entries[guid] = new WorkingCopyEntry { ObjectGuid = guid, Revision = nRevision, Conflicted = !ObjectData.Same(state.Current, incoming) };
                        wc.WritePristine(guid, incoming);
                        continue;
                    }
                    toAdd[guid] = incoming;
                    continue;
                }
                if (entry.ScheduledForAddition)
                {
                    if (incoming != null)
                    {
                        entry.Conflicted = true;
                        entry.ScheduledForAddition = false;
                        entry.Revision = nRevision;
                        wc.WritePristine(guid, incoming);
                    }
                    continue;
                }
                bool bChangedHere = state.LocallyChanged;
                if (incoming == null)
                {
                    if (!bChangedHere)
                    {
                        RemoveObject(context, guid);
                        wc.Entries.Remove(guid);
                        wc.WritePristine(guid, null);
                        wc.WriteWorkingFile(guid, null);
                    }
                    else if (!state.Exists)
                    {
                        wc.Entries.Remove(guid);
                        wc.WritePristine(guid, null);
                    }
                    else
                    {
                        entry.Conflicted = true;
                        entry.ScheduledForAddition = true;
                    }
                    continue;
                }
                if (!ObjectData.Same(incoming, state.Pristine))
                {
                    if (!bChangedHere)
                    {
                        Apply(context, guid, incoming);
                        wc.WriteWorkingFile(guid, incoming);
                    }
                    else if (state.Exists && ObjectData.Same(state.Current, incoming))
                    {
                        // The same change came from the repository: nothing is left to do here.
                    }
                    else
                    {
                        entry.Conflicted = true;
                    }
                    wc.WritePristine(guid, incoming);
                }
                entry.Revision = nRevision;
            }
            AddAll(context, toAdd);
            foreach (KeyValuePair<Guid, byte[]> file in toAdd)
            {
                wc.Entries[file.Key] = new WorkingCopyEntry { ObjectGuid = file.Key, Revision = nRevision };
                wc.WritePristine(file.Key, file.Value);
                wc.WriteWorkingFile(file.Key, file.Value);
            }
            if (bWhole)
            {
                wc.Revision = nRevision;
                if (newUrl != null)
                    wc.Url = newUrl;
            }
            wc.Save();
        }

        public void Switch(int nProjectHandle, Uri newUrl, ISvnRevision revision, ISvnReporter reporter)
        {
            Switch(nProjectHandle, newUrl, revision, reporter, true);
        }

        /// <summary>Points the working copy at another URL (of the same repository) and updates the project to its objects at the revision.</summary>
        public void Switch(int nProjectHandle, Uri newUrl, ISvnRevision revision, ISvnReporter reporter, bool bInspectIncomingProfile)
        {
            Run(reporter, () =>
            {
                ProjectContext context = Context(nProjectHandle);
                string stPath;
                LocalRepository repository = LocalRepository.Open(newUrl, out stPath);
                if (repository.Root != context.Repository.Root)
                    throw new SvnException(string.Format("'{0}' is not in the repository of the working copy.", newUrl));
                long nRevision = Resolve(revision, context);
                if (!repository.IsDirectory(stPath, nRevision))
                    throw new SvnException(string.Format("URL '{0}' doesn't exist in revision {1}.", newUrl, nRevision));
                UpdateTo(context, new List<ISvnObjectId> { new SvnObjectId(nProjectHandle, Guid.Empty) }, nRevision, SvnDepth.Infinity, false, newUrl);
                return nRevision;
            });
        }

        #endregion

        #region Revert

        /// <summary>Gives the objects their base version back: changes are undone, deletions restored, additions unscheduled, conflicts cleared.</summary>
        public void RevertToBase(IEnumerable<ISvnObjectId> objectIds, bool bReleaseLocks, SvnDepth depth, ISvnReporter reporter, bool bInspectIncomingProfile)
        {
            List<ISvnObjectId> ids = objectIds.ToList();
            if (ids.Count == 0)
                return;
            Run(reporter, () =>
            {
                ProjectContext context = Context(ids[0].ProjectHandle);
                WorkingCopy wc = context.WorkingCopy;
                List<ObjectState> states = States(context);
                HashSet<Guid> scope = Scope(context, ids, depth == SvnDepth.Unknown || depth == SvnDepth.Undefined ? SvnDepth.Empty : depth, states);
                var restore = new Dictionary<Guid, byte[]>();
                foreach (ObjectState state in states.Where(s => scope.Contains(s.Guid) && s.Entry != null))
                {
                    if (state.Entry.ScheduledForAddition)
                    {
                        wc.Entries.Remove(state.Guid);
                        continue;
                    }
                    state.Entry.Conflicted = false;
                    if (state.Pristine == null)
                        continue;
                    if (!state.Exists)
                        restore[state.Guid] = state.Pristine;
                    else if (!ObjectData.Same(state.Current, state.Pristine))
                        Apply(context, state.Guid, state.Pristine);
                    if (bReleaseLocks && state.Entry.Locked)
                    {
                        context.Repository.Unlock(WorkingCopy.ObjectPath(context.RepositoryPath, state.Guid), wc.Id);
                        state.Entry.Locked = false;
                    }
                }
                AddAll(context, restore);
                wc.Save();
                return wc.Revision;
            });
        }

        public void Revert(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, ISvnReporter reporter)
        {
            Revert(objectIds, revision, reporter, false, true, true);
        }

        public void Revert(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, ISvnReporter reporter, bool recursively)
        {
            Revert(objectIds, revision, reporter, recursively, true, true);
        }

        /// <summary>Gives the objects (and those below them, if recursive) the version of the revision, as a change in the working copy.</summary>
        public void Revert(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, ISvnReporter reporter, bool recursively, bool bInspectIncomingProfile, bool isProjectOperation)
        {
            List<ISvnObjectId> ids = objectIds.ToList();
            if (ids.Count == 0)
                return;
            Run(reporter, () =>
            {
                ProjectContext context = Context(ids[0].ProjectHandle);
                long nRevision = Resolve(revision, context);
                Dictionary<Guid, byte[]> old = context.RepositoryObjects(nRevision);
                List<ObjectState> states = States(context);
                HashSet<Guid> scope = Scope(context, ids, recursively ? SvnDepth.Infinity : SvnDepth.Empty, states);
                var restore = new Dictionary<Guid, byte[]>();
                foreach (Guid guid in scope)
                {
                    byte[] file;
                    if (!old.TryGetValue(guid, out file))
                        continue;
                    if (context.Exists(guid))
                        Apply(context, guid, file);
                    else
                        restore[guid] = file;
                }
                AddAll(context, restore);
                return nRevision;
            });
        }

        public void RevertProjectToRevision(int nProjectHandle, bool bReleaseLocks, ISvnRevision revision, ISvnReporter reporter)
        {
            RevertProjectToRevision(nProjectHandle, bReleaseLocks, revision, reporter, false, true);
        }

        public void RevertProjectToRevision(int nProjectHandle, bool bReleaseLocks, ISvnRevision revision, ISvnReporter reporter, bool bThrowOnPredictedTreeConflict)
        {
            RevertProjectToRevision(nProjectHandle, bReleaseLocks, revision, reporter, bThrowOnPredictedTreeConflict, true);
        }

        /// <summary>Makes the whole project as it was at the revision (objects added since are removed, deleted ones come back), as changes in the working copy.</summary>
        public void RevertProjectToRevision(int nProjectHandle, bool bReleaseLocks, ISvnRevision revision, ISvnReporter reporter, bool bThrowOnPredictedTreeConflict, bool bInspectIncomingProfile)
        {
            Run(reporter, () =>
            {
                ProjectContext context = Context(nProjectHandle);
                long nRevision = Resolve(revision, context);
                Dictionary<Guid, byte[]> old = context.RepositoryObjects(nRevision);
                foreach (Guid guid in context.ObjectGuids.Reverse().ToList())
                {
                    if (!old.ContainsKey(guid) && context.Exists(guid) && ObjectData.Export(context.Handle, guid) != null)
                        RemoveObject(context, guid);
                }
                foreach (KeyValuePair<Guid, byte[]> file in old.Where(f => context.Exists(f.Key)))
                    Apply(context, file.Key, file.Value);
                AddAll(context, old);
                return nRevision;
            });
        }

        #endregion

        #region Locks and changelists

        public void Lock(IEnumerable<ISvnObjectId> objectIds, string stMessage, bool bStealLocks, ISvnReporter reporter)
        {
            Lock(objectIds, stMessage, bStealLocks, false, reporter);
        }

        /// <summary>Takes the repository locks of the versioned objects (and those below them, if recursive) for this working copy.</summary>
        public void Lock(IEnumerable<ISvnObjectId> objectIds, string stMessage, bool bStealLocks, bool bRecursive, ISvnReporter reporter)
        {
            LockOrUnlock(objectIds, bRecursive, reporter, (context, path, entry) =>
            {
                context.Repository.Lock(path, context.WorkingCopy.Id, stMessage, bStealLocks);
                entry.Locked = true;
            });
        }

        public void Unlock(IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter)
        {
            Unlock(objectIds, false, reporter);
        }

        public void Unlock(IEnumerable<ISvnObjectId> objectIds, bool bRecursive, ISvnReporter reporter)
        {
            LockOrUnlock(objectIds, bRecursive, reporter, (context, path, entry) =>
            {
                context.Repository.Unlock(path, context.WorkingCopy.Id);
                entry.Locked = false;
            });
        }

        void LockOrUnlock(IEnumerable<ISvnObjectId> objectIds, bool bRecursive, ISvnReporter reporter, Action<ProjectContext, string, WorkingCopyEntry> action)
        {
            List<ISvnObjectId> ids = objectIds.ToList();
            if (ids.Count == 0)
                return;
            Run(reporter, () =>
            {
                ProjectContext context = Context(ids[0].ProjectHandle);
                List<ObjectState> states = States(context);
                HashSet<Guid> scope = Scope(context, ids, bRecursive ? SvnDepth.Infinity : SvnDepth.Empty, states);
                foreach (WorkingCopyEntry entry in states.Where(s => scope.Contains(s.Guid) && s.Entry != null && !s.Entry.ScheduledForAddition).Select(s => s.Entry))
                    action(context, WorkingCopy.ObjectPath(context.RepositoryPath, entry.ObjectGuid), entry);
                context.WorkingCopy.Save();
                return -1;
            });
        }

        /// <summary>Forgets the locks this working copy holds no more in the repository (stolen or released elsewhere).</summary>
        public void RevalidateLocks(int nProjectHandle, ISvnReporter reporter)
        {
            Run(reporter, () =>
            {
                ProjectContext context = Context(nProjectHandle);
                foreach (WorkingCopyEntry entry in context.WorkingCopy.Entries.Values.Where(e => e.Locked))
                {
                    Tuple<string, string> lockInfo = context.Repository.GetLock(WorkingCopy.ObjectPath(context.RepositoryPath, entry.ObjectGuid));
                    entry.Locked = lockInfo != null && lockInfo.Item1 == context.WorkingCopy.Id;
                }
                context.WorkingCopy.Save();
                return -1;
            });
        }

        public void AddToChangeList(IEnumerable<ISvnObjectId> objectIds, string stChangelist, ISvnReporter reporter)
        {
            SetChangeList(objectIds, stChangelist);
        }

        public void RemoveFromChangelist(IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter)
        {
            SetChangeList(objectIds, null);
        }

        void SetChangeList(IEnumerable<ISvnObjectId> objectIds, string stChangelist)
        {
            foreach (var group in objectIds.GroupBy(i => i.ProjectHandle))
            {
                ProjectContext context = Context(group.Key);
                foreach (ISvnObjectId id in group)
                {
                    WorkingCopyEntry entry;
                    if (!context.WorkingCopy.Entries.TryGetValue(id.ObjectGuid, out entry))
                        throw new SvnException(string.Format("The object {0} is not under version control.", id.ObjectGuid));
                    entry.ChangeList = stChangelist;
                }
                context.WorkingCopy.Save();
            }
        }

        public string GetChangelist(ISvnObjectId objectId, ISvnReporter reporter)
        {
            WorkingCopyEntry entry = null;
            TryContext(objectId.ProjectHandle)?.WorkingCopy.Entries.TryGetValue(objectId.ObjectGuid, out entry);
            return entry?.ChangeList;
        }

        #endregion

        #region Conflicts

        public void Resolved(IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter)
        {
            foreach (ISvnObjectId id in objectIds)
                Resolve(id, SvnResolution.Working, reporter);
        }

        /// <summary>Ends the conflicts of the object (the project id: of all objects): keeping the version here, or taking the repository's (TheirsFull / TheirsConflict / Base).</summary>
        public void Resolve(ISvnObjectId objectId, SvnResolution resolution, ISvnReporter reporter)
        {
            if (resolution == SvnResolution.Postpone)
                return;
            ProjectContext context = Context(objectId.ProjectHandle);
            IEnumerable<WorkingCopyEntry> entries = objectId.ObjectGuid == Guid.Empty
                ? context.WorkingCopy.Entries.Values.Where(e => e.Conflicted).ToList()
                : context.WorkingCopy.Entries.Values.Where(e => e.ObjectGuid == objectId.ObjectGuid && e.Conflicted).ToList();
            foreach (WorkingCopyEntry entry in entries)
            {
                entry.Conflicted = false;
                bool bTheirs = resolution == SvnResolution.TheirsFull || resolution == SvnResolution.TheirsConflict || resolution == SvnResolution.Base;
                byte[] pristine = context.WorkingCopy.ReadPristine(entry.ObjectGuid);
                if (bTheirs && pristine != null)
                {
                    entry.ScheduledForAddition = false;
                    if (context.Exists(entry.ObjectGuid))
                        Apply(context, entry.ObjectGuid, pristine);
                    else
                        AddAll(context, new Dictionary<Guid, byte[]> { { entry.ObjectGuid, pristine } });
                }
            }
            context.WorkingCopy.Save();
        }

        public bool HasTreeConflict(ISvnStatusInfo info) => false;

        public bool HasTreeConflict(ISvnObjectId id) => false;

        #endregion

        #region Info, log, configuration

        /// <summary>The information on the item: the project as a directory, an object as a file (its base revision, or the repository's at an explicit revision).</summary>
        public IEnumerable<ISvnInfo> GetInfo(ISvnObjectId objectId, ISvnRevision revision, SvnDepth depth, IEnumerable<string> changeLists, ISvnReporter reporter)
        {
            ProjectContext context = Context(objectId.ProjectHandle);
            long nRevision = revision == null || revision.RevisionType == SvnRevisionType.None ? -1 : Resolve(revision, context);
            var result = new List<ISvnInfo>();
            var guids = new List<Guid> { objectId.ObjectGuid };
            if (depth == SvnDepth.Files || depth == SvnDepth.Immediates || depth == SvnDepth.Infinity)
            {
                List<ObjectState> states = States(context);
                guids.AddRange(Scope(context, new[] { objectId }, depth, states).Where(g => g != objectId.ObjectGuid && context.WorkingCopy.Entries.ContainsKey(g)));
            }
            foreach (Guid guid in guids)
            {
                bool bProject = guid == Guid.Empty;
                WorkingCopyEntry entry = null;
                if (!bProject && !context.WorkingCopy.Entries.TryGetValue(guid, out entry))
                    throw new SvnException(string.Format("The object {0} is not under version control.", guid));
                long nRev = nRevision >= 0 ? nRevision : (bProject ? context.WorkingCopy.Revision : entry.Revision);
                string stPath = bProject ? context.RepositoryPath : WorkingCopy.ObjectPath(context.RepositoryPath, guid);
                long nLast = context.Repository.LastChanged(stPath, Math.Min(nRev, context.Repository.Head));
                RepositoryLogEntry log = context.Repository.ReadLog(nLast);
                var id = new SvnObjectId(context.Handle, guid);
                result.Add(new SvnInfoEntry
                {
                    ObjectId = id,
                    ObjectInfo = _integration.Common.GetObjectInfo(id),
                    Url = bProject ? context.WorkingCopy.Url : context.ObjectUrl(guid),
                    Revision = new SvnRevision(SvnRevisionType.Number, nRev),
                    NodeKind = bProject ? SvnNodeKind.Directory : SvnNodeKind.File,
                    ItemType = bProject ? SvnItemType.Project : SvnItemType.Object,
                    RepositoryRoot = context.Repository.RootUrl,
                    RepositoryId = context.Repository.Uuid,
                    LastChangeRevision = new SvnRevision(SvnRevisionType.Number, nLast),
                    LastChangeTime = log.Time,
                    LastChangeAuthor = log.Author,
                    hasLocalInfo = true,
                    Schedule = entry != null && entry.ScheduledForAddition ? SvnSchedule.Add : (entry != null && !context.Exists(guid) ? SvnSchedule.Delete : SvnSchedule.Normal),
                    ChangeList = entry?.ChangeList,
                    Conflicted = entry?.Conflicted ?? false,
                    FullPath = bProject ? context.WorkingCopy.Root : context.WorkingCopy.WorkingFile(guid),
                    Depth = bProject ? SvnDepth.Infinity : SvnDepth.Empty,
                });
            }
            return result;
        }

        public IList<ISvnLogInfo> GetLog(ISvnObjectId objectId, ISvnRevisionRange revisionRange, int nLimit, bool bStopOnCopy, ISvnReporter reporter)
        {
            return GetLog(objectId, revisionRange, nLimit, bStopOnCopy, false, reporter);
        }

        public IList<ISvnLogInfo> GetLog(ISvnObjectId objectId, ISvnRevisionRange revisionRange, int nLimit, bool bStopOnCopy, bool bRetrieveAllProperties, ISvnReporter reporter)
        {
            ProjectContext context = Context(objectId.ProjectHandle);
            Uri url = objectId.ObjectGuid == Guid.Empty ? context.WorkingCopy.Url : context.ObjectUrl(objectId.ObjectGuid);
            return SvnRemoteServices.Log(url, revisionRange, nLimit, context);
        }

        public ISvnProjectConfiguration GetProjectConfiguration(int nProjectHandle)
        {
            ProjectOf(nProjectHandle);
            SvnProjectConfiguration configuration;
            if (!_configurations.TryGetValue(nProjectHandle, out configuration))
                _configurations[nProjectHandle] = configuration = new SvnProjectConfiguration(_integration);
            return configuration;
        }

        SvnProjectConfiguration GetProjectConfigurationOf(int nProjectHandle) => (SvnProjectConfiguration)GetProjectConfiguration(nProjectHandle);

        /// <summary>The names of the objects with changes here (a merge into them could not be taken back safely), one a line; empty if none.</summary>
        public string CheckObjectsPreventingSafeMerge(int nProjectHandle, ISvnReporter reporter)
        {
            ProjectContext context = Context(nProjectHandle);
            return string.Join(Environment.NewLine, States(context).Where(s => s.LocallyChanged && s.Status != SvnStatus.NotVersioned).Select(s => NameOf(context, s)));
        }

        #endregion

        #region Copy and merge

        public void Copy(int nProjectHandle, Uri newUrl, string stCommitMessage, ISvnReporter reporter)
        {
            Copy(nProjectHandle, newUrl, stCommitMessage, null, reporter);
        }

        /// <summary>Copies the project to a new URL of its repository: its objects here (working revision, the default) or those of a revision.</summary>
        public void Copy(int nProjectHandle, Uri newUrl, string stCommitMessage, ISvnRevision revision, ISvnReporter reporter)
        {
            Run(reporter, () =>
            {
                ProjectContext context = Context(nProjectHandle);
                string stPath;
                LocalRepository repository = LocalRepository.Open(newUrl, out stPath);
                if (repository.Root != context.Repository.Root)
                    throw new SvnException(string.Format("'{0}' is not in the repository of the working copy.", newUrl));
                if (revision == null || revision.RevisionType == SvnRevisionType.Working)
                {
                    var files = new Dictionary<string, byte[]>();
                    foreach (Guid guid in context.ObjectGuids)
                    {
                        byte[] file = ObjectData.Export(context.Handle, guid);
                        if (file != null)
                            files[WorkingCopy.ObjectPath(stPath, guid)] = file;
                    }
                    return repository.Commit(Author, stCommitMessage, new[] { stPath }, files);
                }
                return repository.CopyFolder(context.RepositoryPath, Resolve(revision, context), stPath, Author, stCommitMessage);
            });
        }

        /// <summary>Applies the changes of the URL between the ends of each range (from the start to the end revision) to the project, as changes here.</summary>
        public void Merge(int nProjectHandle, Uri url, IEnumerable<ISvnRevisionRange> revisionRange, SvnMergeFlags flags, ISvnReporter reporter)
        {
            Run(reporter, () =>
            {
                ProjectContext context = Context(nProjectHandle);
                string stPath;
                LocalRepository repository = LocalRepository.Open(url, out stPath);
                List<ISvnRevisionRange> ranges = revisionRange?.ToList() ?? new List<ISvnRevisionRange>();
                if (ranges.Count == 0)
                    ranges.Add(new SvnRevisionRange(new SvnRevision(SvnRevisionType.Number, 0), new SvnRevision(SvnRevisionType.Head)));
                long nLast = -1;
                foreach (ISvnRevisionRange range in ranges)
                {
                    long nFrom = Resolve(range.StartRevision, context, repository), nTo = Resolve(range.EndRevision, context, repository);
                    Dictionary<Guid, byte[]> before = WorkingCopy.ObjectsOf(repository.ReadTree(stPath, nFrom));
                    Dictionary<Guid, byte[]> after = WorkingCopy.ObjectsOf(repository.ReadTree(stPath, nTo));
                    if ((flags & SvnMergeFlags.DryRun) != 0 || (flags & SvnMergeFlags.RecordOnly) != 0)
                        continue;
                    var added = new Dictionary<Guid, byte[]>();
                    foreach (KeyValuePair<Guid, byte[]> file in after)
                    {
                        byte[] old;
                        before.TryGetValue(file.Key, out old);
                        if (ObjectData.Same(old, file.Value))
                            continue;
                        if (context.Exists(file.Key))
                            Apply(context, file.Key, file.Value);
                        else
                            added[file.Key] = file.Value;
                    }
                    AddAll(context, added);
                    foreach (Guid guid in before.Keys.Where(g => !after.ContainsKey(g)))
                        RemoveObject(context, guid);
                    nLast = nTo;
                }
                return nLast;
            });
        }

        #endregion

        #region Selections

        /// <summary>No selection hooks are registered: the selection is the objects chosen (those before, plus those to select, less those to deselect).</summary>
        public DialogResult VerifySelection(SvnSelectionVerificationAction action, IEnumerable<ISvnObjectId> userWantsToSelect, IEnumerable<ISvnObjectId> userWantsToDeSelect, IEnumerable<ISvnObjectId> selectedBeforeUserChange,
            ref ISvnSelectionVerificationUrlAndRevisionData urlsAndRevisions, out ICollection<ISvnObjectId> finalSelection, out ICollection<ISvnObjectId> addedByHooks, out ICollection<ISvnObjectId> removedByHooks, out ISvnSelectionVerificationArgs args)
        {
            var deselect = new HashSet<ISvnObjectId>(userWantsToDeSelect ?? new ISvnObjectId[0]);
            finalSelection = (selectedBeforeUserChange ?? new ISvnObjectId[0]).Concat(userWantsToSelect ?? new ISvnObjectId[0]).Where(i => !deselect.Contains(i)).Distinct().ToList();
            addedByHooks = new List<ISvnObjectId>();
            removedByHooks = new List<ISvnObjectId>();
            args = null;
            return DialogResult.OK;
        }

        public DialogResult VerifySelection(SvnSelectionVerificationAction action, ICollection<ISvnObjectId> userWantsToSelect, ICollection<ISvnObjectId> userWantsToDeSelect, ICollection<ISvnObjectId> selectedBeforeUserChange, out ICollection<ISvnObjectId> finalSelection)
        {
            ISvnSelectionVerificationUrlAndRevisionData data = null;
            ICollection<ISvnObjectId> added, removed;
            ISvnSelectionVerificationArgs args;
            return VerifySelection(action, userWantsToSelect, userWantsToDeSelect, selectedBeforeUserChange, ref data, out finalSelection, out added, out removed, out args);
        }

        public ICollection<ISvnObjectId> VerifySelectionReported(SvnSelectionVerificationAction action, ISvnObjectId objectId, ISvnReporter reporter)
        {
            return VerifySelectionReported(action, new[] { objectId }, reporter);
        }

        public ICollection<ISvnObjectId> VerifySelectionReported(SvnSelectionVerificationAction action, IEnumerable<ISvnObjectId> ids, ISvnReporter reporter)
        {
            ISvnSelectionVerificationUrlAndRevisionData data = null;
            return VerifySelectionReported(action, ids, ref data, reporter);
        }

        public ICollection<ISvnObjectId> VerifySelectionReported(SvnSelectionVerificationAction action, IEnumerable<ISvnObjectId> ids, ref ISvnSelectionVerificationUrlAndRevisionData urlsAndRevisions, ISvnReporter reporter)
        {
            ICollection<ISvnObjectId> final, added, removed;
            ISvnSelectionVerificationArgs args;
            VerifySelection(action, ids, null, null, ref urlsAndRevisions, out final, out added, out removed, out args);
            return final;
        }

        public ICollection<ISvnObjectId> VerifySelectionForUpdateReported(ICollection<ISvnObjectId> ids, ref ISvnRevision revision, bool recursive, bool omitExternals, out ICollection<ISvnObjectId> addedByHooks, out ICollection<ISvnObjectId> removedByHooks, ISvnReporter reporter = null)
        {
            addedByHooks = new List<ISvnObjectId>();
            removedByHooks = new List<ISvnObjectId>();
            return ids.Distinct().ToList();
        }

        public ICollection<ISvnObjectId> VerifySelectionForUpdateReported(ICollection<ISvnObjectId> ids, ref ISvnRevision revision, bool recursive = true, bool omitExternals = false, ISvnReporter reporter = null)
        {
            ICollection<ISvnObjectId> added, removed;
            return VerifySelectionForUpdateReported(ids, ref revision, recursive, omitExternals, out added, out removed, reporter);
        }

        #endregion

        #region Revision-control view

        public IRcsVirtualProjectNode GetRcsVirtualNode(ISvnObjectId id)
        {
            ProjectContext context = Context(id.ProjectHandle);
            var root = new RcsVirtualNode(id.ProjectHandle, null, Guid.Empty, false);
            return id.ObjectGuid == Guid.Empty ? root : new RcsVirtualNode(id.ProjectHandle, root, id.ObjectGuid, !context.Exists(id.ObjectGuid));
        }

        public IRcsVirtualProjectNode GetRcsVirtualNode(ISvnObjectInfo info) => GetRcsVirtualNode(info.ObjectId);

        public ISvnObjectId GetObjectIdFor(IRcsVirtualProjectNode node)
        {
            var standIn = (RcsVirtualNode)node;
            return new SvnObjectId(standIn.ProjectHandle, standIn.ObjectGuid);
        }

        public IPSNode GetPsNodeFor(ISvnObjectId id) => _integration.Common.GetObjectInfo(id).Node;

        public ISvnObjectInfo2 GetObjectInfoFor(ISvnObjectId id) => (ISvnObjectInfo2)_integration.Common.GetObjectInfo(id);

        /// <summary>Externals are not kept by the stand-in: an object is never one.</summary>
        public bool IsExternal(ISvnObjectId id) => false;

        #endregion
    

        #region Members no part calls (the stand-in has no such operation)

        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.CleanUp(int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.DeleteProperty(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId, bool bRecursive, string stPropertyName, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::System.Collections.Generic.IList<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectInfo> global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.GetChangelistContents(int nProjectHandle, global::System.Collections.Generic.ICollection<string> changelists, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::System.Collections.Generic.ICollection<string> global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.GetChangelistNames(int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::System.Collections.Generic.IList<global::PELTELOR.ElreVia.SubversionIntegration.ISvnDifference> global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.GetDiffSummary(int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision, bool bIgnoreAncestry, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::PELTELOR.ElreVia.Core.Objects.IMetaObjectStub global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.GetObjectAtRevision(global::System.Guid objectRevisionContext, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::PELTELOR.ElreVia.SubversionIntegration.SvnObjectRevisionMode mode, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::System.Collections.Generic.IList<global::PELTELOR.ElreVia.SubversionIntegration.ISvnPropertyList> global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.GetPropertyList(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, bool bRecursive, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::System.Collections.Generic.IDictionary<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectInfo, global::PELTELOR.ElreVia.SubversionIntegration.ISvnPropertyValue> global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.GetPropertyValues(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, bool bRecursive, string stPropertyName, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.IncludeExternals(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId parentObject, global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.Revert(global::System.Collections.Generic.IEnumerable<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> objectIds, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices.SetPropertyValue(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId, bool bRecursive, string stPropertyName, global::PELTELOR.ElreVia.SubversionIntegration.ISvnPropertyValue propertyValue, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices11.CleanUp(int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.CleanUpFlags whatToClean, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::PELTELOR.ElreVia.RevisionControlHooks.IRcsVirtualProject global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices11.GetRcsProjectTree(int projectHandle) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices11.IsUpToDate(global::PELTELOR.ElreVia.RevisionControlHooks.IRcsVirtualProjectNode node) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices12.ResynchronizeProject(int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices12.SynchronizeProfileFileSchedule(int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices12.SynchronizeProjectProfile(int nProjectHandle, bool forceRewrite, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::System.Collections.Generic.ICollection<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices13.VerifySelectionForUpdateReported(global::System.Collections.Generic.ICollection<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> ids, ref global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, bool recursive, bool omitExternals, out global::System.Collections.Generic.ICollection<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> addedByHooks, out global::System.Collections.Generic.ICollection<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> removedByHooks, out global::PELTELOR.ElreVia.RevisionControlHooks.IRcsSelectionVerificationArgs localArgs, out global::PELTELOR.ElreVia.RevisionControlHooks.IRcsSelectionVerificationArgs remoteArgs, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices16.RevalidateRemoteLocks(global::System.Collections.Generic.IEnumerable<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> objectIds, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices2.ActivateSubversion(int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices3.ConnectProject(int nProjectHandle, global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, bool bOmitExternals, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::PELTELOR.ElreVia.SubversionIntegration.ISvnConflictsInfo global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices5.GetSvnConflictsInfo(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId id, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::PELTELOR.ElreVia.SubversionIntegration.ISvnConflictsInfo global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices5.GetSvnConflictsInfo(int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices6.ChangeLocation(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId id, string stNewLocation, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices6.CheckLocation(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId id, string stNewLocation, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices6.Revert(global::System.Collections.Generic.IEnumerable<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> objectIds, global::PELTELOR.ElreVia.SubversionIntegration.SvnDepth depth, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::System.Windows.Forms.DialogResult global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices7.VerifySelection(global::PELTELOR.ElreVia.RevisionControlHooks.RcsSelectionVerificationAction action, global::System.Collections.Generic.IEnumerable<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> userWantsToSelect, global::System.Collections.Generic.IEnumerable<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> userWantsToDeSelect, global::System.Collections.Generic.IEnumerable<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> selectedBeforeUserChange, ref global::PELTELOR.ElreVia.SubversionIntegration.ISvnSelectionVerificationUrlAndRevisionData urlsAndRevisions, out global::System.Collections.Generic.ICollection<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> finalSelection, out global::System.Collections.Generic.ICollection<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> addedByHooks, out global::System.Collections.Generic.ICollection<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> removedByHooks, out global::PELTELOR.ElreVia.RevisionControlHooks.IRcsSelectionVerificationArgs args) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices8.Revert(global::System.Collections.Generic.IEnumerable<global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId> objectIds, bool bReleaseLocks, global::PELTELOR.ElreVia.SubversionIntegration.SvnDepth depth, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        int global::PELTELOR.ElreVia.SubversionIntegration.ISvnProjectServices9.GetProjectAtRevision(global::System.Guid objectRevisionContext, int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();

        #endregion
    }
}
