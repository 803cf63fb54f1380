// Stand-in of the host (IDE core) type ObjectManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The object manager of the stand-in host (a system instance): the objects of the projects held
    /// in memory as a tree per project handle. The handlers of its events are called one by one: one that fails is
    /// reported and the operation goes on (see <see cref="EventHandlerCalls"/>); a handler refuses a change only
    /// through its event's cancel, but for ProjectLoading, where a failing handler stops the load.
    /// </summary>
    [TypeGuid("{5C1E7A93-2B4D-4F86-9E03-7D6A1B8C4F25}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectManager")]
    public class ObjectManager : IObjectManager8, IObjectManager21, IObjectManager14, ISystemInstanceRequiresInitialization
    {
        /// <summary>While the program starts, once all system instances are there: the loaded object factories are made (those that start helpers of their own start them then).</summary>
        public void OnAllSystemInstancesAvailable()
        {
            _ = _objectFactoryManager.Factories;
        }

        readonly Dictionary<int, Dictionary<Guid, MetaObject>> _projects = new Dictionary<int, Dictionary<Guid, MetaObject>>();

        public Guid AddObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            return AddObject(nProjectHandle, parentGuid, objectGuid, obj, stName, nIndex, true);
        }

        /// <summary>Adds the object without asking the ObjectAdding handlers or the place rules (see CheckParent).</summary>
        public Guid AddObjectUnchecked(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            return AddObject(nProjectHandle, parentGuid, objectGuid, obj, stName, nIndex, false);
        }

        /// <summary>
        /// Puts an object read from a project file in its place with its properties: no add (no place rules, no ObjectAdding
        /// or ObjectAdded, no property modifying).
        /// </summary>
        internal void LoadObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName, IObjectProperty[] properties)
        {
            AddObject(nProjectHandle, parentGuid, objectGuid, obj, stName, -1, false, false);
            Get(nProjectHandle, objectGuid).LoadProperties(properties);
        }

        Guid AddObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName, int nIndex, bool bCheck, bool bAdded = true)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (objectGuid == Guid.Empty)
                objectGuid = Guid.NewGuid();
            if (bCheck)
            {
                CheckParent(nProjectHandle, parentGuid, obj, stName);
                var adding = new ObjectAddingEventArgs4(nProjectHandle, parentGuid, obj, stName, null);
                EventHandlerCalls.Raise(ObjectAdding, "ObjectAdding", handler => handler(this, adding));
                if (adding.CancelException != null)
                    throw adding.CancelException;
            }
            lock (_projects)
            {
                Dictionary<Guid, MetaObject> objects;
                if (!_projects.TryGetValue(nProjectHandle, out objects))
                    _projects.Add(nProjectHandle, objects = new Dictionary<Guid, MetaObject>());
                if (objects.ContainsKey(objectGuid))
                    throw new ArgumentException(string.Format("The object {0} exists already.", objectGuid), "objectGuid");
                MetaObject parent = null;
                if (parentGuid != Guid.Empty && !objects.TryGetValue(parentGuid, out parent))
                    throw new ArgumentException(string.Format("The parent object {0} does not exist.", parentGuid), "parentGuid");
                var metaObject = new MetaObject(this, nProjectHandle, objectGuid, parentGuid, stName, obj);
                objects.Add(objectGuid, metaObject);
                if (parent != null)
                {
                    if (nIndex < 0 || nIndex > parent.Children.Count)
                        parent.Children.Add(objectGuid);
                    else
                        parent.Children.Insert(nIndex, objectGuid);
                }
                obj.MetaObject = metaObject;
            }
            Structure(nProjectHandle).RaiseChanged(PSChangeAction.Add, objectGuid);
            if (bAdded)
            {
                var added = new ObjectAddedEventArgs2(nProjectHandle, objectGuid, nIndex, null, false);
                EventHandlerCalls.Raise(ObjectAdded, "ObjectAdded", handler => handler(this, added));
            }
            return objectGuid;
        }

        /// <summary>
        /// Refuses (AddObjectConstraintException) an object that may not be added below the existing parent (Guid.Empty: at
        /// the top), as the object's AcceptsParentObject (at the top its AcceptsTopLevel), the parent's AcceptsChildObject or
        /// a loaded relationship check provider that handles it tells.
        /// </summary>
        void CheckParent(int nProjectHandle, Guid parentGuid, IObject obj, string stName)
        {
            MetaObject parent = Find(nProjectHandle, parentGuid);
            if (parentGuid != Guid.Empty && parent == null)
                return;
            IObject parentObject = parent?.Object;
            bool bAcceptable = parentObject == null ? obj.AcceptsTopLevel(nProjectHandle) : obj.AcceptsParentObject(parentObject) && parentObject.AcceptsChildObject(obj.GetType());
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IObjectRelationshipCheckProvider).FullName))
            {
                if (!bAcceptable)
                    break;
                var provider = ComponentManager.Singleton.TryCreateInstance<IObjectRelationshipCheckProvider>(guid);
                if (provider == null)
                    continue;
                provider.CheckParentObjectAcceptance(nProjectHandle, obj, parentObject, out bool bHandled, out bool bProviderAcceptable);
                bAcceptable = !bHandled || bProviderAcceptable;
            }
            if (!bAcceptable)
                throw new AddObjectConstraintException(string.Format("The object '{0}' may not be added {1}.", stName, parent == null ? "at the top of the project" : "below '" + parent.Name + "'"));
        }

        public bool ExistsObject(int nProjectHandle, Guid objectGuid)
        {
            return Find(nProjectHandle, objectGuid) != null;
        }

        /// <summary>The stand-in's project files keep no shared string and schema tables: null.</summary>
        public ISharedDataStorage GetSharedDataStorage(int nProjectHandle)
        {
            return null;
        }

        /// <summary>The stand-in holds every object of a project in memory from the start: nothing is left to load.</summary>
        public void FinishLoadProject(int nProjectHandle)
        {
        }

        /// <summary>
        /// Makes the next save store the project in the newest storage format; the stand-in writes every project in
        /// its one format, so only the handle is checked (an unknown one throws).
        /// </summary>
        public void ForceUpgradeStorageProfile(int nProjectHandle)
        {
            if (!ExistsProject(nProjectHandle))
                throw new ArgumentException(string.Format("No project with handle {0} is open.", nProjectHandle), "nProjectHandle");
        }

        /// <summary>Always finished, with no module loading (see <see cref="FinishLoadProject"/>).</summary>
        public bool IsLoadProjectFinished(int nProjectHandle, out int nModulesLoading)
        {
            nModulesLoading = 0;
            return true;
        }

        public int GetObjectCount(int nProjectHandle)
        {
            return GetAllObjects(nProjectHandle).Length;
        }

        /// <summary>The stand-in keeps every object in memory: each existing object is loaded.</summary>
        public bool IsObjectLoaded(int nProjectHandle, Guid objectGuid)
        {
            return ExistsObject(nProjectHandle, objectGuid);
        }

        public DateTime GetLastChange(int nProjectHandle)
        {
            return Structure(nProjectHandle).LastChange;
        }

        public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
        {
            return Get(nProjectHandle, objectGuid);
        }

        public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
        {
            return Get(nProjectHandle, objectGuid);
        }

        /// <summary>
        /// The stand-in holds one copy of each object: the object to change is the object itself. The
        /// ObjectModificationRequested handlers may cancel (their reason is thrown); then ObjectModifying is raised.
        /// </summary>
        public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
        {
            MetaObject metaObject = Get(nProjectHandle, objectGuid);
            var request = new ObjectCancelEventArgs(nProjectHandle, objectGuid);
            EventHandlerCalls.Raise(ObjectModificationRequested, "ObjectModificationRequested", handler => handler(this, request));
            if (request.CancelReason != null)
                throw request.CancelReason;
            var modifying = new ObjectEventArgs(nProjectHandle, objectGuid);
            EventHandlerCalls.Raise(ObjectModifying, "ObjectModifying", handler => handler(this, modifying));
            metaObject.IsToModify = true;
            return metaObject;
        }

        public bool IsObjectToModify(IMetaObject metaObject)
        {
            MetaObject standIn = metaObject as MetaObject;
            return standIn != null && standIn.IsToModify;
        }

        /// <summary>
        /// The changes are already in the object held in memory; the object must still exist. A stored change raises
        /// ObjectModified, its editor the hint (the editor or code that made the change; null: code).
        /// </summary>
        public void SetObject(IMetaObject metaObject, bool bUnlock, object hint)
        {
            if (metaObject == null)
                throw new ArgumentNullException("metaObject");
            Get(metaObject.ProjectHandle, metaObject.ObjectGuid).IsToModify = false;
            if (!bUnlock)
                return;
            var modified = new ObjectModifiedEventArgs(metaObject.ProjectHandle, metaObject.ObjectGuid, hint);
            EventHandlerCalls.Raise(ObjectModified, "ObjectModified", handler => handler(this, modified));
        }

        internal Guid[] GetSubObjectGuids(int nProjectHandle, Guid objectGuid)
        {
            lock (_projects)
            {
                MetaObject metaObject = Find(nProjectHandle, objectGuid);
                return metaObject == null ? new Guid[0] : metaObject.Children.ToArray();
            }
        }

        internal int GetIndex(int nProjectHandle, Guid objectGuid, Guid parentGuid)
        {
            lock (_projects)
            {
                MetaObject parent = parentGuid == Guid.Empty ? null : Find(nProjectHandle, parentGuid);
                return parent == null ? -1 : parent.Children.IndexOf(objectGuid);
            }
        }

        readonly Dictionary<int, Dictionary<string, byte[]>> _auxiliaryFileEntries = new Dictionary<int, Dictionary<string, byte[]>>();

        public bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName)
        {
            lock (_auxiliaryFileEntries)
            {
                Dictionary<string, byte[]> entries;
                return _auxiliaryFileEntries.TryGetValue(nProjectHandle, out entries) && entries.ContainsKey(stName);
            }
        }

        public void GetAuxiliaryFileEntry(int nProjectHandle, string stName, System.IO.Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            byte[] data;
            lock (_auxiliaryFileEntries)
            {
                Dictionary<string, byte[]> entries;
                if (!_auxiliaryFileEntries.TryGetValue(nProjectHandle, out entries) || !entries.TryGetValue(stName, out data))
                    throw new ArgumentException(string.Format("Project {0} has no auxiliary file entry '{1}'.", nProjectHandle, stName), "stName");
            }
            stream.Write(data, 0, data.Length);
        }

        public void PutAuxiliaryFileEntry(int nProjectHandle, string stName, System.IO.Stream stream)
        {
            byte[] data = null;
            if (stream != null)
            {
                var buffer = new System.IO.MemoryStream();
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                stream.CopyTo(buffer);
                data = buffer.ToArray();
            }
            lock (_auxiliaryFileEntries)
            {
                Dictionary<string, byte[]> entries;
                if (!_auxiliaryFileEntries.TryGetValue(nProjectHandle, out entries))
                    _auxiliaryFileEntries.Add(nProjectHandle, entries = new Dictionary<string, byte[]>());
                if (data == null)
                    entries.Remove(stName);
                else
                    entries[stName] = data;
            }
        }

        /// <summary>The namespace of the devices' names.</summary>
        internal static readonly Guid DeviceNamespaceGuid = new Guid("{1ee21fdd-5562-44a0-a3ce-665d74916d50}");

        /// <summary>The namespace the POUs are named in (the guid parts give GetUniqueName for POU names).</summary>
        internal static readonly Guid PouNamespaceGuid = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        readonly Dictionary<int, ProjectStructure> _structures = new Dictionary<int, ProjectStructure>();
        readonly Dictionary<int, IUndoManager> _undoManagers = new Dictionary<int, IUndoManager>();

        public event ProjectSavingEventHandler ProjectSaving;

        public event ProjectLoadingEventHandler ProjectLoading;

        public Guid AddObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName)
        {
            return AddObject(nProjectHandle, parentGuid, objectGuid, obj, stName, -1);
        }

        public Guid[] GetAllObjects(int nProjectHandle)
        {
            lock (_projects)
            {
                Dictionary<Guid, MetaObject> objects;
                return _projects.TryGetValue(nProjectHandle, out objects) ? objects.Keys.ToArray() : new Guid[0];
            }
        }

        public Guid[] GetAllObjects(int nProjectHandle, string stName)
        {
            lock (_projects)
            {
                Dictionary<Guid, MetaObject> objects;
                return _projects.TryGetValue(nProjectHandle, out objects)
                    ? objects.Values.Where(m => string.Equals(m.Name, stName, StringComparison.OrdinalIgnoreCase)).Select(m => m.ObjectGuid).ToArray()
                    : new Guid[0];
            }
        }

        public Guid[] GetAllObjects(int nProjectHandle, string[] astPath)
        {
            lock (_projects)
            {
                return GetAllObjects(nProjectHandle, astPath[astPath.Length - 1]).Where(objectGuid =>
                {
                    MetaObject metaObject = Find(nProjectHandle, objectGuid);
                    for (int i = astPath.Length - 2; i >= 0; i--)
                    {
                        metaObject = Find(nProjectHandle, metaObject.ParentObjectGuid);
                        if (metaObject == null || !string.Equals(metaObject.Name, astPath[i], StringComparison.OrdinalIgnoreCase))
                            return false;
                    }
                    return true;
                }).ToArray();
            }
        }

        public string GetUniqueName(int nProjectHandle, Guid parentGuid, Guid namespaceGuid, string stBaseName, out Guid parentObjectGuid)
        {
            parentObjectGuid = parentGuid;
            for (int i = 0; ; i++)
            {
                string stName = i == 0 ? stBaseName : stBaseName + "_" + i;
                if (!GetAllObjects(nProjectHandle, stName).Any(g => Get(nProjectHandle, g).Namespace == namespaceGuid))
                    return stName;
            }
        }

        public void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName)
        {
            if (string.IsNullOrEmpty(stNewName))
                throw new ArgumentNullException("stNewName");
            var renaming = new ObjectRenamingEventArgs(nProjectHandle, objectGuid, stNewName);
            EventHandlerCalls.Raise(ObjectRenaming, "ObjectRenaming", handler => handler(this, renaming));
            if (renaming.CancelReason != null)
                throw renaming.CancelReason;
            string stOldName;
            lock (_projects)
            {
                MetaObject metaObject = Get(nProjectHandle, objectGuid);
                stOldName = metaObject.Name;
                metaObject.Name = stNewName;
            }
            Structure(nProjectHandle).RaiseChanged(PSChangeAction.Rename, objectGuid);
            var renamed = new ObjectRenamedEventArgs(nProjectHandle, objectGuid, stOldName, stNewName);
            EventHandlerCalls.Raise(ObjectRenamed, "ObjectRenamed", handler => handler(this, renamed));
        }

        /// <summary>The undo manager of the project: an instance of the loaded plug-in type that implements IUndoManager.</summary>
        public IUndoManager GetUndoManager(int nProjectHandle)
        {
            lock (_undoManagers)
            {
                IUndoManager undoManager;
                if (!_undoManagers.TryGetValue(nProjectHandle, out undoManager))
                {
                    Guid type = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IUndoManager).FullName).FirstOrDefault();
                    if (type == Guid.Empty)
                        throw new InvalidOperationException("No undo manager is loaded.");
                    undoManager = ComponentManager.Singleton.CreateInstance<IUndoManager>(type);
                    _undoManagers.Add(nProjectHandle, undoManager);
                }
                return undoManager;
            }
        }

        public IProjectStructure GetProjectStructure(int nProjectHandle)
        {
            return Structure(nProjectHandle);
        }

        ProjectStructure Structure(int nProjectHandle)
        {
            lock (_structures)
            {
                ProjectStructure structure;
                if (!_structures.TryGetValue(nProjectHandle, out structure))
                    _structures.Add(nProjectHandle, structure = new ProjectStructure(this, nProjectHandle));
                return structure;
            }
        }

        /// <summary>Name of the entries of the auxiliary file entries in a project file of the stand-in (a zip archive).</summary>
        internal const string AUXILIARY_FOLDER = "AuxiliaryFileEntries/";

        /// <summary>
        /// Saves the project to its file: the stand-in's project file is a zip archive of the
        /// project's auxiliary file entries. ProjectSaving handlers may cancel: then their reason is thrown.
        /// </summary>
        internal void SaveProject(int nProjectHandle, string stPath)
        {
            var content = new System.IO.MemoryStream();
            SaveProject(nProjectHandle, content, stPath);
            System.IO.File.WriteAllBytes(stPath, content.ToArray());
            var saved = new ProjectSavedEventArgs(nProjectHandle);
            EventHandlerCalls.Raise(ProjectSaved, "ProjectSaved", handler => handler(this, saved));
        }

        public string[] GetAuxiliaryFileEntries(int nProjectHandle)
        {
            lock (_auxiliaryFileEntries)
            {
                Dictionary<string, byte[]> entries;
                return _auxiliaryFileEntries.TryGetValue(nProjectHandle, out entries) ? entries.Keys.ToArray() : new string[0];
            }
        }

        /// <summary>Writes the project file (a zip of the auxiliary file entries and the archivable objects, see ProjectFileObjects) into the stream, which stays open.</summary>
        public void SaveProject(int nProjectHandle, System.IO.Stream stream, string stFileName)
        {
            var e = new ProjectSavingEventArgs(nProjectHandle);
            EventHandlerCalls.Raise(ProjectSaving, "ProjectSaving", handler => handler(this, e));
            if (e.CancellationReason != null)
                throw e.CancellationReason;
            Dictionary<string, byte[]> entries;
            lock (_auxiliaryFileEntries)
            {
                _auxiliaryFileEntries.TryGetValue(nProjectHandle, out entries);
                entries = entries == null ? new Dictionary<string, byte[]>() : new Dictionary<string, byte[]>(entries);
            }
            using (var archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                foreach (var entry in entries)
                {
                    using (var entryStream = archive.CreateEntry(AUXILIARY_FOLDER + entry.Key).Open())
                        entryStream.Write(entry.Value, 0, entry.Value.Length);
                }
                ProjectFileObjects.Write(this, nProjectHandle, archive);
            }
        }

        /// <summary>
        /// Reads a project file into the project (its auxiliary file entries and objects) after asking the
        /// ProjectLoading handlers, which may cancel: then their reason is thrown. Then ProjectLoaded is raised (the
        /// caller raises ProjectLoadFinished, see <see cref="RaiseProjectLoadFinished"/>).
        /// </summary>
        internal void LoadProject(string stPath, Func<int> createProject)
        {
            using (var file = new System.IO.FileStream(stPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                var e = new ProjectLoadingEventArgs(file);
                // A handler that throws stops the load, as a cancel does: the checks on opening a project stay in force.
                ProjectLoading?.Invoke(this, e);
                if (e.CancellationReason != null)
                    throw e.CancellationReason;
                file.Seek(0, System.IO.SeekOrigin.Begin);
                int nProjectHandle = createProject();
                using (var archive = new System.IO.Compression.ZipArchive(file, System.IO.Compression.ZipArchiveMode.Read, true))
                {
                    foreach (var entry in archive.Entries.Where(en => en.FullName.StartsWith(AUXILIARY_FOLDER, StringComparison.Ordinal)))
                    {
                        using (var stream = entry.Open())
                        {
                            var buffer = new System.IO.MemoryStream();
                            stream.CopyTo(buffer);
                            PutAuxiliaryFileEntry(nProjectHandle, entry.FullName.Substring(AUXILIARY_FOLDER.Length), buffer);
                        }
                    }
                    ProjectFileObjects.Read(this, nProjectHandle, archive);
                }
                var loaded = new ProjectLoadedEventArgs(nProjectHandle);
                EventHandlerCalls.Raise(ProjectLoaded, "ProjectLoaded", handler => handler(this, loaded));
            }
        }

        /// <summary>Raised by the project manager when it has opened a project (after the switch when it is opened as the primary one).</summary>
        internal void RaiseProjectLoadFinished(int nProjectHandle)
        {
            var finished = new ProjectLoadFinishedEventArgs(nProjectHandle);
            EventHandlerCalls.Raise(ProjectLoadFinished, "ProjectLoadFinished", handler => handler(this, finished));
        }

        /// <summary>Tells that the object was read from the project file (ObjectLoaded, and NodeLoaded of the project's structure).</summary>
        internal void RaiseObjectLoaded(int nProjectHandle, Guid objectGuid)
        {
            var e = new ObjectEventArgs(nProjectHandle, objectGuid);
            EventHandlerCalls.Raise(ObjectLoaded, "ObjectLoaded", handler => handler(this, e));
            Structure(nProjectHandle).RaiseNodeLoaded(objectGuid);
        }

        /// <summary>Loads a project file's content from a stream into a new, non-primary project.</summary>
        public int LoadProject(System.IO.Stream stream, string stFileName, string stTempFolder)
        {
            string stPath = System.IO.Path.Combine(stTempFolder, System.IO.Path.GetFileName(string.IsNullOrEmpty(stFileName) ? "Loaded.project" : stFileName));
            using (var file = System.IO.File.Create(stPath))
                stream.CopyTo(file);
            return Core.SystemInstances.Engine.Projects.OpenProject(stPath).Handle;
        }

        public bool ExistsProject(int nProjectHandle)
        {
            return Core.SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle) != null;
        }

        public void CloseProject(int nProjectHandle)
        {
            Core.SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle)?.Close();
        }

        /// <summary>The stand-in's projects are all made with the active profile.</summary>
        public void GetProfile(int nProjectHandle, out Profile profile, out string stProfileName)
        {
            profile = ComponentManager.Singleton.ActiveProfile;
            stProfileName = ComponentManager.Singleton.ActiveProfileName;
        }

        /// <summary>The open project of the handle (a private member of the host's object manager, which 044 reads by name).</summary>
        Project GetProject(int nProjectHandle)
        {
            var project = Core.SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle) as Project;
            if (project == null)
                throw new InvalidProjectHandleException(nProjectHandle);
            return project;
        }

        public event ObjectAddingEventHandler ObjectAdding;

        public event ObjectEventHandler ObjectAdded;

        /// <summary>Raised for each object read from the project file when a project is opened.</summary>
        public event ObjectEventHandler ObjectLoaded;

        /// <summary>Raised when a changed object is stored (<see cref="SetObject"/>).</summary>
        public event ObjectModifiedEventHandler ObjectModified;

        public event ObjectCancelEventHandler ObjectRemoving;

        public event ObjectCancelEventHandler ObjectModificationRequested;

        public event ObjectEventHandler ObjectModifying;

        public event ObjectMovingEventHandler ObjectMoving;

        public event ObjectPropertyModifyingEventHandler ObjectPropertyModifying;

        /// <summary>Asks the ObjectPropertyModifying handlers before a property of the object changes; throws the reason of a cancel.</summary>
        internal void RaisePropertyModifying(int nProjectHandle, Guid objectGuid, Guid propertyGuid)
        {
            var e = new ObjectPropertyCancelEventArgs(nProjectHandle, objectGuid, propertyGuid);
            EventHandlerCalls.Raise(ObjectPropertyModifying, "ObjectPropertyModifying", handler => handler(this, e));
            if (e.CancelReason != null)
                throw e.CancelReason;
        }

        /// <summary>Raised before an object is renamed; a handler may cancel.</summary>
        public event ObjectRenamingEventHandler ObjectRenaming;

        public event ObjectRemovedEventHandler ObjectRemoved;

        public event ObjectRenamedEventHandler ObjectRenamed;

        public event ProjectClosingEventHandler ProjectClosing;

        public event ProjectClosedEventHandler ProjectClosed;

        /// <summary>Raised by the project manager when it has created a new project (not when it opens one).</summary>
        public event ProjectCreatedEventHandler ProjectCreated;

        internal void RaiseProjectCreated(int nProjectHandle)
        {
            var created = new ProjectCreatedEventArgs(nProjectHandle);
            EventHandlerCalls.Raise(ProjectCreated, "ProjectCreated", handler => handler(this, created));
        }

        /// <summary>Raised by the project manager before it creates a new project (not when it opens one).</summary>
        public event ProjectCreatingEventHandler ProjectCreating;

        internal void RaiseProjectCreating(string stPath)
        {
            var creating = new ProjectCreatingEventArgs(stPath);
            EventHandlerCalls.Raise(ProjectCreating, "ProjectCreating", handler => handler(this, creating));
        }

        /// <summary>Raised when a project file was read (after ObjectLoaded for each of its objects).</summary>
        public event ProjectLoadedEventHandler ProjectLoaded;

        /// <summary>Raised after ProjectLoaded when the opened project is set up (as the primary one, after the switch).</summary>
        public event ProjectLoadFinishedEventHandler ProjectLoadFinished;

        /// <summary>Raised when a project is marked as changed (ProjectDirtyState.SetDirty).</summary>
        public event ProjectDirtyChangedEventHandler ProjectDirtyChanged;

        internal void RaiseProjectDirtyChanged(int nProjectHandle, bool bDirty)
        {
            var e = new ProjectDirtyChangedEventArgs(nProjectHandle, bDirty);
            EventHandlerCalls.Raise(ProjectDirtyChanged, "ProjectDirtyChanged", handler => handler(this, e));
        }

        /// <summary>Raised when a project was saved to its file.</summary>
        public event ProjectSavedEventHandler ProjectSaved;

        /// <summary>Raised by the project manager around the closing of a project.</summary>
        internal void RaiseProjectClosing(int nProjectHandle)
        {
            var closing = new ProjectClosingEventArgs(nProjectHandle);
            EventHandlerCalls.Raise(ProjectClosing, "ProjectClosing", handler => handler(this, closing));
        }

        internal void RaiseProjectClosed(int nProjectHandle)
        {
            var closed = new ProjectClosedEventArgs(nProjectHandle);
            EventHandlerCalls.Raise(ProjectClosed, "ProjectClosed", handler => handler(this, closed));
        }

        /// <summary>Removes the object and those below it (a handler of ObjectRemoving may cancel: then nothing is removed).</summary>
        /// <summary>The stand-in asks no parent before removing an object: the same as <see cref="RemoveObject"/>.</summary>
        public void RemoveObjectWithoutParentCheck(int nProjectHandle, Guid objectGuid)
        {
            RemoveObject(nProjectHandle, objectGuid);
        }

        public void RemoveObject(int nProjectHandle, Guid objectGuid)
        {
            var cancel = new ObjectRemovingEventArgs(nProjectHandle, objectGuid);
            EventHandlerCalls.Raise(ObjectRemoving, "ObjectRemoving", handler => handler(this, cancel));
            if (cancel.CancelReason != null)
                throw cancel.CancelReason;
            MetaObject metaObject;
            lock (_projects)
            {
                metaObject = Get(nProjectHandle, objectGuid);
                foreach (Guid child in metaObject.Children.ToArray())
                    RemoveObject(nProjectHandle, child);
                Find(nProjectHandle, metaObject.ParentObjectGuid)?.Children.Remove(objectGuid);
                _projects[nProjectHandle].Remove(objectGuid);
            }
            Structure(nProjectHandle).RaiseChanged(PSChangeAction.Remove, objectGuid, metaObject);
            var removed = new ObjectRemovedEventArgs(nProjectHandle, objectGuid, metaObject);
            EventHandlerCalls.Raise(ObjectRemoved, "ObjectRemoved", handler => handler(this, removed));
        }

        /// <summary>Moves the object below the new parent (Guid.Empty: to the top) at the index (-1: at the end); an ObjectMoving handler may cancel.</summary>
        public void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentGuid, int nIndex)
        {
            var moving = new ObjectMovingEventArgs(nProjectHandle, objectGuid, newParentGuid);
            EventHandlerCalls.Raise(ObjectMoving, "ObjectMoving", handler => handler(this, moving));
            if (moving.CancelReason != null)
                throw moving.CancelReason;
            lock (_projects)
            {
                MetaObject metaObject = Get(nProjectHandle, objectGuid);
                MetaObject newParent = newParentGuid == Guid.Empty ? null : Get(nProjectHandle, newParentGuid);
                Find(nProjectHandle, metaObject.ParentObjectGuid)?.Children.Remove(objectGuid);
                metaObject.ParentObjectGuid = newParentGuid;
                if (newParent != null)
                {
                    if (nIndex < 0 || nIndex > newParent.Children.Count)
                        newParent.Children.Add(objectGuid);
                    else
                        newParent.Children.Insert(nIndex, objectGuid);
                }
            }
            Structure(nProjectHandle).RaiseChanged(PSChangeAction.Move, objectGuid);
        }

        public string GetFullName(int nProjectHandle, Guid objectGuid)
        {
            lock (_projects)
            {
                MetaObject metaObject = Get(nProjectHandle, objectGuid);
                string stName = metaObject.Name;
                for (MetaObject parent = Find(nProjectHandle, metaObject.ParentObjectGuid); parent != null; parent = Find(nProjectHandle, parent.ParentObjectGuid))
                    stName = parent.Name + "." + stName;
                return stName;
            }
        }

        public string GetDottedFullName(int nProjectHandle, Guid objectGuid)
        {
            return GetFullName(nProjectHandle, objectGuid);
        }

        readonly ObjectFactoryManager _objectFactoryManager = new ObjectFactoryManager();

        public IObjectFactoryManager ObjectFactoryManager
        {
            get { return _objectFactoryManager; }
        }

        /// <summary>The devices and the POUs view of the project (see StructuredView); any other view: the project's structure as it is.</summary>
        public IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid)
        {
            if (structuredViewGuid == StructuredView.GUID_DEVICES || structuredViewGuid == StructuredView.GUID_POUS)
                return Structure(nProjectHandle).View(structuredViewGuid);
            return Structure(nProjectHandle);
        }

        MetaObject Get(int nProjectHandle, Guid objectGuid)
        {
            MetaObject metaObject = Find(nProjectHandle, objectGuid);
            if (metaObject == null)
                throw new ArgumentException(string.Format("The object {0} does not exist in project {1}.", objectGuid, nProjectHandle), "objectGuid");
            return metaObject;
        }

        MetaObject Find(int nProjectHandle, Guid objectGuid)
        {
            lock (_projects)
            {
                Dictionary<Guid, MetaObject> objects;
                MetaObject metaObject;
                return _projects.TryGetValue(nProjectHandle, out objects) && objects.TryGetValue(objectGuid, out metaObject) ? metaObject : null;
            }
        }

        /// <summary>The type guid of the host's device object factory (its objects are made from the device's identification).</summary>
        static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>
        /// Writes the object: to the meta stream its name, guid, the guid of the factory that makes it again and its
        /// properties; to the object stream a device's identification (its factory makes it again from that), any other
        /// object with the archive writer of the guid.
        /// </summary>
        public void ExportObject(int nProjectHandle, Guid objectGuid, System.IO.Stream metaStream, System.IO.Stream objectStream, Guid archiveWriterGuid)
        {
            IMetaObject metaObject = GetObjectToRead(nProjectHandle, objectGuid);
            if (metaObject == null)
                throw new ArgumentException("The project holds no object " + objectGuid + ".", "objectGuid");
            IArchiveWriter writer = ComponentManager.Singleton.CreateInstance(archiveWriterGuid) as IArchiveWriter;
            if (writer == null)
                throw new ArgumentException("No archive writer has the type guid " + archiveWriterGuid + ".", "archiveWriterGuid");
            var device = metaObject.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject;
            var meta = new System.IO.BinaryWriter(metaStream, System.Text.Encoding.UTF8);
            meta.Write(metaObject.Name);
            meta.Write(objectGuid.ToByteArray());
            meta.Write((device != null ? GUID_DEVICEOBJECTFACTORY : Guid.Empty).ToByteArray());
            BinaryArchive.WriteValue(meta, metaObject.Properties);
            meta.Flush();
            if (device != null)
            {
                var obj = new System.IO.BinaryWriter(objectStream, System.Text.Encoding.UTF8);
                obj.Write(device.DeviceIdentification.Type);
                obj.Write(device.DeviceIdentification.Id ?? string.Empty);
                obj.Write(device.DeviceIdentification.Version ?? string.Empty);
                obj.Flush();
            }
            else
            {
                writer.Initialize(objectStream, System.Text.Encoding.UTF8);
                writer.Save(metaObject.Object);
            }
        }

        public void ImportObject(System.IO.Stream metaStream, System.IO.Stream objectStream, Guid archiveReaderGuid, ref Guid factoryGuid, ref Guid objectGuid, ref IObject objectInstance, ref string stName, ref IObjectProperty[] properties)
        {
            var meta = new System.IO.BinaryReader(metaStream, System.Text.Encoding.UTF8);
            stName = meta.ReadString();
            objectGuid = new Guid(meta.ReadBytes(16));
            factoryGuid = new Guid(meta.ReadBytes(16));
            properties = ((Array)BinaryArchive.ReadValue(meta)).Cast<IObjectProperty>().ToArray();
            if (factoryGuid == GUID_DEVICEOBJECTFACTORY)
            {
                var obj = new System.IO.BinaryReader(objectStream, System.Text.Encoding.UTF8);
                string[] identification = { obj.ReadInt32().ToString(System.Globalization.CultureInfo.InvariantCulture), obj.ReadString(), obj.ReadString() };
                objectInstance = ((IObjectFactory)ComponentManager.Singleton.CreateInstance(factoryGuid)).Create(identification);
                return;
            }
            IArchiveReader reader = ComponentManager.Singleton.CreateInstance(archiveReaderGuid) as IArchiveReader;
            if (reader == null)
                throw new ArgumentException("No archive reader has the type guid " + archiveReaderGuid + ".", "archiveReaderGuid");
            reader.Initialize(objectStream);
            objectInstance = (IObject)reader.Load();
        }
    }
}
