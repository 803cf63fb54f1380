// Stand-in of the host (IDE core) type IFdtIntegration5: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>The FDT integration with the parameter download of a device (and its children) and the installed DTMs.</summary>
    public interface IFdtIntegration5 : IFdtIntegration4
    {
        bool TriggerDtmParameterDownload(int nProjectHandle, Guid objectGuid, bool bDownloadChildren);

        /// <summary>The program identifiers of the DTMs installed as devices.</summary>
        List<string> InstalledDtms { get; set; }

        event DtmFoundDuringCatalogUpdateEventHandler DtmFoundDuringCatalogUpdate;

        event InstalledDtmsChangedEventHandler InstalledDtmsChanged;
    }
}
