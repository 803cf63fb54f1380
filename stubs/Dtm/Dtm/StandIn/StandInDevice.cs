// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
using System;
using System.Collections.Generic;

namespace Dtm.StandIn
{
    /// <summary>A device on the stand-in fieldbus: its protocol, bus address, device type and the parameters it holds.</summary>
    public class StandInDevice
    {
        internal StandInDevice(Guid protocol, string address, string deviceTypeId)
        {
            Protocol = protocol;
            Address = address;
            DeviceTypeId = deviceTypeId;
        }

        public Guid Protocol { get; private set; }

        public string Address { get; private set; }

        public string DeviceTypeId { get; private set; }

        /// <summary>The parameters the device holds (by name), as the last download wrote them.</summary>
        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();
    }
}
