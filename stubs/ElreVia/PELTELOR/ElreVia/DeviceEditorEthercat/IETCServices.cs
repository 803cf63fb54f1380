// Stand-in of the host (IDE core) type IETCServices: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>Sends EtherCAT online services to a slave (implemented by the parts).</summary>
    public interface IETCServices
    {
        Guid MasterGuid { get; set; }
        Guid SlaveGuid { get; set; }
        ushort SlaveAddress { get; set; }
        void CloseService();
        bool SendETCService(ETCOnlineServiceType serviceType, object service, EtcWriterCallback writercallback, EtcReaderCallback readercallback, AsyncCallback ServiceEndCallback);
        bool SendAsyncService(IETCOnlineService etcservice);
    }
}
