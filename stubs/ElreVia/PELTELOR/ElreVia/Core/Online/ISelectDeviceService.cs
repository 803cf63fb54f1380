// Stand-in of the host (IDE core) type ISelectDeviceService: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Lets the user pick a controller on the network (the host's "select device" dialog).</summary>
    public interface ISelectDeviceService
    {
        /// <summary>
        /// Lets the user pick a controller; on cancel, <paramref name="stGateway"/> is empty and the
        /// other outputs are null.
        /// </summary>
        void Invoke(IWin32Window owner, out string stGateway, out ITargetDescription2 targetDescription, out IDeviceIdentification deviceIdentification);
    }
}
