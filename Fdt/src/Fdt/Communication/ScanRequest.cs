// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
using System;

namespace Fdt.Communication
{
    /// <summary>A request to scan a bus of one protocol.</summary>
    public class ScanRequest
    {
        public ScanRequest(Guid protocolId, ScanMode mode)
        {
            ProtocolId = protocolId;
            Mode = mode;
        }

        public Guid ProtocolId { get; private set; }

        public ScanMode Mode { get; private set; }
    }
}
