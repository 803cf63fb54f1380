// Stand-in of the host (IDE core) type ISelectDeviceService3: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The select-device service that can show only the controllers matching a device.</summary>
    public interface ISelectDeviceService3 : ISelectDeviceService
    {
        /// <summary>
        /// As Invoke, but browses through <paramref name="gateway"/> and offers only controllers
        /// that match <paramref name="filterDeviceId"/> (<paramref name="bFilterByType"/>: same type;
        /// <paramref name="bFilterById"/>: same id).
        /// </summary>
        void InvokeWithFilter(IWin32Window owner, out string stGateway, out ITargetDescription2 targetDescription, out IDeviceIdentification deviceIdentification,
            IDeviceIdentification filterDeviceId, IGateway gateway, bool bFilterByType, bool bFilterById);
    }
}
