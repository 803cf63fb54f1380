// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace NextoSet
{
    /// <summary>All definitions of one tag type acting as one set.</summary>
    public interface INextoSet
    {
        IList<INextoTag> Tags { get; }

        INextoSetLooks Looks { get; }

        INextoSetService Service { get; }

        IMetaObjectStub GetTargetDeviceFrom(IMetaObjectStub referenceStub);

        IMetaObjectStub GetBusDeviceFrom(IMetaObjectStub referenceStub);

        IMetaObjectStub GetCpuDeviceFrom(IMetaObjectStub referenceStub);

        IEnumerable<IMetaObjectStub> GetModulesFrom(IMetaObjectStub referenceStub);
    }
}
