// Stand-in of the host (IDE core) type IAdditionalModules: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>An object that adds modules to the I/O configuration of its device.</summary>
    public interface IAdditionalModules
    {
        IEnumerable<IAdditionalModuleData> AdditionalModules { get; }
    }
}
