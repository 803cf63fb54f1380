// Stand-in of the host (IDE core) type IVarAdapter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>An adapter of a host connector that takes a variable number of devices.</summary>
    public interface IVarAdapter
    {
        /// <summary>How many devices the adapter takes at most.</summary>
        int MaxDevices { get; }
    }
}
