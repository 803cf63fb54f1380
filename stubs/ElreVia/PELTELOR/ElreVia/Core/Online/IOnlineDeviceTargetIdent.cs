// Stand-in of the host (IDE core) type IOnlineDeviceTargetIdent: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A connected device that reports the identification of the target it is (a controller does).</summary>
    public interface IOnlineDeviceTargetIdent
    {
        /// <summary>The target's identification (type, id, version), with its name, vendor and version text.</summary>
        IDeviceIdentification GetTargetIdent(out string stTargetName, out string stTargetVendor, out string stTargetVersion);
    }
}
