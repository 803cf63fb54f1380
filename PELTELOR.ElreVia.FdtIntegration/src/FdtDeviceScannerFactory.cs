// Written for this build: part 161's own missing code, the other half of the partial class FdtDeviceScannerFactory (from its callers).
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public partial class FdtDeviceScannerFactory
    {
        /// <summary>
        /// Whether the scan can start at the selection: a controller that names this factory as its scanner, or a single
        /// selected device whose DTM offers communication channels (a communication DTM or a gateway).
        /// </summary>
        private bool IsScannableDtm()
        {
            if (IsScannablePlc())
                return true;

            int nProjectHandle;
            Guid objectGuid;
            if (!FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out nProjectHandle, out objectGuid))
                return false;

            OEMFDTContainer.Runtime.IDTMProxy proxy = FdtIntegration.Singleton.GetDtmProxy(nProjectHandle, objectGuid);
            if (proxy == null)
                return false;
            try
            {
                return proxy.HasCommChannels;
            }
            finally
            {
                DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
            }
        }
    }
}
