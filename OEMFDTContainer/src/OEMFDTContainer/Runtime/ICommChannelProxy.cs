// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using Fdt;
using Fdt.Communication;

namespace OEMFDTContainer.Runtime
{
    /// <summary>A communication channel of a DTM (the devices below it communicate through it).</summary>
    public interface ICommChannelProxy
    {
        string ChannelID { get; }

        BusCategory[] SupportedProtocols { get; }

        /// <summary>Scans the channel's bus; the results come through the callbacks (progress, then the end).</summary>
        void Scan(ScanRequest request, DTMScanResultHandler progressCallback, DTMScanResultHandler finishedCallback);
    }
}
