// Stand-in of the host (IDE core) type IFdtIntegration2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>The FDT integration with the standard DTM commands and the end of parameter transfers.</summary>
    public interface IFdtIntegration2 : IFdtIntegration
    {
        /// <summary>Runs a standard command on the device's DTM; its result (or an error text).</summary>
        string ExecuteStandardDtmCommand(int nProjectHandle, Guid objectGuid, StandardDtmCommands command, string stOptionalData);

        event DtmParameterTransferEventHandler DtmParameterTransferFinished;
    }
}
