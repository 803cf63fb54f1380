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

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

        /// <summary>True when the project has the auxiliary file entry (a named blob saved with it).</summary>
        bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName);

        /// <summary>Copies the auxiliary file entry into the stream; throws when the project has none of the name.</summary>
        void GetAuxiliaryFileEntry(int nProjectHandle, string stName, System.IO.Stream stream);

        /// <summary>Stores the stream's content (from its start) as the auxiliary file entry; null removes the entry.</summary>
        void PutAuxiliaryFileEntry(int nProjectHandle, string stName, System.IO.Stream stream);
    }
}
