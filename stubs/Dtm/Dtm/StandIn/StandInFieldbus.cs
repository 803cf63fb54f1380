// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dtm.StandIn
{
    /// <summary>
    /// The stand-in fieldbus: the devices that answer on it, by protocol and bus address. No device is connected to this
    /// build, so it holds none until a caller puts one there.
    /// </summary>
    public static class StandInFieldbus
    {
        static readonly List<StandInDevice> s_devices = new List<StandInDevice>();

        /// <summary>Connects a device (of the device type) at the address of the protocol's bus; throws when the address is taken.</summary>
        public static StandInDevice Connect(Guid protocol, string address, string deviceTypeId)
        {
            lock (s_devices)
            {
                if (Find(protocol, address) != null)
                    throw new InvalidOperationException("A device answers at the address " + address + " already.");
                StandInDevice device = new StandInDevice(protocol, address, deviceTypeId);
                s_devices.Add(device);
                return device;
            }
        }

        public static void Disconnect(StandInDevice device)
        {
            lock (s_devices)
                s_devices.Remove(device);
        }

        /// <summary>The device at the address of the protocol's bus; null when none answers.</summary>
        public static StandInDevice Find(Guid protocol, string address)
        {
            lock (s_devices)
                return s_devices.FirstOrDefault(d => d.Protocol == protocol && d.Address == address);
        }

        /// <summary>The devices on the protocol's bus, by address.</summary>
        public static StandInDevice[] Scan(Guid protocol)
        {
            lock (s_devices)
                return s_devices.Where(d => d.Protocol == protocol).OrderBy(d => d.Address, StringComparer.Ordinal).ToArray();
        }
    }
}
