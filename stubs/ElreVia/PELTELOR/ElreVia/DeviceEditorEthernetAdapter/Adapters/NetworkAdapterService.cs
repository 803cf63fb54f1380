// Stand-in of the host (IDE core) type NetworkAdapterService: a plain replacement so the parts compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorEthernetAdapter.Adapters
{
    /// <summary>
    /// The Ethernet adapter editor's source of the controller's network adapters. The stand-in has
    /// no controller to ask, so it is given the adapters the controller reports.
    /// </summary>
    public class NetworkAdapterService
    {
        readonly IOnlineDevice _onlineDevice;
        readonly List<IAdapterInfo> _adapters;

        public NetworkAdapterService(IOnlineDevice onlineDevice, IEnumerable<IAdapterInfo> adapters)
        {
            _onlineDevice = onlineDevice;
            _adapters = new List<IAdapterInfo>(adapters);
        }

        /// <summary>A new list of the adapters the editor shows.</summary>
        public IList GetAdapterInfo()
        {
            return new ArrayList(_adapters);
        }
    }
}
