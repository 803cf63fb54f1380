// Missing vendor code (namespace MemoryConsumption), written for this build with only the members that part 195 uses;
// not the vendor's own file. Compiled into 195_MemoryConsumption.
using PELTELOR.ElreVia.Core.Device;

namespace MemoryConsumption
{
    /// <summary>
    /// A plug-in's say on which controllers get the memory-consumption feature; every implementation is found by the
    /// component model.
    /// </summary>
    public interface IMemoryConsumptionConstraint
    {
        bool ShouldEnableMemoryConsumptionFeature(IDeviceIdentification plcDeviceIdentification);
    }
}
