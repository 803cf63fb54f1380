// Stand-in of the host (IDE core) type IRequiredLib: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A library that a driver needs.</summary>
    public interface IRequiredLib
    {
        string LibName { get; }

        string Vendor { get; }

        string Version { get; }

        /// <summary>The function block instances the library needs.</summary>
        IFbInstanceList FbInstances { get; }
    }
}
