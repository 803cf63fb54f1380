// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using OEMFDTContainer.Runtime.Xml;

namespace OdfdtTS.Client
{
    /// <summary>The support levels of a bus by name: a bus the frame fully supports (its DTMs get a bus address).</summary>
    public static class FdtBusSupport
    {
        public const BusSupportEnum BusSupport = BusSupportEnum.FULL;
    }
}
