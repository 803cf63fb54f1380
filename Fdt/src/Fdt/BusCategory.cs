// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
using System;

namespace Fdt
{
    /// <summary>A fieldbus protocol (its FDT protocol id and name), as a channel supports it or a frame asks for it.</summary>
    public class BusCategory
    {
        public BusCategory()
        {
        }

        public BusCategory(Guid protocolId, string protocolName)
        {
            ProtocolId = protocolId;
            ProtocolName = protocolName;
        }

        public Guid ProtocolId { get; set; }

        public string ProtocolName { get; set; }

        public override string ToString()
        {
            return ProtocolName ?? ProtocolId.ToString();
        }
    }
}
