// Stand-in of the host (IDE core) type EtcWriterCallback: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>Writes the request data of an EtherCAT online service.</summary>
    public delegate void EtcWriterCallback(IDataNodeWriter writer, IETCOnlineService etcService);
}
