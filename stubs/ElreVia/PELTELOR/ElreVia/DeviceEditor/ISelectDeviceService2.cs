// Stand-in of the host (IDE core) type ISelectDeviceService2: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>The dialog that lets the user pick a controller on a gateway (all three outputs null: cancelled).</summary>
    public interface ISelectDeviceService2
    {
        void Invoke(IWin32Window owner, out string stGateway, out IDeviceAddress address, out IDeviceIdentification deviceIdentification);
    }
}
