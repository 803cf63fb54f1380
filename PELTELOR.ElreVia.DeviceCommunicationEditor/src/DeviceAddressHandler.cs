// Written for this build: the device communication editor's own address handler (not shipped): finds a controller's address through a gateway.
using System;
using System.Collections.Generic;
using System.Net;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class DeviceAddressHandler : IDeviceAddressHandler
    {
        /// <summary>How long one scan of a gateway may take.</summary>
        static readonly TimeSpan SCAN_TIMEOUT = TimeSpan.FromSeconds(10);

        /// <summary>The controllers that answer on the gateway's network (one scan).</summary>
        static List<ITargetDescription> ScanGateway(IGateway gateway)
        {
            var found = new List<ITargetDescription>();
            if (!gateway.IsConnected)
                gateway.Connect();
            IAsyncResult ar = gateway.BeginEnumDevices((description, result) => { lock (found) found.Add(description); }, null, null);
            ar.AsyncWaitHandle.WaitOne(SCAN_TIMEOUT);
            gateway.EndEnumDevices(ar);
            lock (found)
                return new List<ITargetDescription>(found);
        }

        /// <summary>The address of the controller of that node name on the gateway's network (null if none answers).</summary>
        public IDeviceAddress GetDeviceAddressForName(string stName, IGateway gateway)
        {
            foreach (ITargetDescription description in ScanGateway(gateway))
                if (string.Equals(description.Name, stName, StringComparison.OrdinalIgnoreCase))
                    return description.Address;
            return null;
        }

        /// <summary>The description of the controller that answers at the address (null if none does after the attempts).</summary>
        public ITargetDescription PingDeviceAddress(IDeviceAddress address, IGateway2 gateway, int nAttempts)
        {
            string stAddress = address.ToString();
            for (int i = 0; i < nAttempts; i++)
            {
                foreach (ITargetDescription description in ScanGateway(gateway))
                    if (description.Address != null && string.Equals(description.Address.ToString(), stAddress, StringComparison.OrdinalIgnoreCase))
                        return description;
            }
            return null;
        }

        /// <summary>The gateway driver's address of a controller reached by IP address and port ("a.b.c.d:port").</summary>
        public IDeviceAddress GetDeviceAddressForIPAddress(IPAddress address, ushort usPort, IGateway gateway)
        {
            return gateway.Driver.CreateDeviceAddress(address + ":" + usPort);
        }
    }
}
