// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>A fieldbus protocol a device type supports or requires.</summary>
    public class ProtocolEntry
    {
        public ProtocolEntry(Guid protocolId, string name)
        {
            ProtocolId = protocolId;
            Name = name ?? string.Empty;
        }

        public Guid ProtocolId { get; private set; }

        public string Name { get; private set; }
    }
}
