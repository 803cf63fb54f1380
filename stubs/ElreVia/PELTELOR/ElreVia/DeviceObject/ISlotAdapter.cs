// Stand-in of the host (IDE core) type ISlotAdapter: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>An adapter of a host connector with a fixed number of slots.</summary>
    public interface ISlotAdapter
    {
        /// <summary>How many slots (modules) the adapter has.</summary>
        int ModulesCount { get; }

        /// <summary>Whether a slot may stay empty.</summary>
        bool AllowEmptySlot { get; }

        /// <summary>The device put into the slot by default, or null when there is none.</summary>
        IDeviceIdentification GetDefaultDevice(int nSlot);
    }
}
