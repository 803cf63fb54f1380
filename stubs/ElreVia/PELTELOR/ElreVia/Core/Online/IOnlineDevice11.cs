// Stand-in of the host (IDE core) type IOnlineDevice11: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A controller connection that tells the target it is connected to.</summary>
    public interface IOnlineDevice11 : IOnlineDevice10, IOnlineDevice6, IOnlineDevice4
    {
        IDeviceIdentification GetTargetIdent(out string stTargetName, out string stVendorName, out string stNodeName);

        /// <summary>Disconnects at once, without asking the applications.</summary>
        void ForceDisconnect();
    }
}
