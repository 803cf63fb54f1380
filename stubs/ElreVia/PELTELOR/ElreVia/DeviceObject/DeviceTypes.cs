// Stand-in of the host (IDE core) type DeviceTypes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Device types the host names (the numbers of device descriptions' types). The number is this build's own.</summary>
    public static class DeviceTypes
    {
        /// <summary>A master module: a module that is the master of a fieldbus below it.</summary>
        public const int MasterModule = 8;
    }
}
