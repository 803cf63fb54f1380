// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
using System;

namespace Dtm.StandIn
{
    /// <summary>A communication channel of a device type (its id and protocol).</summary>
    public class DtmChannelSetup
    {
        public DtmChannelSetup(string id, DtmProtocol protocol)
        {
            Id = id;
            Protocol = protocol;
        }

        public string Id { get; private set; }

        public DtmProtocol Protocol { get; private set; }
    }
}
