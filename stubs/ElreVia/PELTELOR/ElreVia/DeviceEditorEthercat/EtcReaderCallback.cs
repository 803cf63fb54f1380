// Stand-in of the host (IDE core) type EtcReaderCallback: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>Reads the answer of an EtherCAT online service; false when the answer is not taken.</summary>
    public delegate bool EtcReaderCallback(IServiceTagReader reader, IETCOnlineService etcService);
}
