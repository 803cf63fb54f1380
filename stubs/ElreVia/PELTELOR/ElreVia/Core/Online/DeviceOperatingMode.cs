// Stand-in of the host (IDE core) type DeviceOperatingMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The operating mode of a controller.</summary>
    public enum DeviceOperatingMode
    {
        /// <summary>The controller does not tell it.</summary>
        DOM_UNKNOWN,
        DOM_RUN,
        DOM_STOP,
        DOM_DEBUG,
        DOM_LOCKED
    }
}
