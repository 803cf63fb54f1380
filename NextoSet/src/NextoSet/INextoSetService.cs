// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace NextoSet
{
    /// <summary>Lists the processors that fit a controller.</summary>
    public interface INextoSetService
    {
        IEnumerable<IDeviceIdentification> GetAllCpus(IDeviceIdentification targetIdentification, TargetCpuFeatures expectedFeatures);
    }
}
