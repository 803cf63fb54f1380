// Stand-in of the host (IDE core) type IETCOnlineService: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>One EtherCAT online service request (implemented by the parts).</summary>
    public interface IETCOnlineService
    {
        IETCServices EtcService { get; }
        uint ModuleInstance { get; set; }
        ushort SlaveAddress { get; set; }
        ETCOnlineServiceType ServiceType { get; set; }
        object Service { get; set; }
        Guid ReferenceNumber { get; set; }
        EtcWriterCallback WriterCallback { get; set; }
        EtcReaderCallback ReaderCallback { get; set; }
        AsyncCallback ServiceEndCallback { get; set; }
    }
}
