// Stand-in of the host (IDE core) type IFdtService: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>One FDT service sent to the controller: its request, callbacks and result.</summary>
    public interface IFdtService
    {
        uint ModuleID { get; }

        uint ModuleInstance { get; }

        Guid ReferenceNumber { get; }

        FdtServiceTypes ServiceType { get; }

        AsyncCallback ServiceEndCallback { get; }

        FdtWriterCallback WriterCallback { get; }

        object FieldbusService { get; set; }

        FdtReaderCallback ReaderCallback { get; }

        FdtServiceResults ServiceResult { get; set; }
    }
}
