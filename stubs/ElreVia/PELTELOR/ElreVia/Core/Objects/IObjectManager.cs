// Stand-in of the host (IDE core) type IObjectManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The objects of the open projects. (Members are added as parts need them.)</summary>
    public interface IObjectManager
    {
        /// <summary>Adds the object under the parent (Guid.Empty: top level) at the index (-1: at the end); returns its guid.</summary>
        Guid AddObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName, int nIndex);

        bool ExistsObject(int nProjectHandle, Guid objectGuid);

        /// <summary>Loads the objects of the project that are loaded on demand only (when not loaded yet).</summary>
        void FinishLoadProject(int nProjectHandle);

        /// <summary>Whether the project is loaded completely; <paramref name="nModulesLoading"/> counts the modules still loading.</summary>
        bool IsLoadProjectFinished(int nProjectHandle, out int nModulesLoading);

        /// <summary>The number of objects of the project.</summary>
        int GetObjectCount(int nProjectHandle);

        /// <summary>The object is loaded (not only its stub).</summary>
        bool IsObjectLoaded(int nProjectHandle, System.Guid objectGuid);

        /// <summary>When the project last changed.</summary>
        System.DateTime GetLastChange(int nProjectHandle);

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

        /// <summary>The object to change; hand it back with <see cref="SetObject"/>.</summary>
        IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);

        /// <summary>Stores the changed object (got by <see cref="GetObjectToModify"/>); <paramref name="store"/> ends the modification.</summary>
        void SetObject(IMetaObject metaObject, bool store, object nPositionInHistory = null);

        /// <summary>Adds the object at the end of the parent's children.</summary>
        Guid AddObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName);

        /// <summary>The guids of all objects of the project.</summary>
        Guid[] GetAllObjects(int nProjectHandle);

        /// <summary>The guids of the objects of the project with the name.</summary>
        Guid[] GetAllObjects(int nProjectHandle, string stName);

        /// <summary>The guids of the objects the path names: the last part is the object's name, the parts before it the names of its nearest parents.</summary>
        Guid[] GetAllObjects(int nProjectHandle, string[] astPath);

        /// <summary>The name, or the name with "_1", "_2", ..., that no object of the namespace in the project has yet.</summary>
        string GetUniqueName(int nProjectHandle, Guid parentGuid, Guid namespaceGuid, string stBaseName, out Guid parentObjectGuid);

        void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName);

        /// <summary>The undo manager of the project.</summary>
        IUndoManager GetUndoManager(int nProjectHandle);

        IProjectStructure GetProjectStructure(int nProjectHandle);

        /// <summary>Raised before a project is saved; a handler may cancel the save.</summary>
        event ProjectSavingEventHandler ProjectSaving;

        /// <summary>Raised before a project file is loaded; a handler may cancel the load.</summary>
        event ProjectLoadingEventHandler ProjectLoading;

        event ObjectAddingEventHandler ObjectAdding;

        event ObjectEventHandler ObjectAdded;

        /// <summary>Raised after an object was loaded (read from the project file when the project is opened).</summary>
        event ObjectEventHandler ObjectLoaded;

        event ObjectModifiedEventHandler ObjectModified;

        event ObjectCancelEventHandler ObjectRemoving;

        /// <summary>Raised before an object is renamed; a handler may cancel (the reason is thrown).</summary>
        event ObjectRenamingEventHandler ObjectRenaming;

        event ObjectRemovedEventHandler ObjectRemoved;

        event ObjectRenamedEventHandler ObjectRenamed;

        event ProjectClosingEventHandler ProjectClosing;

        event ProjectClosedEventHandler ProjectClosed;

        event ProjectCreatedEventHandler ProjectCreated;

        event ProjectLoadedEventHandler ProjectLoaded;

        event ProjectDirtyChangedEventHandler ProjectDirtyChanged;

        event ProjectSavedEventHandler ProjectSaved;

        /// <summary>Removes the object and the objects below it.</summary>
        void RemoveObject(int nProjectHandle, Guid objectGuid);

        /// <summary>The name of the object with the names of its parents in front, separated by dots.</summary>
        string GetFullName(int nProjectHandle, Guid objectGuid);

        /// <summary>The names of the object and its parents, outermost first, joined by dots.</summary>
        string GetDottedFullName(int nProjectHandle, Guid objectGuid);

        IObjectFactoryManager ObjectFactoryManager { get; }

        /// <summary>The structured view (e.g. the devices' view) of the project, by the type guid of its navigator.</summary>
        IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid);

        /// <summary>True when the project has the auxiliary file entry (a named blob saved with it).</summary>
        /// <summary>Loads a project from a stream (not as the primary project); returns its handle.</summary>
        int LoadProject(System.IO.Stream stream, string stFileName, string stTempFolder);

        bool ExistsProject(int nProjectHandle);

        void CloseProject(int nProjectHandle);

        bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName);

        /// <summary>The names of the project's auxiliary file entries.</summary>
        string[] GetAuxiliaryFileEntries(int nProjectHandle);

        /// <summary>Writes the project's file content into the stream (the file name is only a label).</summary>
        void SaveProject(int nProjectHandle, System.IO.Stream stream, string stFileName);

        /// <summary>Copies the auxiliary file entry into the stream; throws when the project has none of the name.</summary>
        void GetAuxiliaryFileEntry(int nProjectHandle, string stName, System.IO.Stream stream);

        /// <summary>Stores the stream's content (from its start) as the auxiliary file entry; null removes the entry.</summary>
        void PutAuxiliaryFileEntry(int nProjectHandle, string stName, System.IO.Stream stream);
    }
}
