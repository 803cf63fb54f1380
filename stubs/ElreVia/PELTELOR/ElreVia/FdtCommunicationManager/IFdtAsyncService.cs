// Stand-in of the host (IDE core) type IFdtAsyncService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>Sends FDT services to a controller over its online device; the results come through the services' callbacks.</summary>
    public interface IFdtAsyncService
    {
        bool SendAsyncService(IOnlineDevice onlineDevice, IFdtService fdtservice);

        IFdtService CreateService(uint uiModuleID, uint uiModuleInstance, Guid guidReferenceNumber, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, AsyncCallback ServiceEndCallback);

        IFdtService CreateService(uint uiModuleID, uint uiModuleInstance, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, AsyncCallback ServiceEndCallback);

        void CloseService();
    }
}
