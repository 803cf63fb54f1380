/*
 * Declares the option flags and result codes used when loading libraries, and two facades: one for
 * adding, removing and checking libraries on a library-manager object, and one for reading objects
 * of a project given its handle.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Each named option is its own bit, so options can be combined; None is zero and means no
    /// option is set.
    /// </summary>
    [Flags]
    public enum ELoadLibraryParameters
    {
        None,
        SystemLibrary = 0x0001,
        LinkAllContent = 0x0002,
        CalledFromRequiredLibraryProvider = 0x0004,
        PreventUseOfExistingPlaceholder = 0x0008
    }

    public enum EConsistencyResult
    {
        Inconsistent,
        Consistent,
        ExpectedFolderMissing,
        InvalidCache,
        OutdatedCache
    }

    internal enum EUnavailableReason
    {
        Undefined,
        NotInstalled,
        Incomplete,
        PlaceholderNotResolved
    }

    /// <summary>
    /// Every method receives the library-manager object it works on as an argument.
    /// </summary>
    public interface ILibManObjectFacade
    {
        void EnsureLibrariesLoaded(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject);
        void AddLibrary(IRequiredLibrary requiredLibrary, ILibManObject libManObject);
        void RemoveLibrary(IRequiredLibrary requiredLibrary, ILibManObject libManObject);
        IEnumerable<ITooOldPlaceholderResolution> CollectTooOldPlaceholderResolutions(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject);
    }

    /// <summary>
    /// Every lookup takes the project handle first, so an object GUID is always resolved within one
    /// given project.
    /// </summary>
    public interface IObjectMgrFacade
    {
        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);
        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);
        bool ExistsObject(int nProjectHandle, Guid objectGuid);
        IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind);
        List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent);
        List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind);
    }
}
