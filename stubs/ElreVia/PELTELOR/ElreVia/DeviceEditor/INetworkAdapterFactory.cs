// Stand-in of the host (IDE core) type INetworkAdapterFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>Lets the user choose a network adapter of a device (the columns shown are chosen first).</summary>
    public interface INetworkAdapterFactory
    {
        bool DisplayIPAddress { get; set; }
        bool DisplayDefaultGateway { get; set; }
        bool DisplaySubnetMask { get; set; }
        bool DisplayMAC { get; set; }
        IAdapterInfo GetAdapter(Guid deviceGuid, string stSelected, IWin32Window owner, out DialogResult dialogResult);
    }
}
