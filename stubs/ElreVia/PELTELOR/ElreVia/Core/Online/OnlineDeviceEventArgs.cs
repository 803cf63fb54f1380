// Stand-in of the host (IDE core) type OnlineDeviceEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A device found on the network: its address, name and the description lines shown for it (name, value).</summary>
    public class OnlineDeviceEventArgs : EventArgs
    {
        public OnlineDeviceEventArgs(IDeviceAddress deviceAddress, string stDeviceName)
        {
            DeviceAddress = deviceAddress;
            DeviceName = stDeviceName;
        }

        public IDeviceAddress DeviceAddress { get; }

        public string DeviceName { get; }

        public List<Tuple<string, string>> Descriptions { get; } = new List<Tuple<string, string>>();

        public override string ToString()
        {
            return DeviceName;
        }
    }
}
