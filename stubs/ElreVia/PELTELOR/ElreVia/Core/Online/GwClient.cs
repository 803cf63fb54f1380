// Stand-in of the host (IDE core) type GwClient: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The gateway client of the online layer (only the names its callers use).</summary>
    public static class GwClient
    {
        /// <summary>What a gateway adjusts its timeout for.</summary>
        public enum AdjustTimeoutUseCase
        {
            LongOperationNotNetScan,
            VolatileAddress,
            SwitchDevice,
        }
    }
}
