// Stand-in of the host (IDE core): a device address behind a gateway, as written (node numbers separated by dots); two addresses are equal when their text is.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.StandIn
{
    internal sealed class DeviceAddress : IDeviceAddress
    {
        readonly string _address;

        internal DeviceAddress(string address)
        {
            _address = address ?? string.Empty;
        }

        public override bool Equals(object obj)
        {
            return obj is DeviceAddress other && string.Equals(_address, other._address, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return _address.ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return _address;
        }
    }
}
