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

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);
    }
}
