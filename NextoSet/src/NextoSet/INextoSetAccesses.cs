// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace NextoSet
{
    /// <summary>Reaches the devices of a set below its controller (target) device.</summary>
    public interface INextoSetAccesses
    {
        IMetaObjectStub GetBusDevice(IMetaObjectStub plcStub);

        IMetaObjectStub GetCpuDevice(IMetaObjectStub plcStub);

        IEnumerable<IMetaObjectStub> GetModuleDevices(IMetaObjectStub plcStub);
    }
}
