// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
using System;

namespace Dtm.StandIn
{
    /// <summary>A fieldbus protocol a device type supports or requires (its FDT protocol id and name).</summary>
    public class DtmProtocol
    {
        public DtmProtocol(Guid id, string name)
        {
            Id = id;
            Name = name ?? string.Empty;
        }

        public Guid Id { get; private set; }

        public string Name { get; private set; }
    }
}
